/*
 * Drives an update screen. Shortly after construction, a background check compares the newest
 * released catalogue version with the running one. It also builds one grid row per registered
 * database from that database's remote update index, then sets the links, flags and Updates the
 * view binds to. The commands launch the external CatalogueUpdater.exe in one of two ways: with
 * positional arguments from GetUpdaterParameters for a single catalogue or database update, or, in
 * UpdateAll, with an XML file describing every database. Registry data is reread on each action
 * rather than cached. Rows are untyped object arrays whose cells 5 and 6 carry the path and index
 * URL the download command needs.
 */
using Dial.Catalogues.UpdateDetection;
using Dial.Catalogues.Update;
using Dial.Catalogues.Updater.Xml;
using Dial.Infrastructure.Logging;
using Dial.IO;
using Dial.WindowsProcessing;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Repository;
using PremiumPlugInTemplate.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.MessageBox;


namespace PremiumPlugInTemplate.ViewModel
{
    partial class UpdateViewModel : ViewModelBase
    {
        DatabaseAccess _databaseAccess;
        LanguageController _languageController;
        RegistryManager _registryManager;
        ILogger _logger;
        IUpdateDetector _updateDetector;
        /// <summary>
        /// Fixed index URL handed to the updater in the database slot when StartCatalogueUpdate
        /// runs; it is not tied to any registered database.
        /// </summary>
        const string _nullDatabaseUpdateIndexUri = "http://plugins.example/NullDatabaseUpdateIndex.bin";

        /// <summary>
        /// Each row holds seven cells: name, local date, update flag, download size, action text,
        /// database path and index URL; the last two are null when no update was found.
        /// </summary>
        List<object[]> _updates;
        public List<object[]> Updates
        {
            get { return _updates; }
            // Unlike the plain auto-properties below, this setter notifies the view itself.
            set { _updates = value; RaisePropertyChanged(() => Updates); }
        }

        public string CatalogueUpdateLink { get; set; }
        public string DatabaseUpdateLink { get; set; }

        public bool CatalogueUpdateLinkEnabled { get; set; }
        public bool DatabaseUpdateLinkEnabled { get; set; }

        public Visibility UpdateAllVisibility { get; set; }
        public bool UpdateDataGridEnabled { get; set; }

        public ICommand DownloadDatabaseCommand { get; set; }
        public ICommand StartCatalogueUpdateCommand { get; set; }
        public ICommand StartDatabaseUpdateCommand { get; set; }
        public ICommand UpdateAllCommand { get; set; }

        #region Constructor
        public UpdateViewModel(DatabaseAccess databaseAccess, LanguageController languageController, LoggingController loggingController)
        {
            _databaseAccess = databaseAccess;
            _languageController = languageController;

            _registryManager = new RegistryManager(Configuration.SetupGuid);
            _logger = loggingController.Factory.CreateForType<UpdateViewModel>();

            DownloadDatabaseCommand = new RelayCommand(DownloadDatabase);
            StartCatalogueUpdateCommand = new RelayCommand(param => this.StartCatalogueUpdate());
            StartDatabaseUpdateCommand = new RelayCommand(param => this.StartDatabaseUpdate());
            UpdateAllCommand = new RelayCommand(param => this.UpdateAll());

            // Shown until the background check finds a database update; DatabaseUpdateLinkEnabled
            // keeps its default of false.
            DatabaseUpdateLink = CatalogueResource.NoUpdateAvailable;

            // The check runs on a pool thread after a two-second delay, so construction returns at
            // once; the check downloads index files synchronously and would otherwise block the
            // caller.
            Task.Run(() =>
            {
                Thread.Sleep(2000);
                InitialUpdateCheck(languageController.LanguageId);
            });
        }
        #endregion

        private void InitialUpdateCheck(int langId)
        {
            // The pool thread does not take the UI language, so the culture is set from the
            // language id, used as an LCID, before any CatalogueResource string is read.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(langId);
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langId);

            CheckForUpdates(this, EventArgs.Empty);

            var catalogueInfo = _registryManager.GetCatalogueInfo();
            var catalogueUpdateIndex = catalogueInfo.CatalogueUpdateInfo;

