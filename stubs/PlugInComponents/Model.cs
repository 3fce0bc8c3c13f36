// Stand-in for the outside library Dial.PlugInComponents (namespace Dial.PlugInComponents.Model), which no
// registry serves: the catalogue's model classes, with only the members that the program reads and sets.
// DatabaseAccess fills them from the catalogue database (Structure.DBA).
using System.Collections.Generic;

namespace Dial.PlugInComponents.Model
{
    public class Article
    {
        public int NodeId { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string DescriptionText { get; set; }
        public int SortNo { get; set; }
        /// <summary>File id of the article's picture.</summary>
        public int Picture { get; set; }
        /// <summary>Id of the article's light distribution picture.</summary>
        public int Ldc { get; set; }
        /// <summary>File ids of the article's photometric (EULUMDAT) file and its IES XML file.</summary>
        public int PhotometricFile { get; set; }
        public int IesXmlFile { get; set; }
        public string MountingType { get; set; }
        /// <summary>Light output ratio in percent.</summary>
        public double LightOutputRatio { get; set; }
        /// <summary>The article's elements by group key ("Group1" to "Group5").</summary>
        public Dictionary<string, Group> Groups { get; } = new Dictionary<string, Group>();
        public Dictionary<string, string> AdditionalInfos { get; } = new Dictionary<string, string>();
        /// <summary>The lamps of all the article's equipments.</summary>
        public List<Lamp> Lamps { get; } = new List<Lamp>();
        public List<Equipment> Equipments { get; } = new List<Equipment>();
    }

    public class Group
    {
        /// <summary>The group's elements by element id.</summary>
        public Dictionary<int, GroupElement> Elements { get; } = new Dictionary<int, GroupElement>();
    }

    public class GroupElement
    {
        public string Name { get; set; }
        public int SortNo { get; set; }
        /// <summary>File id of the element's picture; 0 where it has none.</summary>
        public int Picture { get; set; }
        public Dictionary<string, string> AdditionalInfos { get; } = new Dictionary<string, string>();
        public List<Article> UsedInArticles { get; } = new List<Article>();
    }

    /// <summary>One way of equipping an article: its control gear and lamps.</summary>
    public class Equipment
    {
        public string ControlGear { get; set; }
        /// <summary>File id of a photometric file of this equipment's own; 0 where the article's serves.</summary>
        public int PhotometricFile { get; set; }
        public List<Lamp> Lamps { get; } = new List<Lamp>();
        public string NrLampsAndName { get; set; }
        public Article UsedInArticle { get; set; }
    }

    public class Lamp
    {
        public string Name { get; set; }
        /// <summary>In kelvin, without the unit, e.g. "4000".</summary>
        public string ColorTemperature { get; set; }
        public double Power { get; set; }
        public double Flux { get; set; }
        public int Count { get; set; }
        public int Cri { get; set; }
    }
}
