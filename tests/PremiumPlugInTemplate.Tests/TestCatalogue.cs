using System;
using System.IO;
using Ninject;
using PremiumPlugInTemplate.Resources;

namespace PremiumPlugInTemplate.Tests
{
    /// <summary>
    /// The program's own kernel over the tests' own catalogue: Catalogue.settings beside the tests points the
    /// stand-in registry at TestCatalogue/Catalogue.txt and the lighting-design program's stand-in at HandOverFolder.
    /// </summary>
    internal static class TestCatalogue
    {
        public static readonly string HandOverFolder = Path.Combine(Path.GetTempPath(), "PremiumPlugInTemplate.Tests", Guid.NewGuid().ToString());

        public static readonly string ExportFolder = Path.Combine(Path.GetTempPath(), "TmpFileOutput");

        public static IKernel Kernel { get; }

        static TestCatalogue()
        {
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Catalogue.settings"), new[]
            {
                "SetupGuid=" + Configuration.SetupGuid,
                "DatabaseLabel=default",
                "DatabasePath=TestCatalogue/Catalogue.txt",
                "DatabaseUpdateIndex=TestCatalogue/none.xml",
                "CatalogueUpdateInfo=TestCatalogue/none.xml",
                "HandOverFolder=" + HandOverFolder
            });
            Kernel = Modules.Kernel.GetInstance();
        }
    }
}
