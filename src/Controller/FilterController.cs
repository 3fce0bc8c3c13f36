using System;
using System.Collections.Generic;
using System.Linq;
using Dial.PlugInComponents.Model;

namespace PremiumPlugInTemplate.Controller
{
    /// <summary>
    /// The filters of the specification search. A combo box's value keeps the articles that have it, in the form
    /// that QueryController lists it; the prompt entry at the top of the values, or no value, keeps them all.
    /// </summary>
    internal class FilterController
    {
        /// <summary>
        /// Keeps the articles whose name holds the text, in any case.
        /// </summary>
        public IList<Article> ArticleName(IList<Article> articles, string text)
        {
            return articles.Where(a => a.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        public IList<Article> ArticleNumber(IList<Article> articles, string text)
        {
            return articles.Where(a => a.Number.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        public IList<Article> MountingType(IList<Article> articles, IList<string> values, string selected)
        {
            return Filter(articles, values, selected, a => a.MountingType == selected);
        }

        public IList<Article> LampWattage(IList<Article> articles, IList<string> values, string selected)
        {
            return Filter(articles, values, selected, a => a.Lamps.Any(l => l.Power.ToString() == selected));
        }

        public IList<Article> LampFlux(IList<Article> articles, IList<string> values, string selected)
        {
            return Filter(articles, values, selected, a => a.Lamps.Any(l => l.Flux.ToString() == selected));
        }

        public IList<Article> ColorTemperature(IList<Article> articles, IList<string> values, string selected)
        {
            return Filter(articles, values, selected, a => a.Lamps.Any(l => l.ColorTemperature + " K" == selected));
        }

        public IList<Article> LightOutputRatio(IList<Article> articles, IList<string> values, string selected)
        {
            return Filter(articles, values, selected, a => a.LightOutputRatio.ToString() == selected);
        }

        private static IList<Article> Filter(IList<Article> articles, IList<string> values, string selected, Func<Article, bool> hasSelected)
        {
            if (selected == null || selected == values[0])
                return articles;
            return articles.Where(hasSelected).ToList();
        }
    }
}
