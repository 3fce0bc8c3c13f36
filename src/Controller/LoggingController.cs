using System.IO;
using Dial.Infrastructure.Logging;
using PremiumPlugInTemplate.Resources;

namespace PremiumPlugInTemplate.Controller
{
    /// <summary>
    /// Makes the loggers, which write to PlugIn.log in the manufacturer's folder of the user temp path.
    /// </summary>
    internal class LoggingController
    {
        public LoggerFactory Factory { get; } = new LoggerFactory(Path.Combine(Path.GetTempPath(), Configuration.ManufName, "Logs", "PlugIn.log"));
    }
}
