using System.Linq;
using Dial.PlugInComponents.Model;

namespace PremiumPlugInTemplate.ViewModel
{
    /// <summary>
    /// The values that the article page shows under CatalogueResource's detail labels, for the article with the
    /// chosen equipment. The luminous flux is the lamps' flux times the article's light output ratio.
    /// </summary>
    internal class ArticleDetailsViewModel : ViewModelBase
    {
        public ArticleDetailsViewModel(Article article, Equipment equipment)
        {
            MountingType = article.MountingType;
            LuminousFlux = equipment.Lamps.Sum(l => l.Flux * l.Count) * article.LightOutputRatio / 100;
            LightSourceType = string.Join(", ", equipment.Lamps.Select(l => l.Name).Distinct());
            TotalLoad = equipment.Lamps.Sum(l => l.Power * l.Count);
            LuminousEfficacy = LuminousFlux / TotalLoad;
            NumberOfLeds = equipment.Lamps.Sum(l => l.Count);
            ControlGear = equipment.ControlGear;
            Cri = equipment.Lamps[0].Cri;
            LightDistribution = article.Groups["Group5"].Elements.Values.First().Name;
            ArticleNumber = article.Number;
        }

        public string MountingType { get; }
        public double LuminousFlux { get; }
        public string LightSourceType { get; }
        public double LuminousEfficacy { get; }
        public int NumberOfLeds { get; }
        public double TotalLoad { get; }
        public string ControlGear { get; }
        public int Cri { get; }
        public string LightDistribution { get; }
        public string ArticleNumber { get; }
    }
}
