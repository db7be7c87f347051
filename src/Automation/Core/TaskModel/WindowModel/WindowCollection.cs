using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Automation.Core.TaskModel.WindowModel
{
    /// <summary>
    /// The windows of a task, each under its indicator.
    /// </summary>
    public class WindowCollection
    {
        public WindowCollection()
        {
            Entries = new List<WindowEntry>();
        }

        [XmlElement("Window")]
        public List<WindowEntry> Entries { get; set; }

        /// <summary>
        /// Gives the window with that indicator, or an empty structure (empty title and application
        /// path) when the task has none.
        /// Each call gives a new structure, so changing it leaves the task's window as it is.
        /// </summary>
        public WindowStructure GetWindow(Indicator id)
        {
            WindowEntry entry = Entries.Find(e => e.Id.ToString(CultureInfo.InvariantCulture) == id.ToString());
            if (entry == null)
            {
                return new WindowStructure { Title = string.Empty, ApplicationPath = string.Empty };
            }
            return new WindowStructure { Title = entry.Title, ApplicationPath = entry.ApplicationPath };
        }

        /// <summary>
        /// Gives the indicator of the task's window with the same title and application path, or
        /// null when the task has none.
        /// </summary>
        public Indicator GetIndicator(WindowStructure window)
        {
            WindowEntry entry = Entries.Find(e => e.Title == window.Title && e.ApplicationPath == window.ApplicationPath);
            return entry == null ? null : new Indicator(entry.Id);
        }
    }
}