            // Any failure in this block, whether from the download, the cast, or a version string
            // that Version cannot parse, skips the rows entirely and ends in
            // SetCatalogueUpdateError, leaving Updates unassigned.
            try
            {
                var newestCatalogueUpdateInfo = GetUpdateReleaseInformationFromUri(catalogueUpdateIndex);
                // Versions compare part by part: newest 2.1.0 against running 2.0.9 gives true,
                // which disables the grid so the catalogue is updated first.
                var newestCatalogueVersion = new Version(newestCatalogueUpdateInfo.Version);
                var actualCatalogueVersion = new Version(Application.ProductVersion);
                SetCatalogueUpdateAvailable(newestCatalogueVersion > actualCatalogueVersion);

                // Per-database download failures are absorbed inside GetUpdateInfoDataRowInfo, so
                // one unreachable index only turns its own row into a no-update row.
                var updates = GetUpdatesDataTableContent();

                foreach (var updateInfo in updates)
                {
                    // Cells 5 and 6 are null only in rows from GetDatabaseDataRowInfo; one row
                    // with both set is enough to enable the database link, and the false branch of
                    // SetDatabaseUpdateAvailable is never taken here.
                    if (updateInfo[5] == null || updateInfo[6] == null)
                        updateInfo[4] = "-";
                    else
                        SetDatabaseUpdateAvailable(true);
                }

                // Assigned only after all rows are finished, so the view receives the whole list
                // in one notification.
                Updates = updates;
            }
            catch (Exception)
            {
                SetCatalogueUpdateError();
            }

            // The links, flags and visibility above don't notify: an empty name tells the view that all have changed.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Used when the catalogue check fails: the link shows an error text and is disabled, while
        /// the grid stays enabled.
        /// </summary>
        private void SetCatalogueUpdateError()
        {
            CatalogueUpdateLink = CatalogueResource.CatalogueUpdateError;
            CatalogueUpdateLinkEnabled = false;
            UpdateDataGridEnabled = true;
        }

        private CatalogueUpdateReleaseInformation GetUpdateReleaseInformationFromUri(string uri)
        {
            // Downloads the whole file synchronously on the calling thread; a response of another
            // serialized type fails the cast with InvalidCastException.
            var client = new WebClient();
            return (CatalogueUpdateReleaseInformation)DataStreamUtilities.Deserialize(client.DownloadData(uri));
        }

        private List<object[]> GetUpdatesDataTableContent()
        {
            // Reads the registry afresh; the list has one row per registered database, in registry
            // order.
            return _registryManager.GetCatalogueInfo().Databases
                .Select(GetDatabaseInfo)
                .Select(GetUpdateInfoDataRowInfo)
                .ToList();
        }

        /// <summary>
        /// Path and index URL come from the registry entry, while label, name and timestamp come
        /// from the single DBA held by _databaseAccess, whichever entry is passed.
        /// </summary>
        private DatabaseInfo GetDatabaseInfo(RegistryDatabaseInfo databaseInfo)
        {
            var updateIndexUri = databaseInfo.DatabaseUpdateIndex;
            var dba = _databaseAccess.Dba;
            // The status value is taken as DateTime ticks in UTC; it is read before the try block,
            // so a failure here propagates to the caller instead of falling back to default info.
            var timeStamp = Convert.ToInt64(dba.GetDatabaseStatus("DBTimeStamp", false));

            try
            {
                // A null label is not treated as an error: it goes straight to the default info
                // without logging.
                var label = dba.GetDatabaseLabel(false);
                if (label == null)
                    return GetDefaultDatabaseInfo(databaseInfo);

                // The name falls back from the current language to language id 0, then to the
                // manufacturer name, treating whitespace-only names as missing.
                var name = label.GetDisplayName(_languageController.LanguageId);

                if (string.IsNullOrWhiteSpace(name))
                    name = label.GetDisplayName(0);

                if (string.IsNullOrWhiteSpace(name))
                    name = Configuration.ManufName;

                return new DatabaseInfo
                {
                    Path = databaseInfo.DatabasePath,
                    Name = name,
                    Date = new DateTime(timeStamp, DateTimeKind.Utc),
                    Label = label.InternalName,
                    UpdateIndexUrl = updateIndexUri
                };
            }
            catch (Exception e)
            {
                // Any label error is logged with the database file path and degrades to the
                // default info rather than failing the row.
                _logger.Error(e, $"Cannot load database label. Path: {dba.PathToDatabaseFile}\r\nMessage: {e.Message}");
                return GetDefaultDatabaseInfo(databaseInfo);
            }
        }

