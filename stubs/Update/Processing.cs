// Stand-in for the outside library Dial.WindowsProcessing, which no registry serves: starts a program.
using System.Diagnostics;

namespace Dial.WindowsProcessing
{
    public static class Processing
    {
        public static void StartProcess(string path, ProcessWindowStyle windowStyle, string arguments, bool waitForExit)
        {
            var process = Process.Start(new ProcessStartInfo(path, arguments) { WindowStyle = windowStyle });
            if (waitForExit)
                process?.WaitForExit();
        }
    }
}
