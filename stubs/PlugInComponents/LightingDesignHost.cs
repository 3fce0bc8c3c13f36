// Stand-in for the lighting-design program that a luminaire is sent to (a host program, not rebuilt): it takes the
// luminaire's photometric file and its article data into the folder that HandOverFolder in Catalogue.settings names.
using System.IO;
using Stubs;

namespace Dial.PlugInComponents
{
    public static class LightingDesignHost
    {
        /// <summary>Returns the path of the article data written.</summary>
        public static string SendLuminaire(string articleNumber, string articleName, string equipment, string photometricFileName, byte[] photometricFile)
        {
            var folder = StandInSettings.GetPath("HandOverFolder");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, photometricFileName), photometricFile);
            var path = Path.Combine(folder, articleNumber + ".txt");
            File.WriteAllLines(path, new[]
            {
                "Article=" + articleNumber, "Name=" + articleName, "Equipment=" + equipment, "PhotometricFile=" + photometricFileName
            });
            return path;
        }
    }
}