        /// <summary>
        /// Label is always "default"; the registry label only shapes the name, e.g. "Default"
        /// yields the manufacturer name and "extra" yields "[Unknown (extra)]".
        /// </summary>
        private DatabaseInfo GetDefaultDatabaseInfo(RegistryDatabaseInfo databaseInfo)
        {
            var updateIndexUri = databaseInfo.DatabaseUpdateIndex;
            var dba = _databaseAccess.Dba;
            var timeStamp = Convert.ToInt64(dba.GetDatabaseStatus("DBTimeStamp", false));
            var name = databaseInfo.Label.ToLower() == "default" ? Configuration.ManufName : $"[Unknown ({databaseInfo.Label})]";

            return new DatabaseInfo
            {
                Label = "default",
                Path = databaseInfo.DatabasePath,
                Name = name,
                Date = new DateTime(timeStamp, DateTimeKind.Utc),
                UpdateIndexUrl = updateIndexUri
            };
        }

        /// <summary>
        /// The remote index is asked for updates relevant to the running product version and to the
        /// database timestamp in ticks; a null result or any exception yields the no-update row
        /// instead.
        /// </summary>
        private object[] GetUpdateInfoDataRowInfo(DatabaseInfo databaseInfo)
        {
            try
            {
                var updateIndex = GetUpdateIndexFromUri(databaseInfo.UpdateIndexUrl);
                // An as-cast, so a result of another type is treated like no update rather than
                // throwing.
                var updateInfo = updateIndex.RelevantUpdates(Application.ProductVersion, databaseInfo.Date.Ticks) as CatalogueDatabaseUpdateInformation;

                if (updateInfo == null)
                    return GetDatabaseDataRowInfo(databaseInfo);

                // The summed OriginFileSize values are divided by 1024 twice; for example a sum of
                // 3,145,728 gives 3, and with integral sizes anything under 1,048,576 shows as 0.
                var downloadSize = updateInfo.UpdateFiles.Select(x => x.OriginFileSize).Sum() / 1024 / 1024;

                // The date is shown in local time, converted from the stored UTC ticks; cells 5
                // and 6 are what DownloadDatabase later reads back.
                return new object[]
                {
                    databaseInfo.Name,
                    databaseInfo.Date.ToLocalTime(),
                    true,
                    downloadSize,
                    CatalogueResource.Download,
                    databaseInfo.Path,
                    databaseInfo.UpdateIndexUrl
                };
            }
            catch (Exception)
            {
                return GetDatabaseDataRowInfo(databaseInfo);
            }
        }

        private CatalogueDatabaseUpdateIndex GetUpdateIndexFromUri(string uri)
        {
            var client = new WebClient();
            return (CatalogueDatabaseUpdateIndex)DataStreamUtilities.Deserialize(client.DownloadData(uri));
        }

        /// <summary>
        /// Row for a database without an update: flag false, "-" in the size and action cells, and
        /// null path and URL so DownloadDatabase ignores it.
        /// </summary>
        private object[] GetDatabaseDataRowInfo(DatabaseInfo databaseInfo)
        {
            return new object[]
            {
                databaseInfo.Name,
                databaseInfo.Date.ToLocalTime(),
                false,
                "-",
                "-",
                null,
                null
            };
        }

        /// <summary>
        /// A pending catalogue update takes precedence: its link is enabled and the database grid
        /// disabled; otherwise the grid is enabled.
        /// </summary>
        private void SetCatalogueUpdateAvailable(bool isAvailable)
        {
            if (isAvailable)
            {
                CatalogueUpdateLink = CatalogueResource.CatalogueDownload;
                CatalogueUpdateLinkEnabled = true;
                UpdateDataGridEnabled = false;
            }
            else
            {
                CatalogueUpdateLink = CatalogueResource.NoUpdateAvailable;
                CatalogueUpdateLinkEnabled = false;
                UpdateDataGridEnabled = true;
            }
        }

        private void SetDatabaseUpdateAvailable(bool isAvailable)
        {
            if (isAvailable)
            {
                DatabaseUpdateLink = CatalogueResource.CatalogueDownload;
                DatabaseUpdateLinkEnabled = true;
                // Depends on the catalogue flag, so this must run after
                // SetCatalogueUpdateAvailable; with a catalogue update pending the grid stays
                // disabled.
                UpdateDataGridEnabled = !CatalogueUpdateLinkEnabled;
            }
            else
            {
                DatabaseUpdateLink = CatalogueResource.NoUpdateAvailable;
                DatabaseUpdateLinkEnabled = false;
                UpdateDataGridEnabled = false;
            }
        }

