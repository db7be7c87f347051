/*
 * Holds one captured UI object as fixed typed fields plus a free list of technology-specific
 * properties, and converts the fields to and from a list of name/value pairs. The list constructor
 * reads pairs by AAOABObjectPropertyName member name, and GetAttributeList writes them under the
 * same names, so a list from GetAttributeList can rebuild another object's fields. GetProperty
 * answers a name lookup by searching the property list first and then a freshly built attribute
 * list, relying on AAOABObjectProperty equality by name. The technology is never set by a
 * constructor, only through its property.
 */
using System;
using System.Collections.Generic;

namespace Automation.ObjectModel
{
    /// <summary>
    /// A UI object: its fixed attributes (name, value, class, position, ...), its technology and
    /// its technology-specific properties. The attributes travel as a list of
    /// AAOABObjectProperty named by AAOABObjectPropertyName.
    /// </summary>
    public class AAObject
    {
        #region Variables
        /// <summary>
        /// Text fields stay null unless an attribute or setter gives them a value.
        /// </summary>
        private string name;
        private string value;
        private string className;
        private string parent;
        private string windowTitle;
        private string role;
        private string defaultAction;
        private string description;
        private string states;
        private string path;
        /// <summary>
        /// Numeric fields stay 0 when the list constructor gets no attribute for them.
        /// </summary>
        private int left;
        private int top;
        private int width;
        private int height;
        private int index;
        private int clickX;
        private int clickY;
        /// <summary>
        /// Neither constructor assigns this, so an object built either way starts with no
        /// technology.
        /// </summary>
        private AAOABTechnology technology;
        /// <summary>
        /// GetProperty searches this before the attributes, so an entry whose name equals an
        /// attribute name hides that attribute's value.
        /// </summary>
        private List<AAOABObjectProperty> properties;
        #endregion

        #region Constructors
        public AAObject()
        {
            // Starts as an empty list rather than null so that GetProperty can call IndexOf on a
            // new object.
            properties = new List<AAOABObjectProperty>();
        }

