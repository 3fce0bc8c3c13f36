// Reads Catalogue.settings beside the program: the settings of the stand-ins in stubs/. One "key=value" a line;
// lines starting with '#' are comments. Paths and URLs that are not absolute are taken from the program's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Stubs
{
    internal static class StandInSettings
    {
        public static string Get(string key)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Catalogue.settings");
            var line = File.ReadAllLines(path).FirstOrDefault(l => l.StartsWith(key + "="));
            if (line == null)
                throw new KeyNotFoundException(key + " is not set in " + path);
            return line.Substring(key.Length + 1).Trim();
        }

        public static string GetPath(string key)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Get(key));
        }

        public static string GetUrl(string key)
        {
            return Uri.TryCreate(Get(key), UriKind.Absolute, out var uri) ? uri.AbsoluteUri : new Uri(GetPath(key)).AbsoluteUri;
        }
    }
}