        /// <summary>
        /// Command handler for a grid row. Anything that is not an object array, or a row with a
        /// null path or URL, is ignored; otherwise the database's folder, not its file path, goes
        /// to the updater.
        /// </summary>
        private void DownloadDatabase(object value)
        {
            var updateInfo = value as object[];
            if (updateInfo == null)
                return;

            var databasePath = updateInfo[5] as string;
            var updateIndexinformation = updateInfo[6] as string;

            if (updateIndexinformation == null || databasePath == null)
                return;

            StartDatabaseUpdate(Path.GetDirectoryName(databasePath), updateIndexinformation);
        }

        /// <summary>
        /// Builds the updater's positional command line; each value is quoted and followed by a
        /// space, so order matters and the string ends in a space.
        /// </summary>
        private string GetUpdaterParameters(string databasePath, string databaseUpdateIndexUri, string catalogueUpdateIndexUri)
        {
            var commonDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var updatesDirectory = Path.Combine(commonDataDirectory, "DIALux PlugIns", Configuration.ManufName, "Updates");
            var updateErrorLogPath = Path.Combine(new[] { commonDataDirectory, "DIALux PlugIns", Configuration.ManufName, "Logs", "UpdateErrors.log" });
            var langId = _languageController.LanguageId;

            var builder = new StringBuilder();
            builder.AppendFormat("\"{0}\" ", Application.ExecutablePath);                                                   //Source-path 
            // The language id appears twice inside one quoted argument, e.g. 1031 gives "1031
            // 1031".
            builder.AppendFormat("\"{0} {1}\" ", langId, langId);                                                           //Source-lang-dir
            builder.AppendFormat("\"{0}\" ", databasePath);                                                //Target-path
            builder.AppendFormat("\"{0}\" ", updatesDirectory);                                  //Update-path

            builder.AppendFormat("\"{0}\" ", catalogueUpdateIndexUri);                //Url of update index file catalogue
            builder.AppendFormat("\"{0}\" ", databaseUpdateIndexUri); // Url of update index file database
            // An empty quoted pair keeps this slot so the later arguments stay in position.
            builder.Append("\"\" ");                    // Url of additional update index file
            builder.AppendFormat("\"{0}\" ", 3);                                                                            //restart-plugin-wait-time
            builder.AppendFormat("\"{0}\" ", 1);                                                                            //verify-ssl-certificates
            builder.AppendFormat("\"{0}\" ", 0);                                                                            //enable-proxy-support
            builder.AppendFormat("\"{0}\" ", 0);                                                                            //proxy-server-port 
            builder.AppendFormat("\"{0}\" ", updateErrorLogPath);                                                           //Update error log-path (if empty no error.log's written)
            builder.AppendFormat("\"{0}\" ", 1);                                                                            //enable-backups
            builder.AppendFormat("\"{0}\" ", 4000);                                                                          //browser window width
            return builder.ToString();
        }

        /// <summary>
        /// Null and false both hide the update-all control; on true the user is asked, and Yes
        /// starts the update of the first registered database. Any exception, including one from
        /// the dialog, is logged rather than propagated.
        /// </summary>
        private void OnUpdateAvailable(bool? updateAvailable)
        {
            try
            {
                if (updateAvailable.HasValue && updateAvailable.Value)
                {
                    UpdateAllVisibility = Visibility.Visible;

                    var result =
                        MessageBox.Show(CatalogueResource.UpdateMessage, Configuration.ManufName, MessageBoxButton.YesNo,
                            MessageBoxImage.Asterisk);

                    if (result == MessageBoxResult.Yes)
                        StartDatabaseUpdate();
                }
                else
                {
                    UpdateAllVisibility = Visibility.Hidden;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "OnUpdateAvailable failed");
            }
        }

