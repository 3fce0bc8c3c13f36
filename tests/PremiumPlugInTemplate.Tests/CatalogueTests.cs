/*
 * xUnit tests that resolve the plug-in's controllers and repositories from the shared Ninject
 * kernel in TestCatalogue and check them against its small fixed catalogue of three articles keyed
 * 10, 11 and 12 (A-10, A-11, B-12). They cover browsing and specification search, article details,
 * hand-over and export files, and resource and metadata reads. The file tests read what was
 * written to TestCatalogue.HandOverFolder and ExportFolder, so those folders are state the tests
 * share.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dial.PlugInComponents.Model;
using Ninject;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Repository;
using PremiumPlugInTemplate.Resources;
using PremiumPlugInTemplate.ViewModel;
using Xunit;

namespace PremiumPlugInTemplate.Tests
{
    public class BrowseTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this field is resolved again per test
        /// while the kernel itself is static and shared.
        /// </summary>
        private readonly SearchController _search = TestCatalogue.Kernel.Get<SearchController>();

        [Fact]
        public void Level1ElementsAreTheMainGroupsElementsBySortNo()
        {
            // "Panels" before "Bays" shows the order comes from the sort number, not from the
            // alphabet.
            Assert.Equal(new[] { "Industry", "Office" }, _search.GetLevel1Elements("Group1").Select(e => e.Name));
            Assert.Equal(new[] { "Panels", "Bays" }, _search.GetLevel1Elements("Group2").Select(e => e.Name));
        }

        [Fact]
        public void Level2ElementsAreTheSeriesOfTheLevel1ElementsArticlesEachOnce()
        {
            // Industry's articles belong to two series; each series appears once even when several
            // articles share it.
            Assert.Equal(new[] { "Panel A", "Bay B" }, _search.GetLevel2Elements("Group1", "Industry").Select(e => e.Name));
            Assert.Equal(new[] { "Panel A" }, _search.GetLevel2Elements("Group1", "Office").Select(e => e.Name));
            Assert.Equal(new[] { "Bay B" }, _search.GetLevel2Elements("Group2", "Bays").Select(e => e.Name));
        }
    }

    public class SpecificationSearchTests
    {
        private readonly SearchController _search = TestCatalogue.Kernel.Get<SearchController>();
        /// <summary>
        /// All three articles, so every option list and filter below works on the full catalogue.
        /// </summary>
        private readonly IList<Article> _articles = TestCatalogue.Kernel.Get<DatabaseAccess>().Articles.Values.ToList();

        /// <summary>
        /// Sorts the numbers so the assertions don't depend on the order a filter returns.
        /// </summary>
        private static IEnumerable<string> Numbers(IEnumerable<Article> articles) => articles.Select(a => a.Number).OrderBy(n => n);

        [Fact]
        public void OptionListsHoldEachValueOnceInOrder()
        {
            Assert.Equal(new[] { "Recessed", "Suspended" }, _search.Get.MountingTypes(_articles));
            // "28", "30", "100" is numeric order; a string sort would put "100" first.
            Assert.Equal(new[] { "28", "30", "100" }, _search.Get.LampWattages(_articles));
            Assert.Equal(new[] { "3300", "3600", "3800", "14000" }, _search.Get.LampFluxes(_articles));
            Assert.Equal(new[] { "3000 K", "4000 K", "5000 K" }, _search.Get.ColorTemperature(_articles));
            Assert.Equal(new[] { "80", "85", "90" }, _search.Get.LightOutputRatios(_articles));
        }

        [Fact]
        public void EachComboFilterKeepsTheArticlesWithTheSelectedListValue()
        {
            var get = _search.Get;
            var filterBy = _search.FilterBy;
            // AddDefault puts a prompt in front of the values; "---" is just a prompt text unlike
            // any real value, and each filter gets that list together with the selected entry.
            Assert.Equal(new[] { "B-12" }, Numbers(filterBy.MountingType(_articles, get.MountingTypes(_articles).AddDefault("---"), "Suspended")));
            Assert.Equal(new[] { "A-11" }, Numbers(filterBy.LampWattage(_articles, get.LampWattages(_articles).AddDefault("---"), "30")));
            Assert.Equal(new[] { "A-10" }, Numbers(filterBy.LampFlux(_articles, get.LampFluxes(_articles).AddDefault("---"), "3300")));
            Assert.Equal(new[] { "A-10", "A-11" }, Numbers(filterBy.ColorTemperature(_articles, get.ColorTemperature(_articles).AddDefault("---"), "4000 K")));
            Assert.Equal(new[] { "A-11" }, Numbers(filterBy.LightOutputRatio(_articles, get.LightOutputRatios(_articles).AddDefault("---"), "80")));
        }

        [Fact]
        public void ThePromptAtTheTopOfTheValuesOrNoValueKeepsEveryArticle()
        {
            var values = _search.Get.ColorTemperature(_articles).AddDefault(CatalogueResource.ComboBox6Text);
            Assert.Equal(3, _search.FilterBy.ColorTemperature(_articles, values, CatalogueResource.ComboBox6Text).Count);
            Assert.Equal(3, _search.FilterBy.ColorTemperature(_articles, values, null).Count);
        }

        [Fact]
        public void TextSearchKeepsTheArticlesWhoseNameOrNumberHoldsTheTextInAnyCase()
        {
            // "WIDE" matches A-11 and B-12 despite the case difference; "a-1" matches A-10 and
            // A-11 but not B-12.
            Assert.Equal(new[] { "A-11", "B-12" }, Numbers(_search.FilterBy.ArticleName(_articles, "WIDE")));
            Assert.Equal(new[] { "A-10", "A-11" }, Numbers(_search.FilterBy.ArticleNumber(_articles, "a-1")));
        }
    }

    public class ArticleTests
    {
        private readonly DatabaseAccess _database = TestCatalogue.Kernel.Get<DatabaseAccess>();

        [Fact]
        public void DetailsCountEveryLampAndTheLightOutputRatio()
        {
            // Worked figures for A-11's first equipment: 3800 lm per lamp × 2 lamps × ratio 0.8 =
            // 6080 lm, 60 W load, so 6080 / 60 ≈ 101.33 lm/W, compared to six decimal places.
            var article = _database.Articles[11];
            var details = new ArticleDetailsViewModel(article, article.Equipments[0]);
            Assert.Equal(3800 * 2 * 0.8, details.LuminousFlux, 6);
            Assert.Equal(60, details.TotalLoad);
            Assert.Equal(3800 * 2 * 0.8 / 60, details.LuminousEfficacy, 6);
            Assert.Equal("Wide", details.LightDistribution);
        }

        [Fact]
        public void SendingTheLuminaireHandsItsPhotometryWithTheChosenEquipmentToTheLightingDesignProgram()
        {
            var article = _database.Articles[10];
            var equipment = article.Equipments[1];
            // Renames the chosen equipment so the hand-over text file can be checked for exactly
            // this value.
            equipment.NrLampsAndName = "LED 830";

            _database.SendToDialux(article, equipment);
            // The overload without equipment; its text file is expected to name the article, here
            // B-12.
            _database.SendToDialux(_database.Articles[12]);

            // With the chosen equipment the 3000 K photometry file a10_3000.ldt is handed over
            // alongside the base a10.ldt checked below.
            Assert.Equal("EULUMDAT of A-10 at 3000 K\r\n", File.ReadAllText(Path.Combine(TestCatalogue.HandOverFolder, "a10_3000.ldt")));
            Assert.Contains("Equipment=LED 830", File.ReadAllLines(Path.Combine(TestCatalogue.HandOverFolder, "A-10.txt")));
            Assert.Equal("EULUMDAT of A-10\r\n", File.ReadAllText(Path.Combine(TestCatalogue.HandOverFolder, "a10.ldt")));
            Assert.Contains("Article=B-12", File.ReadAllLines(Path.Combine(TestCatalogue.HandOverFolder, "B-12.txt")));
        }

        [Fact]
        public void ExportsWriteTheStoredPhotometricAndIesXmlFiles()
        {
            // Removes earlier outputs first so files left by another run cannot make the
            // assertions pass.
            foreach (var name in new[] { "a10.ldt", "a10_3000.ldt", "a10.xml" })
                File.Delete(Path.Combine(TestCatalogue.ExportFolder, name));
            var article = _database.Articles[10];

            // No equipment exports the base file a10.ldt, while Equipments[1] gives a10_3000.ldt.
            _database.ExportPhotometry(article, null);
            _database.ExportPhotometry(article, article.Equipments[1]);
            _database.ExportIesXml(article);

            Assert.Equal("EULUMDAT of A-10\r\n", File.ReadAllText(Path.Combine(TestCatalogue.ExportFolder, "a10.ldt")));
            Assert.Equal("EULUMDAT of A-10 at 3000 K\r\n", File.ReadAllText(Path.Combine(TestCatalogue.ExportFolder, "a10_3000.ldt")));
            // The XML export is expected to end in a bare "\n", unlike the "\r\n" of the
            // photometry files.
            Assert.Equal("<IESTM33-22>A-10</IESTM33-22>\n", File.ReadAllText(Path.Combine(TestCatalogue.ExportFolder, "a10.xml")));
        }

        [Fact]
        public void DataSheetAndWebsiteLinksAreOfferedWhereTheArticleHasThem()
        {
            var dataSheets = TestCatalogue.Kernel.Get<DataSheetRepository>();
            var website = TestCatalogue.Kernel.Get<WebsiteLinkController>();
            // A-10 has both links, A-11 lacks a data sheet and B-12 lacks a website link.
            Assert.True(dataSheets.DatasheetAvailable(_database.Articles[10]));
            Assert.False(dataSheets.DatasheetAvailable(_database.Articles[11]));
            Assert.True(website.WebsiteLinkAvailable(_database.Articles[10]));
            Assert.False(website.WebsiteLinkAvailable(_database.Articles[12]));
        }

        [Fact]
        public void EarlierDataSheetPdfsAreDeletedWhenTheDataSheetsStart()
        {
            // A file named like an earlier data sheet output, "<ManufName> (2).pdf", placed where
            // the repository cleans up.
            var pdf = Path.Combine(TestCatalogue.ExportFolder, Configuration.ManufName + " (2).pdf");
            Directory.CreateDirectory(TestCatalogue.ExportFolder);
            File.WriteAllText(pdf, string.Empty);
            // Relies on this Get constructing the repository, which is when the earlier PDFs are
            // deleted.
            TestCatalogue.Kernel.Get<DataSheetRepository>();
            Assert.False(File.Exists(pdf));
        }
    }

    public class ResourceAndUpdateTests
    {
        [Fact]
        public void TheBackLabelIsReadFromTheCatalogueResources()
        {
            // Read through a static property, so no kernel is needed.
            Assert.Equal("Back <", ResourceRepository.Back);
        }

        [Fact]
        public void TheDatabaseTimestampIsReadFromTheCatalogue()
        {
            // The exact timestamp stored in the test catalogue's database, compared as the raw
            // long value.
            Assert.Equal(638000000000000000, new DbaMetadataReader(TestCatalogue.Kernel.Get<DatabaseAccess>().Dba).GetTimestamp());
        }
    }
}
