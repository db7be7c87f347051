/*
 * Defines serializable data classes that carry a recorded object's description. AASMARTObjects is
 * the XML root, written as element "SI". It holds technology, platform, the chosen action, mouse
 * position, bounding rectangle and flags under short element names, plus two SMARTInfo instances
 * for the object and its parent. Each SMARTInfo groups AAPropertyInfo name/value pairs into three
 * separate lists. Every class has a public parameterless constructor, which XmlSerializer needs to
 * rebuild instances when reading.
 */
using Automation;
using Automation.ObjectAccessibility;
using Automation.ObjectModel;

using System;
using System.Collections.Generic;
using System.Windows.Automation;

using mshtml;
using IAccessible = Accessibility.IAccessible;
using System.Xml;
using System.Xml.Serialization;
using Cybele.TNBridge;

namespace TA.SMARTRecording
{
    /// <summary>
    /// Its three properties have no XmlElement attribute, so XmlSerializer writes them under their
    /// property names rather than short codes.
    /// </summary>
    [Serializable]
    public class SMARTInfo
    {
        /// <summary>
        /// Each list is created in the constructor, so a new instance exposes empty lists instead
        /// of null; only a setter can make one null.
        /// </summary>
        private List<AAPropertyInfo> _propertyInformation;
        private List<AAPropertyInfo> _attributeInformation;
        private List<AAPropertyInfo> _extraItemProperty;

        public List<AAPropertyInfo> PropertyInformation
        {
            get { return _propertyInformation; }
            set { _propertyInformation = value; }
        }

        public List<AAPropertyInfo> AttributeInformation
        {
            get { return _attributeInformation; }
            set { _attributeInformation = value; }
        }
        public List<AAPropertyInfo> ExtraItemProperty
        {
            get { return _extraItemProperty; }
            set { _extraItemProperty = value; }
        }

        /// <summary>
        /// Allocating the lists here lets callers add entries right away, and XmlSerializer can
        /// append deserialized items to them.
        /// </summary>
        public SMARTInfo()
        {
            this._propertyInformation = new List<AAPropertyInfo>();
            this._attributeInformation = new List<AAPropertyInfo>();
            this._extraItemProperty = new List<AAPropertyInfo>();
        }
    }

    /// <summary>
    /// Element names are kept to two to four letters, so the serialized XML is compact; renaming
    /// any of them breaks reading of data written earlier.
    /// </summary>
    [Serializable]
    [XmlRoot("SI")]
    public class AASMARTObjects
    {
        private AAOABTechnologyType _technology;
        private string _platform;
        private AAOABObjectAction _selectedAction;
        
        /// <summary>
        /// Mouse coordinates are stored as text, not numbers, so nothing in this class checks that
        /// they parse or fall inside the rectangle.
        /// </summary>
        private string _mouseX;
        private string _mouseY;

        /// <summary>
        /// Percentage is likewise text, and this class never parses or range-checks it.
        /// </summary>
        private string _percentage;

        /// <summary>
        /// The rectangle is held as left, top, width and height, so the right edge is RectLeft +
        /// RectWidth. For example, 10 and 50 give 60.
        /// </summary>
        private int _rectLeft;
        private int _rectTop;
        private int _rectWidth;
        private int _rectHeight;

        private bool _isMigrated;
        private string _avatarUID;


        /// <summary>
        /// These two references stay null after construction, unlike SMARTInfo's lists, so callers
        /// must assign them before reading their properties.
        /// </summary>
        private SMARTInfo _SmartObject;
        private SMARTInfo _SmartObjectParent;

        /// <summary>
        /// Without an XmlElement attribute, this property is written as an element named
        /// SmartObject.
        /// </summary>
        public SMARTInfo SmartObject
        {
            get { return this._SmartObject; }
            set { this._SmartObject = value; }
        }

        public SMARTInfo SmartObjectParent
        {
            get { return this._SmartObjectParent; }
            set { this._SmartObjectParent = value; }
        }

        [XmlElement("TEC")]
        public AAOABTechnologyType Technology
        {
            get { return _technology; }
            set { _technology = value; }
        }

        [XmlElement("PLF")]
        public string Platform
        {
            get { return _platform; }
            set { _platform = value; }
        }

        [XmlElement("SA")]
        public AAOABObjectAction SelectedAction
        {
            get { return _selectedAction; }
            set { _selectedAction = value; }
        }

        [XmlElement("XP")]
        public string MouseX
        {
            get { return _mouseX; }
            set { _mouseX = value; }
        }

        [XmlElement("YP")]
        public string MouseY
        {
            get { return _mouseY; }
            set { _mouseY = value; }
        }

        [XmlElement("PER")]
        public string Percentage
        {
            get { return _percentage; }
            set { _percentage = value; }
        }


        [XmlElement("RL")]
        public int RectLeft
        {
            get { return _rectLeft; }
            set { _rectLeft = value; }
        }

        [XmlElement("RT")]
        public int RectTop
        {
            get { return _rectTop; }
            set { _rectTop = value; }
        }

        [XmlElement("RW")]
        public int RectWidth
        {
            get { return _rectWidth; }
            set { _rectWidth = value; }
        }

        [XmlElement("RH")]
        public int RectHeight
        {
            get { return _rectHeight; }
            set { _rectHeight = value; }
        }        

        [XmlElement("MG")]
        public bool IsMigrated
        {
            get { return _isMigrated; }
            set { _isMigrated = value; }
        }

        [XmlElement("AUID")]
        public string AvatarUID
        {
            get { return this._avatarUID; }
            set { this._avatarUID = value; }
        }

        /// <summary>
        /// The empty constructor leaves every field at its default: null strings and references,
        /// zero rectangle values, IsMigrated false.
        /// </summary>
        public AASMARTObjects()
        {
        }
    }

    /// <summary>
    /// A single named property value with two independent flags, serialized under the element names
    /// CK, PN, PV and SH.
    /// </summary>
    [Serializable]
    public class AAPropertyInfo
    {
        private bool _isChecked;
        private string _propertyName;
        private string _propertyValue;
        private bool _isSearched;

        [XmlElement("CK")]
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; }
        }

        [XmlElement("PN")]
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        [XmlElement("PV")]
        public string PropertyValue
        {
            get { return _propertyValue; }
            set { _propertyValue = value; }
        }

        [XmlElement("SH")]
        public bool IsSearched
        {
            get { return _isSearched; }
            set { _isSearched = value; }
        }

        /// <summary>
        /// Needed by XmlSerializer. It leaves both name and value null and both flags false.
        /// </summary>
        public AAPropertyInfo()
        {
        }

        /// <summary>
        /// A shorthand for the four-argument constructor that always sets IsSearched to false.
        /// </summary>
        public AAPropertyInfo(bool isChecked, string propertyName, string propertyValue)
        {
            this.IsChecked = isChecked;
            this.PropertyName = propertyName;
            this.PropertyValue = propertyValue;
            this.IsSearched = false;
        }

        /// <summary>
        /// Assigns through the properties rather than the fields, which has the same effect here
        /// because the setters only store the value.
        /// </summary>
        public AAPropertyInfo(bool isChecked, string propertyName, string propertyValue, bool isSearched)
        {
            this.IsChecked = isChecked;
            this.PropertyName = propertyName;
            this.PropertyValue = propertyValue;
            this.IsSearched = isSearched;
        }
    }
}
