using System.Collections.Generic;

namespace Automation.ObjectModel
{
    /// <summary>
    /// What a search matches an object on: AAOABObjectPropertyName members and raw property names.
    /// With bAuto the search picks the properties itself.
    /// </summary>
    public class AAOABSearchCriteria
    {
        public bool bAuto;
        private List<object> matchProperties;

        /// <summary>
        /// The default criteria: automatic, with nothing listed.
        /// </summary>
        public AAOABSearchCriteria()
        {
            bAuto = true;
            matchProperties = new List<object>();
        }

        public AAOABSearchCriteria(List<object> matchProperties)
            : this()
        {
            this.matchProperties = matchProperties;
        }

        public List<object> MatchProperties
        {
            get { return matchProperties; }
            set { matchProperties = value; }
        }
    }
}
