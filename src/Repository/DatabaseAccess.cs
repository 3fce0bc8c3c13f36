using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Dial.Catalogues.Update;
using Dial.PlugInComponents;
using Dial.PlugInComponents.Model;
using PremiumPlugInTemplate.Resources;
using Structure;
using Article = Dial.PlugInComponents.Model.Article;

namespace PremiumPlugInTemplate.Repository
{
    /// <summary>
    /// Opens the catalogue database where the catalogue's registry entries say it is, and reads its articles with
    /// their groups, additional infos, equipments and lamps. Articles are keyed by NodeId, groups by group key
    /// ("Group1" to "Group5"); an element is one object in its group and in every article that has it.
    /// </summary>
    internal class DatabaseAccess
    {
        public DBA Dba { get; }

        public Dictionary<int, Article> Articles { get; } = new Dictionary<int, Article>();

        public Dictionary<string, Group> Groups { get; } = new Dictionary<string, Group>();

        public DatabaseAccess()
        {
            Dba = new DBA(new RegistryManager(Configuration.SetupGuid).GetCatalogueInfo().Databases[0].DatabasePath);

            foreach (var r in Dba.GetTable("Element"))
            {
                GetGroup(Groups, r[0]).Elements.Add(int.Parse(r[1]),
                    new GroupElement { Name = r[2], SortNo = int.Parse(r[3]), Picture = int.Parse(r[4]) });
            }

            foreach (var r in Dba.GetTable("Article"))
            {
                Articles.Add(int.Parse(r[0]), new Article
                {
                    NodeId = int.Parse(r[0]), Number = r[1], Name = r[2], SortNo = int.Parse(r[3]), Picture = int.Parse(r[4]),
                    Ldc = int.Parse(r[5]), PhotometricFile = int.Parse(r[6]), IesXmlFile = int.Parse(r[7]),
                    MountingType = r[8], LightOutputRatio = ToNumber(r[9]), DescriptionText = r[10]
                });
            }

            foreach (var r in Dba.GetTable("ArticleElement"))
            {
                var article = Articles[int.Parse(r[0])];
                var elementId = int.Parse(r[1]);
                var group = Groups.First(g => g.Value.Elements.ContainsKey(elementId));
                GetGroup(article.Groups, group.Key).Elements.Add(elementId, group.Value.Elements[elementId]);
                group.Value.Elements[elementId].UsedInArticles.Add(article);
            }

            foreach (var r in Dba.GetTable("ArticleInfo"))
                Articles[int.Parse(r[0])].AdditionalInfos[r[1]] = r[2];

            var equipments = new Dictionary<string, Equipment>();
            foreach (var r in Dba.GetTable("Equipment"))
            {
                var article = Articles[int.Parse(r[0])];
                var equipment = new Equipment { ControlGear = r[2], PhotometricFile = int.Parse(r[3]), UsedInArticle = article };
                article.Equipments.Add(equipment);
                equipments.Add(r[0] + "|" + r[1], equipment);
            }

            foreach (var r in Dba.GetTable("Lamp"))
            {
                var lamp = new Lamp
                {
                    Name = r[2], ColorTemperature = r[3], Power = ToNumber(r[4]), Flux = ToNumber(r[5]), Count = int.Parse(r[6]), Cri = int.Parse(r[7])
                };
                equipments[r[0] + "|" + r[1]].Lamps.Add(lamp);
                Articles[int.Parse(r[0])].Lamps.Add(lamp);
            }
        }

        /// <summary>
        /// The bytes of the light distribution picture with this id, drawn at the given size.
        /// </summary>
        public byte[] GetLightDist(int id, int size)
        {
            return Dba.GetLightDistribution(id, size);
        }

        /// <summary>
        /// Hands the luminaire, with the chosen equipment where one is given, to the lighting-design program.
        /// </summary>
        public void SendToDialux(Article article, Equipment equipment = null)
        {
            var file = Dba.GetFile(GetPhotometricFileId(article, equipment), true, true);
            LightingDesignHost.SendLuminaire(article.Number, article.Name, equipment?.NrLampsAndName, file.FileName, file.BinaryContent);
        }

        /// <summary>
        /// Writes the photometric (EULUMDAT) file of the equipment, where it has one of its own, or else of the
        /// article, into the temp folder and opens it.
        /// </summary>
        public void ExportPhotometry(Article article, Equipment equipment)
        {
            OpenFile(GetPhotometricFileId(article, equipment));
        }

        public void ExportIesXml(Article article)
        {
            OpenFile(article.IesXmlFile);
        }

        private static int GetPhotometricFileId(Article article, Equipment equipment)
        {
            return equipment != null && equipment.PhotometricFile > 0 ? equipment.PhotometricFile : article.PhotometricFile;
        }

        /// <summary>
        /// As DataSheetRepository opens stored files: every error, such as a missing file or one that no program
        /// opens, is swallowed.
        /// </summary>
        private void OpenFile(int fileId)
        {
            try
            {
                var file = Dba.GetFile(fileId, true, false);
                var path = Path.Combine(Path.GetTempPath(), "TmpFileOutput", file.FileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                System.IO.File.WriteAllBytes(path, file.BinaryContent);
                Process.Start(path);
            }
            catch (Exception)
            {
            }
        }

        private static Group GetGroup(Dictionary<string, Group> groups, string key)
        {
            if (!groups.ContainsKey(key))
                groups.Add(key, new Group());
            return groups[key];
        }

        private static double ToNumber(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
