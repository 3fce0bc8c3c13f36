// Stand-in for the outside library Dial.Catalogues.UpdateDetection, which no registry serves: detects whether a
// catalogue database has a newer update in its update index.
using System;
using System.Net;
using Dial.Catalogues.Update;
using Dial.IO;

namespace Dial.Catalogues.UpdateDetection
{
    public interface IDatabaseMetadataReader
    {
        /// <summary>UTC ticks of the database's date.</summary>
        long GetTimestamp();
    }

    public interface IUpdateDetector
    {
        /// <summary>True where an update is available, false where none is, null where the index cannot be read.</summary>
        bool? IsUpdateAvailable();
    }

    public class DatabaseUpdateDetector : IUpdateDetector
    {
        private readonly string _updateIndexUrl;
        private readonly string _catalogueVersion;
        private readonly IDatabaseMetadataReader _metadataReader;

        public DatabaseUpdateDetector(string updateIndexUrl, string catalogueVersion, IDatabaseMetadataReader metadataReader)
        {
            _updateIndexUrl = updateIndexUrl;
            _catalogueVersion = catalogueVersion;
            _metadataReader = metadataReader;
        }

        public bool? IsUpdateAvailable()
        {
            try
            {
                var index = (CatalogueDatabaseUpdateIndex)DataStreamUtilities.Deserialize(new WebClient().DownloadData(_updateIndexUrl));
                return index.RelevantUpdates(_catalogueVersion, _metadataReader.GetTimestamp()) != null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