        /// <summary>
        /// Builds an object from an attribute list and a property list. Each attribute sets the
        /// field its name names; a number that does not parse throws.
        /// </summary>
        /// <param name="attributes">Attributes named by AAOABObjectPropertyName</param>
        /// <param name="properties">Properties</param>
        public AAObject(List<AAOABObjectProperty> attributes, List<AAOABObjectProperty> properties)
        {
            // Later entries overwrite earlier ones of the same name: two Left entries of "10" then
            // "20" leave left at 20.
            foreach (AAOABObjectProperty attribute in attributes)
            {
                // Enum.Parse here is case-sensitive and takes member names, so "WindowTitle" and
                // "DefaultAction" parse but the display strings "Window" and "Action" throw
                // ArgumentException, as does any name outside the enum; a numeric name such as "3"
                // parses as the member with that value (Type). Names that parse but have no case
                // below, such as Content or Id, are skipped.
                switch ((AAOABObjectPropertyName)Enum.Parse(typeof(AAOABObjectPropertyName), attribute.Name))
                {
                    case AAOABObjectPropertyName.Class: className = attribute.Value; break;
                    case AAOABObjectPropertyName.Parent: parent = attribute.Value; break;
                    case AAOABObjectPropertyName.WindowTitle: windowTitle = attribute.Value; break;
                    case AAOABObjectPropertyName.Type: role = attribute.Value; break;
                    case AAOABObjectPropertyName.Value: value = attribute.Value; break;
                    case AAOABObjectPropertyName.Name: name = attribute.Value; break;
                    case AAOABObjectPropertyName.DefaultAction: defaultAction = attribute.Value; break;
                    // Convert.ToInt32 turns a null value into 0, but throws FormatException on
                    // text such as "12px" and OverflowException beyond the int range; the same
                    // holds for every numeric case below.
                    case AAOABObjectPropertyName.Left: left = Convert.ToInt32(attribute.Value); break;
                    case AAOABObjectPropertyName.Top: top = Convert.ToInt32(attribute.Value); break;
                    case AAOABObjectPropertyName.Width: width = Convert.ToInt32(attribute.Value); break;
                    case AAOABObjectPropertyName.Height: height = Convert.ToInt32(attribute.Value); break;
                    case AAOABObjectPropertyName.Index: index = Convert.ToInt32(attribute.Value); break;
                    case AAOABObjectPropertyName.Description: description = attribute.Value; break;
                    case AAOABObjectPropertyName.States: states = attribute.Value; break;
                    case AAOABObjectPropertyName.ClickX: clickX = Convert.ToInt32(attribute.Value); break;
                    case AAOABObjectPropertyName.ClickY: clickY = Convert.ToInt32(attribute.Value); break;
                    case AAOABObjectPropertyName.Path: path = attribute.Value; break;
                }
            }
            // The caller's list is kept by reference, not copied, so later changes to it show up
            // in Properties and GetProperty; GetProperty needs it to be non-null.
            this.properties = properties;
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public string Class
        {
            get { return className; }
            set { className = value; }
        }

        public string Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public string WindowTitle
        {
            get { return windowTitle; }
            set { windowTitle = value; }
        }

        /// <summary>
        /// Kind of object, kept as the Type attribute (an AAOABObjectType name or any other text).
        /// </summary>
        public string Role
        {
            get { return role; }
            set { role = value; }
        }

        public string DefaultAction
        {
            get { return defaultAction; }
            set { defaultAction = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string States
        {
            get { return states; }
            set { states = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        public int Top
        {
            get { return top; }
            set { top = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Click point, relative to the object's Left.
        /// </summary>
        public int ClickX
        {
            get { return clickX; }
            set { clickX = value; }
        }

        /// <summary>
        /// Click point, relative to the object's Top.
        /// </summary>
        public int ClickY
        {
            get { return clickY; }
            set { clickY = value; }
        }

        /// <summary>
        /// Null until the technology is known.
        /// </summary>
        public AAOABTechnology Technology
        {
            get { return technology; }
            set { technology = value; }
        }

        public List<AAOABObjectProperty> Properties
        {
            get { return properties; }
            set { properties = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The fixed fields as attributes named by AAOABObjectPropertyName, in the order of the
        /// property grid. Path is listed only when the object has one.
        /// </summary>
        public List<AAOABObjectProperty> GetAttributeList()
        {
            // A new list is built on every call, so setting Value on a returned entry does not
            // change the object's fields.
            List<AAOABObjectProperty> attributes = new List<AAOABObjectProperty>();
            // Names come from ToString, giving member names rather than StringValue display
            // strings, which is what lets the list constructor parse them back.
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Class.ToString(), className));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Parent.ToString(), parent));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.WindowTitle.ToString(), windowTitle));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Type.ToString(), role));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Value.ToString(), value));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Name.ToString(), name));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.DefaultAction.ToString(), defaultAction));
            // Numbers are always written, so a default object lists Left as "0" rather than
            // leaving it out.
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Left.ToString(), left.ToString()));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Top.ToString(), top.ToString()));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Width.ToString(), width.ToString()));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Height.ToString(), height.ToString()));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Index.ToString(), index.ToString()));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Description.ToString(), description));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.States.ToString(), states));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.ClickX.ToString(), clickX.ToString()));
            attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.ClickY.ToString(), clickY.ToString()));
            // An empty or null path is left out, so a default object yields 16 entries and one
            // with a path yields 17; GetProperty(Path) then gives null instead of an empty string.
            if (!string.IsNullOrEmpty(path))
            {
                attributes.Add(new AAOABObjectProperty(AAOABObjectPropertyName.Path.ToString(), path));
            }
            return attributes;
        }

        /// <summary>
        /// Value of the named attribute or property; null when the object has neither.
        /// </summary>
        public string GetProperty(AAOABObjectPropertyName propertyName)
        {
            // The empty value plays no part in the search, because equality compares names only.
            AAOABObjectProperty key = new AAOABObjectProperty(propertyName.ToString(), string.Empty);
            // An entry in the property list wins: with Properties holding ("Name", "b") and the
            // name field "a", the result is "b".
            int i = properties.IndexOf(key);
            if (i >= 0)
            {
                return properties[i].Value;
            }
            // The attribute list uses the same name mapping, so GetProperty(Type) gives Role; a
            // null field comes back as null, the same as a name the object lacks.
            List<AAOABObjectProperty> attributes = GetAttributeList();
            i = attributes.IndexOf(key);
            // Members with no field, such as Content, give null here when Properties has no entry
            // for them.
            return i >= 0 ? attributes[i].Value : null;
        }
        #endregion
    }
}
