// Stand-in for the outside library Dial.Catalogues.Updater.Xml, which no registry serves: writes the update
// information that the catalogue updater (Updater/CatalogueUpdater.exe) is started with as an XML file.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Dial.Catalogues.Updater.Xml
{
    public class UpdateInformation
    {
        public string CatalogueUpdateInformationUrl { get; set; }
        public IEnumerable<DatabaseUpdateInformation> DatabaseUpdateInformation { get; set; }
        public string CatalogueStartupArguments { get; set; }
        public string CatalogueExecutablePath { get; set; }
        public string ErrorLogPath { get; set; }
    }

    public class DatabaseUpdateInformation
    {
        public string CatalogueDatabaseUpdateIndexUrl { get; set; }
        public string DatabasePath { get; set; }
        public string UpdateLabel { get; set; }
        public string UpdateFolderPath { get; set; }
    }

    public class UpdateXmlBuilder
    {
        private readonly UpdateInformation _information;

        public UpdateXmlBuilder(UpdateInformation information)
        {
            _information = information;
        }

        public void Create(string path)
        {
            new XElement("UpdateInformation",
                new XElement("CatalogueUpdateInformationUrl", _information.CatalogueUpdateInformationUrl),
                new XElement("CatalogueStartupArguments", _information.CatalogueStartupArguments),
                new XElement("CatalogueExecutablePath", _information.CatalogueExecutablePath),
                new XElement("ErrorLogPath", _information.ErrorLogPath),
                _information.DatabaseUpdateInformation.Select(d => new XElement("DatabaseUpdateInformation",
                    new XElement("CatalogueDatabaseUpdateIndexUrl", d.CatalogueDatabaseUpdateIndexUrl),
                    new XElement("DatabasePath", d.DatabasePath),
                    new XElement("UpdateLabel", d.UpdateLabel),
                    new XElement("UpdateFolderPath", d.UpdateFolderPath))))
                .Save(path);
        }
    }
}
