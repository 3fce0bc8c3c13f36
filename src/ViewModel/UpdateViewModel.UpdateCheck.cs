using System;
using System.Linq;
using System.Windows.Forms;
using Dial.Catalogues.UpdateDetection;

namespace PremiumPlugInTemplate.ViewModel
{
    /// <summary>
    /// The database update check: the catalogue's first database is compared, by its timestamp, with its update
    /// index, and the answer goes to OnUpdateAvailable. Where no database is registered, NullMetadataReader's
    /// timestamp stands in.
    /// </summary>
    partial class UpdateViewModel
    {
        private void CheckForUpdates(object sender, EventArgs e)
        {
            var database = _registryManager.GetCatalogueInfo().Databases.FirstOrDefault();
            var metadataReader = database == null ? new NullMetadataReader() : (IDatabaseMetadataReader)new DbaMetadataReader(_databaseAccess.Dba);

            _updateDetector = new DatabaseUpdateDetector(database?.DatabaseUpdateIndex, Application.ProductVersion, metadataReader);
            OnUpdateAvailable(_updateDetector.IsUpdateAvailable());
        }
    }
}
