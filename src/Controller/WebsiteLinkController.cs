/*
 * Opens an article's web link, stored in AdditionalInfos under "AdditionalText1", with the
 * system's default handler, and reports whether such an entry exists.
 */
using System;
using System.Diagnostics;
using Dial.PlugInComponents.Model;

namespace PremiumPlugInTemplate.Controller
{
    internal class WebsiteLinkController
    {
        private string _additionalInfoKey = "AdditionalText1";

        public WebsiteLinkController()
        {
        }

        public void OpenArticleOnWebsite(Article article)
        {
            if (article.AdditionalInfos.ContainsKey(_additionalInfoKey))
            {
                string url = article.AdditionalInfos[_additionalInfoKey];
                Uri uri;
                // Only absolute http or https URIs are launched. A relative path or any other
                // scheme returns without action.
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri)
                    || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    return;
                }
                try
                {
                    // Any exception from starting the handler is caught, so the method returns
                    // normally.
                    Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Checks only that the key is present, so this can be true for a value that
        /// OpenArticleOnWebsite rejects.
        /// </summary>
        public bool WebsiteLinkAvailable(Article article)
        {
            return article.AdditionalInfos.ContainsKey(_additionalInfoKey);
        }
    }
}
