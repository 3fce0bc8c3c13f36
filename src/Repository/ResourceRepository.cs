/*
 * Exposes the catalogue's localized strings from CatalogueResource as static properties for the
 * views. Each property is expression-bodied, so the resource is read again on every access rather
 * than copied once; only Back alters the text. The ArticleListHeader properties are numbered one
 * to eight, and their trailing notes record which list column each one labels.
 */
using System.Linq;
using PremiumPlugInTemplate.Resources;

namespace PremiumPlugInTemplate.Repository
{
    /// <summary>
    /// proxy class to PremiumPlugInTemplate.Resources.CatalogueResource
    /// </summary>
    internal static class ResourceRepository
    {
        /// <summary>
        /// Appends " &lt;" to the localized text, so a resource value "Back" becomes "Back &lt;";
        /// string.Concat treats a null resource as empty, giving just " &lt;".
        /// </summary>
        public static string Back => string.Concat(CatalogueResource.Back , " <");
        public static string SendToDialux => CatalogueResource.SendToDialux;
        public static string PhotometricFile => CatalogueResource.PhotometricFile;
        public static string IesXml => CatalogueResource.IesXml;
        public static string DataSheet => CatalogueResource.DataSheet;
        public static string ArticleOnWebsite => CatalogueResource.ArticleOnWebsite;
        public static string ResetSearch => CatalogueResource.ResetSearch;
        public static string ViewOnArticlePage => CatalogueResource.ViewOnArticlePage;
        public static string AvailableDatabases => CatalogueResource.AvailableDatabases;
        public static string DatabaseDate => CatalogueResource.DatabaseDate;
        public static string UpdateAvailable => CatalogueResource.UpdateAvailable;
        public static string DownloadSize => CatalogueResource.DownloadSize;
        public static string StartDownload => CatalogueResource.StartDownload;
        public static string SearchTextBox1Text => CatalogueResource.SearchTextBox1Text;
        public static string SearchTextBox2Text => CatalogueResource.SearchTextBox2Text;
        /// <summary>
        /// Renaming or reordering these eight headers changes which column label a view shows,
        /// because each one is bound by its number rather than by its meaning.
        /// </summary>
        public static string ArticleListHeader1 => CatalogueResource.ArticleListHeader1;     // Articlenumber
        public static string ArticleListHeader2 => CatalogueResource.ArticleListHeader2;     // Name
        public static string ArticleListHeader3 => CatalogueResource.ArticleListHeader3;     // Power
        public static string ArticleListHeader4 => CatalogueResource.ArticleListHeader4;     // Lampflux
        public static string ArticleListHeader5 => CatalogueResource.ArticleListHeader5;     // Luminaire categoty
        public static string ArticleListHeader6 => CatalogueResource.ArticleListHeader6;     // Lampcount
        public static string ArticleListHeader7 => CatalogueResource.ArticleListHeader7;     // Lamptype
        public static string ArticleListHeader8 => CatalogueResource.ArticleListHeader8;     // Features
        /// <summary>
        /// Version, optic and CCT captions label those values on the article page.
        /// </summary>
        public static string VersionText => CatalogueResource.VersionText;
        public static string OpticText => CatalogueResource.OpticText;
        public static string CctText => CatalogueResource.CctText;
        /// <summary>
        /// The article page's detail labels and the manufacturer's, for the views.
        /// </summary>
        public static string MountingTypeText => CatalogueResource.MountingTypeText;
        public static string LuminousFluxText => CatalogueResource.LuminousFluxText;
        public static string LightSourceTypeText => CatalogueResource.LightSourceTypeText;
        public static string LuminousEfficacyText => CatalogueResource.LuminousEfficacyText;
        public static string NumberOfLedsText => CatalogueResource.NumberOfLedsText;
        public static string TotalLoadText => CatalogueResource.TotalLoadText;
        public static string ControlGearText => CatalogueResource.ControlGearText;
        public static string CriText => CatalogueResource.CriText;
        public static string LightDistributionText => CatalogueResource.LightDistributionText;
        /// <summary>
        /// ArticleNumberText, Manufacturer and ManufacturerUrl pass the resource text through
        /// unchanged, like every property here except Back.
        /// </summary>
        public static string ArticleNumberText => CatalogueResource.ArticleNumberText;
        public static string Manufacturer => CatalogueResource.Manufacturer;
        public static string ManufacturerUrl => CatalogueResource.ManufacturerUrl;
    }
}
