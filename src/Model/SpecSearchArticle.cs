using System.Linq;
using Dial.PlugInComponents.Model;

namespace PremiumPlugInTemplate.Model
{
    /// <summary>
    /// A row of the specification search's article list, with the columns that ResourceRepository's
    /// ArticleListHeader1 to 8 name, in that order. The lamp columns show the article's first lamp.
    /// </summary>
    internal class SpecSearchArticle
    {
        public SpecSearchArticle(Article article)
        {
            BaseArticle = article;
        }

        public Article BaseArticle { get; }

        public string ArticleNumber => BaseArticle.Number;
        public string Name => BaseArticle.Name;
        public double Power => BaseArticle.Lamps[0].Power;
        public double LampFlux => BaseArticle.Lamps[0].Flux;
        /// <summary>The article's product family.</summary>
        public string LuminaireCategory => BaseArticle.Groups["Group2"].Elements.Values.First().Name;
        public int LampCount => BaseArticle.Lamps[0].Count;
        public string LampType => BaseArticle.Lamps[0].Name;
        public string Features => BaseArticle.DescriptionText;
    }
}
