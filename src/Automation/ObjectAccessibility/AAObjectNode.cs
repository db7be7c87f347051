using System.Collections.Generic;
using Automation.ObjectModel;

namespace Automation.ObjectAccessibility
{
    /// <summary>
    /// A found or recorded object with its parent and selected item, and the criteria it is
    /// searched by (AAOABObjectPropertyName members and raw property names).
    /// </summary>
    public class AAObjectNode
    {
        public AAObject objNode;
        public AAObject objParent;
        public AAObject objItem;
        private List<object> searchCriteria;

        public AAObjectNode()
        {
            searchCriteria = new List<object>();
        }

        public List<object> SearchCriteria
        {
            get { return searchCriteria; }
        }
    }
}
