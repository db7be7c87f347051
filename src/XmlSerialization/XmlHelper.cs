using System;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.IO;

namespace XmlSerialization
{
	/// <summary>
	/// Encapsulated class to perform UTF8 XML Serialization and DeSerialization
	/// </summary>
	internal class XmlHelper
	{
		#region Private Function
		/// <summary>
		/// Converts byte array to UTF8 String
		/// </summary>
		/// <param name="buffer">Byte array to be converted</param>
		/// <returns>UTF8 String</returns>
		private static string BytesToString(byte[] buffer)
		{
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			String text = encoding.GetString(buffer);
			return text;
		}

		/// <summary>
		/// Coverts the UTF8 String to byte array
		/// </summary>
		/// <param name="str">UTF8 String to convert</param>
		/// <returns>Converted byte array</returns>
		private static byte[] StringToBytes(String str)
		{
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			Byte[] bytes = encoding.GetBytes(str);
			return bytes;
		}
		#endregion

		#region Public

		/// <summary>
		/// Serializes a class Object into UTF8 XML string
		/// </summary>
		/// <param name="sourceObject">Object to Serialize</param>
		/// <param name="sourceType">Source datatype of the Object</param>
		/// <returns>UTF8 XML string</returns>
		public static string SerializeToUtf8Xml(object sourceObject, Type sourceType)
		{
			// Any failure while serializing is logged and turned into a null return, so callers
			// must check for null instead of catching an exception.
			try
			{
				// this function serializes a Core object
				string xmlText = String.Empty;

				MemoryStream stream = new MemoryStream();
				// The serializer is built for sourceType, so sourceObject must be assignable to
				// that type.
				System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(sourceType);
				// The writer encodes into the memory stream as UTF-8 with no byte order mark, which
				// the returned string would keep, and the XML declaration it writes names UTF-8.
				System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, new System.Text.UTF8Encoding(false));

				serializer.Serialize(writer, sourceObject);
				// BaseStream is the stream passed to the writer, so the serialized bytes are read
				// back from there.
				stream = (MemoryStream)writer.BaseStream;
				// The whole buffer is decoded as UTF-8, matching the encoding the writer used.
				xmlText = BytesToString(stream.ToArray());
				return xmlText;
			}
			catch (Exception ex)
			{
				Automation.Common.Log.Write(Automation.Common.Log.Modules.Player, Automation.Common.Log.LogTypes.Error,
							Payload.Core.PayloadLoader.LoadConfigString(66306), String.Empty, ex);
				return null;
			}
		}

		/// <summary>
		/// Deserializes UTF8 XML string to specifed class Object
		/// </summary>
		/// <param name="sourceString">Source UTF8 XML string</param>
		/// <param name="sourceType">Source datatype of the Object</param>
		/// <returns>Object after deserializing XML string</returns>
		public static Object DeserializeFromXml(String sourceString, Type sourceType)
		{
			// this function deserializes a Core object
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(sourceType);

			// The string is turned into UTF-8 bytes so the serializer can read it as a stream.
			MemoryStream stream = new MemoryStream(StringToBytes(sourceString));
			System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8);

			// Unlike serializing, malformed XML or a type mismatch is not caught here and throws
			// to the caller.
			Object result = serializer.Deserialize(stream);
			return result;
		}

		/// <summary>
		/// Serializes a class Object into UTF8 XML string
		/// </summary>
		/// <param name="sourceObject">Object to Serialize</param>
		/// <param name="sourceType">Source datatype of the Object</param>
		/// <returns>UTF8 XML string</returns>
		public static string SerializeToXmlText(object sourceObject, Type sourceType)
		{
			// this function serializes a Core object
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(sourceObject.GetType());

			// StringWriter reports UTF-16, so the XML declaration in the returned text names
			// utf-16 rather than UTF-8.
			StringWriter stringWriter = new StringWriter(new System.Text.StringBuilder());
			serializer.Serialize(stringWriter, sourceObject);

			return stringWriter.ToString();
		}

		/// <summary>
		/// Deserializes UTF8 XML string to specifed class Object
		/// </summary>
		/// <param name="sourceString">Source UTF8 XML string</param>
		/// <param name="sourceType">Source datatype of the Object</param>
		/// <returns>Object after deserializing XML string</returns>
		public static Object DeserializeFromXmlText(String sourceString, Type sourceType)
		{
			// this function deserializes a Core object
			StringReader stringReader = new StringReader(sourceString);
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(sourceType);

			System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(stringReader);
			// With no resolver, external DTDs and entities named in the input are not fetched
			// while reading.
			reader.XmlResolver = null;
			try
			{
				Object result = serializer.Deserialize(reader);
				return result;
			}
			finally
			{
				// Both readers are closed in finally, so they are released even when Deserialize
				// throws.
				reader.Close();
				stringReader.Close();
			}
		}
		#endregion
	}
}
