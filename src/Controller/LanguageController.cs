using System.Globalization;

namespace PremiumPlugInTemplate.Controller
{
    /// <summary>
    /// The language of the user interface, by its Windows language id (LCID).
    /// </summary>
    internal class LanguageController
    {
        public int LanguageId => CultureInfo.CurrentUICulture.LCID;
    }
}
