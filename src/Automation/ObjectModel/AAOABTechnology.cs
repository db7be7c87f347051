using System;

namespace Automation.ObjectModel
{
    /// <summary>
    /// The technology, platform and host application of a UI object.
    /// </summary>
    public class AAOABTechnology
    {
        public AAOABTechnologyType techType;
        public AAOABPlatformType platformType;
        public AAOABApplicationType applicationType;

        /// <summary>
        /// From the names stored in a recording; an empty platform is None.
        /// </summary>
        /// <param name="techName">AAOABTechnologyType name</param>
        /// <param name="platformName">AAOABPlatformType name</param>
        public AAOABTechnology(string techName, string platformName)
            : this((AAOABTechnologyType)Enum.Parse(typeof(AAOABTechnologyType), techName),
                   string.IsNullOrEmpty(platformName) ? AAOABPlatformType.None : (AAOABPlatformType)Enum.Parse(typeof(AAOABPlatformType), platformName))
        {
        }

        public AAOABTechnology(AAOABTechnologyType techType, AAOABPlatformType platformType)
        {
            this.techType = techType;
            this.platformType = platformType;
        }
    }
}
