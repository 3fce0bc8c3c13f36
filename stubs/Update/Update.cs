// Stand-in for the outside library Dial.Catalogues.Update, which no registry serves: the installation's registry
// entries of a catalogue (read here from Catalogue.settings beside the program) and the update index files that
// DataStreamUtilities reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace Dial.Catalogues.Update
{
    public class RegistryManager
    {
        private readonly string _setupGuid;

        public RegistryManager(string setupGuid)
        {
            _setupGuid = setupGuid;
        }

        /// <summary>Throws InvalidOperationException where no catalogue is installed under the setup GUID.</summary>
        public CatalogueInfo GetCatalogueInfo()
        {
            if (!string.Equals(StandInSettings.Get("SetupGuid"), _setupGuid, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("No catalogue is installed under " + _setupGuid);

            return new CatalogueInfo
            {
                CatalogueUpdateInfo = StandInSettings.GetUrl("CatalogueUpdateInfo"),
                Databases = new List<RegistryDatabaseInfo>
                {
                    new RegistryDatabaseInfo
                    {
                        Label = StandInSettings.Get("DatabaseLabel"),
                        DatabasePath = StandInSettings.GetPath("DatabasePath"),
                        DatabaseUpdateIndex = StandInSettings.GetUrl("DatabaseUpdateIndex")
                    }
                }
            };
        }
    }

    public class CatalogueInfo
    {
        /// <summary>URL of the catalogue's update release information.</summary>
        public string CatalogueUpdateInfo { get; set; }
        public List<RegistryDatabaseInfo> Databases { get; set; }
    }

    public class RegistryDatabaseInfo
    {
        public string Label { get; set; }
        /// <summary>Path of the database file.</summary>
        public string DatabasePath { get; set; }
        /// <summary>URL of the database's update index.</summary>
        public string DatabaseUpdateIndex { get; set; }
    }

    public class CatalogueUpdateReleaseInformation
    {
        /// <summary>The newest catalogue version.</summary>
        public string Version { get; set; }
    }

    public class CatalogueDatabaseUpdateIndex
    {
        public CatalogueDatabaseUpdateInformation[] Updates { get; set; }

        /// <summary>
        /// The newest update made after the database's timestamp for a catalogue of this version or a newer one; null
        /// where there is none.
        /// </summary>
        public CatalogueDatabaseUpdateInformation RelevantUpdates(string catalogueVersion, long databaseTimestamp)
        {
            return Updates
                .Where(u => u.Timestamp > databaseTimestamp && new Version(u.MinimumCatalogueVersion) <= new Version(catalogueVersion))
                .OrderByDescending(u => u.Timestamp)
                .FirstOrDefault();
        }
    }

    public class CatalogueDatabaseUpdateInformation
    {
        /// <summary>UTC ticks of the updated database's date.</summary>
        public long Timestamp { get; set; }
        public string MinimumCatalogueVersion { get; set; }
        public UpdateFile[] UpdateFiles { get; set; }
    }

    public class UpdateFile
    {
        public string FileName { get; set; }
        /// <summary>Size in bytes.</summary>
        public long OriginFileSize { get; set; }
    }
}
