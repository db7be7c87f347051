namespace TELLAVEL.EditorX.UI.WebAutomation.CommonFiles
{
    /*In this class we are storing all of our selected elements details like className,tagName etc.*/
    /* Added one more structure(IEHtmlTree objHTMLTree_Sub) so that we can store parent and child HTML data seperately*/
    public class IEHtmlTree
    {
        /// <summary>
        /// Unassigned string fields stay null and long fields stay zero.
        /// </summary>
        public string StrRootElementTagName;
        public string StrRootElementClassName;
        public string StrRootElementId;
        public string StrRootElementName;
        public string StrRootElementSourceIndex;
        public string StrSubElementTagName;
        public string StrSubElementClassName;
        public long LngSubElementChildIndexNo;
        public string StrExtractDataElementTagName;
        public string StrExtractDataElementClassName;
        public long LngExtractDataElementIndexNo;
        public string StrSubElementTagName2;
        public string StrSubElementClassName2;
        public long LngSubElementChildIndexNo2;
        public string StrExtractDataElementTagName2;
        public string StrExtractDataElementClassName2;
        public long LngExtractDataElementIndexNo2;
        public HtmlPathStatus StrElementStatus;
        /// <summary>
        /// Same type as this class, so records can nest to any depth; it stays null until assigned,
        /// so any walk down the chain must stop at null.
        /// </summary>
        public IEHtmlTree objHTMLTree_Sub;
    }
}
