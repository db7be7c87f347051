using System;

namespace TA.EditorX.UI.WebAutomation.CommonFiles
{
    /// <summary>
    /// The settings of one web step, kept as XML through SerializeDeserialize.
    /// </summary>
    [Serializable]
    public class AAHtmlControl
    {
        public int CommandIndex { get; set; }

        public string PageURL { get; set; }

        public string PageURLForOpenExisting { get; set; }

        public string PagetitleForOpenExisting { get; set; }

        public bool IsURLChecked { get; set; }

        public bool IsTitleChecked { get; set; }
    }
}
