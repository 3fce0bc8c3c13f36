using System.Collections.Generic;
using System.Linq;
using Dial.PlugInComponents.Model;

namespace PremiumPlugInTemplate.Controller
{
    /// <summary>
    /// The option lists of the specification search: the distinct values present in the given articles, in order,
    /// written as FilterController matches them.
    /// </summary>
    internal class QueryController
    {
        public IList<string> MountingTypes(IList<Article> articles)
        {
            return articles.Select(a => a.MountingType).Distinct().OrderBy(x => x).ToList();
        }

        public IList<string> LampWattages(IList<Article> articles)
        {
            return Numbers(articles.SelectMany(a => a.Lamps).Select(l => l.Power));
        }

        public IList<string> LampFluxes(IList<Article> articles)
        {
            return Numbers(articles.SelectMany(a => a.Lamps).Select(l => l.Flux));
        }

        /// <summary>
        /// In the article page's form, e.g. "4000 K".
        /// </summary>
        public IList<string> ColorTemperature(IList<Article> articles)
        {
            return articles.SelectMany(a => a.Lamps).Select(l => l.ColorTemperature + " K").Distinct().OrderBy(x => x).ToList();
        }

        public IList<string> LightOutputRatios(IList<Article> articles)
        {
            return Numbers(articles.Select(a => a.LightOutputRatio));
        }

        private static IList<string> Numbers(IEnumerable<double> numbers)
        {
            return numbers.Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList();
        }
    }
}
