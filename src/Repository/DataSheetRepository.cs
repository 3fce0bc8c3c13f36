/*
 * Opens article data sheets and attached files for the user and manages PDF files in a private
 * temp folder. The constructor prepares that folder under the system temp path and clears earlier
 * PDFs from it. ExportDataSheet reads a link from an article's additional infos and hands it to
 * Process.Start only when it is an absolute http or https address. File ids stored in additional
 * infos are fetched through the shared database access, written to the temp folder and opened with
 * the default program, while GenerateDataSheet builds a PDF through a StandardPdf creator and
 * records its path so DeleteTempPdfFiles can remove it later.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Dial.Infrastructure.Logging;
using Dial.PlugInComponents.Model;
using PdfStandardDocument;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Resources;
using PdfResource = PremiumPlugInTemplate.Resources.PdfResource;
using File = Structure.File;

namespace PremiumPlugInTemplate.Repository
{
    internal class DataSheetRepository
    {
        #region priv. members

        private readonly DatabaseAccess _databaseAccess;
        /// <summary>
        /// Set once in the constructor to the TmpFileOutput folder under the system temp path;
        /// every file this class writes lands here.
        /// </summary>
        private string _tempPath;
        private readonly ILogger _logger;
        private readonly LanguageController _languageController;
        /// <summary>
        /// Paths of PDFs created by this instance; stays null until the first GenerateDataSheet
        /// call, which is why DeleteTempPdfFiles checks for null.
        /// </summary>
        private List<string> _pdfFiles;

        #endregion

        #region constructor

        public DataSheetRepository(DatabaseAccess databaseAccess, LoggingController loggingController, LanguageController languageController)
        {
            _databaseAccess = databaseAccess;
            _languageController = languageController;
            _logger = loggingController.Factory.CreateForType<DataSheetRepository>();
            _tempPath = Path.GetTempPath();
            _tempPath = Path.Combine(_tempPath, "TmpFileOutput");

            // The folder is created before any write, and the cleanup right after removes PDFs
            // left over from earlier runs, since output names are reused across runs.
            if (!Directory.Exists(_tempPath))
                Directory.CreateDirectory(_tempPath);

            // delete all existing files
            DeleteOldPdfFiles();
        }

        #endregion

        #region Data sheet methods

        public void ExportDataSheet(Article article)
        {
            // DatasheetAvailable tests the same key, so the two must be changed together.
            var infoKey = "AdditionalText2";

            OpenDeepLinkFromArticle(article, infoKey);
        }

        public bool DatasheetAvailable(Article article)
        {
            // Only the presence of the key is checked; an entry holding empty or non-web text
            // still reports true, while ExportDataSheet would then open nothing.
            return article.AdditionalInfos.ContainsKey("AdditionalText2");
        }

        private void LoadFileFromArticle(Article article, string additionalInfoKey)
        {
            // A result of 0 means the key is missing or its text is not an integer; zero and
            // negative ids are both skipped.
            var fileId = GetFileIdFromArticle(article, additionalInfoKey);
            if (fileId > 0)
                OpenFile(fileId);
        }

        private void LoadFileFromGroup(Article article, string additionalInfoKey, string groupKey)
        {
            var fileId = GetFileIdFromGroup(article, additionalInfoKey, groupKey);
            if (fileId > 0)
                OpenFile(fileId);
        }

        private void OpenDeepLinkFromArticle(Article article, string additionalInfoKey)
        {
            // A missing key yields an empty string, which fails IsWebUrl, so nothing is started.
            var url = GetUrlFromArticle(article, additionalInfoKey);
            if (!IsWebUrl(url))
                return;
            
            try
            {
                // Any exception from starting the process is swallowed, so a failed launch returns
                // silently with no message or log entry.
                Process.Start(new ProcessStartInfo(url));
            }
            catch {}
        }

        private void OpenDeepLinkFromGroup(Article article, string additionalInfoKey, string groupKey)
        {
            var url = GetUrlFromGroup(article, additionalInfoKey, groupKey);
            if (!IsWebUrl(url))
                return;
            
            try
            {
                Process.Start(new ProcessStartInfo(url));
            }
            catch {}
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            // Relative paths, file paths and other schemes such as mailto fail this test; null or
            // empty text fails TryCreate itself.
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                   && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private int GetFileIdFromArticle(Article article, string additionalInfoKey)
        {
            var fileId = 0;
            
            if (article.AdditionalInfos.ContainsKey(additionalInfoKey))
                int.TryParse(article.AdditionalInfos[additionalInfoKey], out fileId);

            return fileId;
        }

        private int GetFileIdFromGroup(Article article, string additionalInfoKey, string groupKey)
        {
            var fileId = 0;
            // Reads only the first element of the named group; the group must have at least one
            // element, because First throws on an empty sequence.
            if (article.Groups[groupKey].Elements.First().Value.AdditionalInfos.ContainsKey(additionalInfoKey))
                int.TryParse(
                    article.Groups[groupKey].Elements.First().Value.AdditionalInfos[additionalInfoKey],
                    out fileId);
            
            return fileId;
        }
        
        private string GetUrlFromArticle(Article article, string additionalInfoKey)
        {
            var url = string.Empty;
            if (article.AdditionalInfos.ContainsKey(additionalInfoKey))
                url = article.AdditionalInfos[additionalInfoKey];

            return url;
        }

        private string GetUrlFromGroup(Article article, string additionalInfoKey, string groupKey)
        {
            var url = string.Empty;
            // Same first-element rule as GetFileIdFromGroup; a missing key yields an empty string
            // that IsWebUrl rejects.
            if (article.Groups[groupKey].Elements.First().Value.AdditionalInfos.ContainsKey(additionalInfoKey))
                url = article.Groups[groupKey].Elements.First().Value.AdditionalInfos[additionalInfoKey];
            
            return url;
        }
        
        private void OpenFile(int fileId)
        {
            try
            {
                var file = _databaseAccess.Dba.GetFile(fileId, true, false);

                // The file keeps its stored name, so WriteAllBytes overwrites an earlier copy of
                // the same name; any failure in fetching, writing or opening is ignored.
                var path = Path.Combine(_tempPath, file.FileName);

                // Bytes auf die Festplatte schreiben
                System.IO.File.WriteAllBytes(path, file.BinaryContent);

                // Datei mit dem Standard-Programm öffnen
                Process.Start(path);
            }
            catch (Exception)
            {
            }
        }

        private void GenerateDataSheet(Article article)
        {
            // The wait cursor spans the whole creation and is restored on dispose, even when an
            // exception is caught below.
            using (new WaitCursor())
            {
                try
                {
                    var articles = new List<Structure.Article>();

                    // Loads the luminaire in the current UI language, and that language is also
                    // passed to CreatePdf.
                    var ldtArticle = _databaseAccess.Dba.GetLuminaireUsingFileCache(article.NodeId, _languageController.LanguageId);
                    articles.Add(ldtArticle);

                    if (articles.Count == 0)
                        return;

                    var fallback = GetPdfManuFallbackInfo();
                    // The path is reserved before creation and added to _pdfFiles right away, so a
                    // partly written file is still removed by DeleteTempPdfFiles.
                    var outputPath = GetTmpPdfPath();

                    if (_pdfFiles == null)
                        _pdfFiles = new List<string>();

                    _pdfFiles.Add(outputPath);

                    IPdfCreator pdfCreator = new StandardPdf(
                        PdfResource.PdfIgnoreLampRule,
                        PdfResource.PdfIgnoreLampRuleLogic,
                        PdfResource.PdfIgnoreGroupName,
                        PdfResource.PdfExludeGroupName,
                        PdfResource.PdfIgnoreLampDataRuleGroups,
                        PdfResource.PdfIgnoreLampDataRuleExcludeGroups);

                    pdfCreator.Translation = GetPdfTranslations();

                    // The font override is skipped when the resource font is "Simsun" or the
                    // language id is 1055; the creator then keeps its own default font.
                    if (!PdfResource.PdfFont.Equals("Simsun") && _languageController.LanguageId != 1055)
                        pdfCreator.Font = PdfResource.PdfFont;

                    pdfCreator.CreatePdf(
                        articles,
                        _languageController.LanguageId,
                        _databaseAccess.Dba,
                        outputPath,
                        fallback);
                }
                catch (Exception ex)
                {
                    // Errors are not rethrown: the user sees a message box and the message with
                    // stack trace goes to the log.
                    System.Windows.Forms.MessageBox.Show(PdfResource.ExceptionCreatePDFFile, PdfResource.ExceptionTitle,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                    _logger.Error($"Failed to create PDF file {ex.Message} {Environment.NewLine} {ex.StackTrace}");
                }
            }
        }

        private ManuInfoFallback GetPdfManuFallbackInfo()
        {
            // Manufacturer details used by the creator when its own data lacks them, all taken
            // from PdfResource.
            var fallbackInfo = new ManuInfoFallback
            {
                Mail = PdfResource.constManufMail,
                Url = PdfResource.constManufWebsite,
                Logo = GetLogo(),
                Adress = PdfResource.PdfManuAdressFallback,
                Name = PdfResource.PdfManuNameFallback,
                Description = PdfResource.PdfManuDescriptionFallback
            };

            return fallbackInfo;
        }

        private byte[] GetLogo()
        {
            return PdfResource.pdf_logo;
        }

        private Translation GetPdfTranslations()
        {
            var translation = new Translation
            {
                Dimension = PdfResource.Dimension,
                ErrorPdfIsOpen = PdfResource.ErrorPdfIsOpen,
                NoticeCreatedByDial = PdfResource.NoticeCreatedByDial,
                NoticeDescription = PdfResource.NoticeDescription,
                NoticeDesignSpecification = PdfResource.NoticeDesignSpecification,
                NoticeEquipment = PdfResource.NoticeEquipment,
                NoticeLdcPart = PdfResource.NoticeLdcPart,
                PdfEquipmentSingleHeadline = PdfResource.PdfEquipmentSingleHeadline,
                PdfEquipmentMultiHeadline = PdfResource.PdfEquipmentMultiHeadline,
            };

            return translation;
        }

        private string GetTmpPdfPath()
        {
            // Trace: the first pass builds ManufName.pdf and moves suffixNo from 0 to 1 and then
            // to 2, so if that file exists the next try is ManufName (2).pdf, then (3); a "(1)"
            // name is never produced.
            var suffixNo = 0;
            string outputPath;

            do
            {
                if (suffixNo > 0)
                    outputPath = Configuration.ManufName + " (" + suffixNo + ")" + ".pdf";
                else
                    outputPath = Configuration.ManufName + ".pdf";

                outputPath = Path.Combine(_tempPath, outputPath);

                if (suffixNo == 0)
                    suffixNo = 1;

                suffixNo++;
            } while (System.IO.File.Exists(outputPath));

            return outputPath;
        }

        private void DeleteOldPdfFiles()
        {
            if (!Directory.Exists(_tempPath))
                return;

            var files = Directory.GetFiles(_tempPath);

            foreach (var file in files)
            {
                // The test is a substring match on the full path, so any file in the folder whose
                // path contains the manufacturer name and ".pdf" is deleted; files that are locked
                // are skipped silently.
                if (file.Contains(Configuration.ManufName) && file.Contains(".pdf"))
                {
                    try
                    {
                        System.IO.File.Delete(file);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public void DeleteTempPdfFiles()
        {
            // Only paths recorded by this instance are touched; IOException, for example from a
            // file still open in a viewer, is ignored, and the list is not cleared, so a later
            // call retries the same paths.
            if (_pdfFiles != null)
            {
                foreach (var file in _pdfFiles)
                {
                    try
                    {
                        System.IO.File.Delete(file);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        #endregion
    }
}
