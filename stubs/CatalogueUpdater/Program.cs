// Stand-in for the catalogue updater Updater/CatalogueUpdater.exe that the update page starts (a host program, not
// rebuilt): it downloads and installs nothing, and records the arguments it was started with, and the update XML
// that "-xml <path>" names, in CatalogueUpdater.log in the temp folder.
using System;
using System.IO;
using System.Linq;

namespace CatalogueUpdater
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var record = $"{DateTime.Now:s} CatalogueUpdater started with:{Environment.NewLine}"
                         + string.Join(Environment.NewLine, args.Select(a => "  \"" + a + "\"")) + Environment.NewLine;
            var xml = Array.IndexOf(args, "-xml");
            if (xml >= 0 && xml + 1 < args.Length)
                record += File.ReadAllText(args[xml + 1]) + Environment.NewLine;
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "CatalogueUpdater.log"), record);
            Console.Write(record);
        }
    }
}