        private void StartCatalogueUpdate()
        {
            var catalogueInfo = _registryManager.GetCatalogueInfo();
            var catalogueUpdateIndex = catalogueInfo.CatalogueUpdateInfo;

            try
            {
                // Only the first registered database's folder is used; an empty list makes First
                // throw, which is logged like any other failure in this block.
                var databasePath = Path.GetDirectoryName(_registryManager.GetCatalogueInfo().Databases.Select(GetDatabaseInfo).First().Path);
                // The catalogue index is the registry's own, while the database slot gets the
                // fixed _nullDatabaseUpdateIndexUri.
                var parameters = GetUpdaterParameters(databasePath, _nullDatabaseUpdateIndexUri, catalogueUpdateIndex);

                Processing.StartProcess(Path.Combine(Application.StartupPath, "Updater", "CatalogueUpdater.exe"), ProcessWindowStyle.Normal, parameters, false);
            }
            catch (Exception e)
            {
                _logger.Error(e, "StartCatalogueUpdate");
            } 
        }

        /// <summary>
        /// Requires at least one registered database: index 0 is read with no check or catch.
        /// </summary>
        private void StartDatabaseUpdate()
        {
            var databaseFolder = Path.GetDirectoryName(_registryManager.GetCatalogueInfo().Databases[0].DatabasePath);
            var databaseUpdateIndexUri = _registryManager.GetCatalogueInfo().Databases[0].DatabaseUpdateIndex;

            StartDatabaseUpdate(databaseFolder, databaseUpdateIndexUri);
        }

        /// <summary>
        /// Shared by the command, the message prompt and the row download; the catalogue index URL
        /// is reread from the registry on each call.
        /// </summary>
        private void StartDatabaseUpdate(string databaseFolder, string databaseUpdateIndexUri)
        {
            var catalogueInfo = _registryManager.GetCatalogueInfo();
            var catalogueUpdateIndex = catalogueInfo.CatalogueUpdateInfo;

            var updaterParameters = GetUpdaterParameters(databaseFolder, databaseUpdateIndexUri, catalogueUpdateIndex);

            Processing.StartProcess(Path.Combine(Application.StartupPath, "Updater", "CatalogueUpdater.exe"),
                ProcessWindowStyle.Normal, updaterParameters, false);
        }

        private void UpdateAll()
        {
            var args = Environment.GetCommandLineArgs();
            // Forwards this process's arguments without the executable itself, each wrapped in
            // quotes, e.g. exe, a, and b c become "a" "b c".
            var commandLineArguments = string.Join(" ", args.Skip(1).Select(arg => string.Format("\"{0}\"", arg)));

            var catalogueInfo = _registryManager.GetCatalogueInfo();

            // Select is deferred, so GetDatabaseInfo runs for each entry only when the sequence is
            // enumerated, not at this line.
            var databaseInfos = catalogueInfo.Databases.Select(x =>
            {
                var info = GetDatabaseInfo(x);
                return new DatabaseUpdateInformation
                {
                    CatalogueDatabaseUpdateIndexUrl = info.UpdateIndexUrl, DatabasePath = info.Path, UpdateLabel = info.Name,
                    UpdateFolderPath = Path.Combine(Path.GetDirectoryName(info.Path) ?? info.Path, "Update")
                };
            });
            
            var updateInformation = new UpdateInformation
            {
                CatalogueUpdateInformationUrl = catalogueInfo.CatalogueUpdateInfo,
                DatabaseUpdateInformation = databaseInfos,
                CatalogueStartupArguments = commandLineArguments,
                CatalogueExecutablePath = Assembly.GetExecutingAssembly().Location,
                ErrorLogPath = Path.Combine(Path.GetTempPath(), Configuration.ManufName, "Update", "Error.log")
            };

            var xmlBuilder = new UpdateXmlBuilder(updateInformation);
            // The XML is written to the temp folder, and its path is the updater's only argument,
            // given as -xml followed by the quoted path.
            var pathToXml = Path.Combine(Path.GetTempPath(), Configuration.ManufName + "_UpdateInfo.xml");
            xmlBuilder.Create(pathToXml);

            var updaterProcess = new Process
            {
                StartInfo = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Updater", "CatalogueUpdater.exe"), string.Format("-xml \"{0}\"", pathToXml))
            };
            updaterProcess.Start();
            // The updater's end is awaited off the UI thread, so the window stays responsive and can close.
            Task.Run(() =>
            {
                using (updaterProcess)
                    updaterProcess.WaitForExit();

                // Deleted only after the updater exits, so the file exists for the updater's whole
                // run.
                File.Delete(pathToXml);
            });
        }
    }
}
