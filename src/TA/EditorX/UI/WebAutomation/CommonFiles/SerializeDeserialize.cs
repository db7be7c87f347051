using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Automation;
namespace TA.EditorX.UI.WebAutomation.CommonFiles
{
    /// <summary>
    /// This class implements the methods to Serialize and Deserialize the object of AA command.
    /// </summary>
    public class SerializeDeserialize
    {

        /// <summary>
        /// This method serialize the object of AA command into XML string using XMLSerialize class.
        /// </summary>
        /// <param name="obj">AAObject object to serialize into xml</param>
        /// <returns>string object in xml format</returns>
        public string SerializeHTMLObject(object obj)
        {
            //create the object of XmlSerializer class
            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
            // The serializer is built from the runtime type of obj, so any public serializable
            // type works here, but DeserializeHTMLObject only reads back AAHtmlControl XML. A null
            // obj throws before anything is written.
            StringWriter writer = new StringWriter(new StringBuilder());
            //Seheduled the writer object to be serialize
            xmlSerializer.Serialize(writer, obj);
            // StringWriter reports UTF-16, so the XML declaration in the returned string names
            // utf-16 as its encoding.
            return writer.ToString();//return the object us xml string
        }

        /// <summary>
        /// This method deserialize the object of AA command into its type using XMLSerialize class.
        /// </summary>
        /// <param name="XmlOfAnObject">string object in xml format</param>
        /// <returns>AAObject object to serialize into xml</returns>
        public object DeserializeHTMLObject(string XmlOfAnObject)
        {
            //create the object of StringReader class to read xml string
            StringReader stringReader = new StringReader(XmlOfAnObject);
            //create the object of XmlSerializer class
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AAHtmlControl));
            //create the object of XmlTextReader class

            XmlTextReader textReader = new XmlTextReader(stringReader);
            // With no resolver, external DTDs and entities named in the input are not fetched
            // while reading.
            textReader.XmlResolver = null;
            // The readers are closed even when the XML is malformed or not an AAHtmlControl; the
            // serializer's exception still reaches the caller.
            try
            {
                //deserialize the xml string and  into an object
                object obj = xmlSerializer.Deserialize(textReader);

                // The result is always an AAHtmlControl, typed as object, so callers must cast it.
                return obj;
            }
            finally
            {
                //close the object of xmltextreader class
                textReader.Close();
                //close the object of StringReader class
                stringReader.Close();

            }

        }

       
        /// <summary>
        /// The class holds no state, so one instance can be shared for any number of calls.
        /// </summary>
        public SerializeDeserialize()
        {
        }
    }
}
