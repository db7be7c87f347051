/*
 * Collects a web command's properties as name and string-value pairs, appended in call order by
 * setProperties, which converts each value to text.
 */
using System.Collections.Generic;

namespace TA.EditorX.UI.WebAutomation.CommonFiles
{
    public class WebObjProp
    {
        public string name;
        public string value;
        public WebObjProp()
        {
            name = value = null;
        }
    }

    public class WebCommandProps
    {
        public List<WebObjProp> props;
        public WebCommandProps()
        {
            props = new List<WebObjProp>();
        }
        public void setProperties(string pName, object pValue)
        {
            WebObjProp t_obj = new WebObjProp();
            t_obj.name = pName;
            // A null value is stored as an empty string, so values added here are never null.
            t_obj.value = (pValue != null) ? pValue.ToString() : "";
            // A repeated name adds another entry instead of replacing the earlier one.
            props.Add(t_obj);
        }
    }
}
