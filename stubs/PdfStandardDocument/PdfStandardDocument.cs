// Stand-in for the outside PDF library PdfStandardDocument, which no registry serves. It is a PDF renderer:
// this plain stand-in takes what the program hands it and writes no PDF. Only DataSheetRepository.GenerateDataSheet
// uses it, and nothing calls that.
using System.Collections.Generic;
using Structure;

namespace PdfStandardDocument
{
    public interface IPdfCreator
    {
        Translation Translation { get; set; }
        string Font { get; set; }
        void CreatePdf(List<Article> articles, int languageId, DBA dba, string outputPath, ManuInfoFallback fallback);
    }

    public class StandardPdf : IPdfCreator
    {
        public StandardPdf(string ignoreLampRule, string ignoreLampRuleLogic, string ignoreGroupName, string excludeGroupName,
            string ignoreLampDataRuleGroups, string ignoreLampDataRuleExcludeGroups)
        {
        }

        public Translation Translation { get; set; }
        public string Font { get; set; }

        public void CreatePdf(List<Article> articles, int languageId, DBA dba, string outputPath, ManuInfoFallback fallback)
        {
        }
    }

    public class Translation
    {
        public string Dimension { get; set; }
        public string ErrorPdfIsOpen { get; set; }
        public string NoticeCreatedByDial { get; set; }
        public string NoticeDescription { get; set; }
        public string NoticeDesignSpecification { get; set; }
        public string NoticeEquipment { get; set; }
        public string NoticeLdcPart { get; set; }
        public string PdfEquipmentSingleHeadline { get; set; }
        public string PdfEquipmentMultiHeadline { get; set; }
    }

    public class ManuInfoFallback
    {
        public string Mail { get; set; }
        public string Url { get; set; }
        public byte[] Logo { get; set; }
        public string Adress { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
