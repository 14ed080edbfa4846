/*
 * Reads typed values from XPath-selected nodes and builds small XML documents. Each reader writes
 * its result into a ref parameter. A missing node or unparsable text gives a default of 0, false,
 * DateTime.MinValue or an empty string instead of throwing. The writers create elements and append
 * them either under the document root or under a given element. DateTimes are written as the
 * sortable "s" pattern plus "Z", and the readers strip "Z" before parsing. A round trip therefore
 * keeps the clock fields but yields Unspecified kind. The ref document and element parameters are
 * never reassigned.
 */
using System;
using System.Xml;

namespace com.garravan.Client.Utils
{
	public static class XmlHelper
	{
		/// <summary>
		/// Reads through the string overload, which returns InnerXml; ToLocalTime treats the
		/// Unspecified result as UTC, so disabling conversion returns the stored clock time
		/// unchanged.
		/// </summary>
		public static void GetIso8601DateTimeNodeValue(XmlNode xml, string xpath, ref DateTime value, bool convertToLocalTime = true)
		{
			string text = string.Empty;
			GetNodeValue(xml, xpath, ref text);
			DateTime dateTime = DateTime.MinValue;
			// Replace removes every "Z" in the text, not only a trailing one.
			if (DateTime.TryParse(text.Replace("Z", string.Empty), out dateTime))
			{
				value = (convertToLocalTime ? dateTime.ToLocalTime() : dateTime);
				return;
			}
			value = DateTime.MinValue;
		}

		public static void GetNodeValue(XmlNode xml, string xpath, ref int value)
		{
			XmlNode xmlNode = xml.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				value = 0;
				return;
			}
			// int.TryParse uses the current culture and already yields 0 on failure; the reset
			// keeps the default explicit.
			if (!int.TryParse(xmlNode.InnerText, out value))
			{
				value = 0;
			}
		}

		public static void GetNodeValue(XmlNode xml, string xpath, ref bool value)
		{
			XmlNode xmlNode = xml.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				value = false;
				return;
			}
			if (!bool.TryParse(xmlNode.InnerText, out value))
			{
				value = false;
			}
		}

		public static void GetNodeValue(XmlNode xml, string xpath, ref decimal value)
		{
			XmlNode xmlNode = xml.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				value = 0m;
				return;
			}
			try
			{
				// XmlConvert is culture-invariant and throws on bad text, which the catch turns
				// into 0.
				value = XmlConvert.ToDecimal(xmlNode.InnerText);
			}
			catch (Exception)
			{
				value = 0m;
			}
		}

		public static void GetNodeValue(XmlNode xml, string xpath, ref DateTime value)
		{
			XmlNode xmlNode = xml.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				value = DateTime.MinValue;
				return;
			}
			// Text like "yyyy-MM-ddTHH:mm:ssZ" written by AddNewElement parses once the Z is gone,
			// using the current culture.
			if (!DateTime.TryParse(xmlNode.InnerText.Replace("Z", string.Empty), out value))
			{
				value = DateTime.MinValue;
			}
		}

		public static void GetNodeValue(XmlNode xml, string xpath, ref string value)
		{
			XmlNode xmlNode = xml.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				value = string.Empty;
				return;
			}
			// Returns markup and escaped entities as stored, so "&amp;" stays escaped; use the
			// textOnly overload for decoded text.
			value = xmlNode.InnerXml;
		}

		public static void GetNodeValue(XmlNode xml, string xpath, ref string value, bool textOnly)
		{
			XmlNode xmlNode = xml.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				value = string.Empty;
				return;
			}
			if (textOnly)
			{
				value = xmlNode.InnerText;
				return;
			}
			value = xmlNode.InnerXml;
		}

		/// <summary>
		/// Produces only a root element, with no XML declaration.
		/// </summary>
		public static XmlDocument CreateDocument(string documentElementName)
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlElement newChild = xmlDocument.CreateElement(documentElementName);
			xmlDocument.AppendChild(newChild);
			return xmlDocument;
		}

		/// <summary>
		/// Needs an existing DocumentElement, such as one from CreateDocument; InnerText escapes
		/// the value, and the new element becomes the root's last child.
		/// </summary>
		public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, string value)
		{
			XmlElement newChild = xml.CreateElement(tagName);
			newChild.InnerText = value;
			xml.DocumentElement.AppendChild(newChild);
			return newChild;
		}

		public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, int value)
		{
			return AddNewElement(ref xml, tagName, XmlConvert.ToString(value));
		}

		/// <summary>
		/// XmlConvert writes culture-invariant text, so the decimal separator is always '.'.
		/// </summary>
		public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, double value)
		{
			return AddNewElement(ref xml, tagName, XmlConvert.ToString(value));
		}

		public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, decimal value)
		{
			return AddNewElement(ref xml, tagName, XmlConvert.ToString(value));
		}

		public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, DateTime value)
		{
			// The "s" pattern drops fractional seconds, and no conversion to UTC is done before
			// "Z" is added.
			return AddNewElement(ref xml, tagName, $"{value:s}" + "Z");
		}

		/// <summary>
		/// xml only creates the element, so it must be the document that owns element, or
		/// AppendChild throws.
		/// </summary>
		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, string value)
		{
			XmlElement xmlElement = xml.CreateElement(tagName);
			xmlElement.InnerText = value;
			element.AppendChild(xmlElement);
			return xmlElement;
		}

		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, int value)
		{
			return AddNewElement(ref xml, ref element, tagName, XmlConvert.ToString(value));
		}

		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, decimal value)
		{
			return AddNewElement(ref xml, ref element, tagName, XmlConvert.ToString(value));
		}

		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, double value)
		{
			return AddNewElement(ref xml, ref element, tagName, XmlConvert.ToString(value));
		}

		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, DateTime value)
		{
			return AddNewElement(ref xml, ref element, tagName, $"{value:s}" + "Z");
		}

		public static void ImportDocument(ref XmlDocument doc, XmlDocument docToImport)
		{
			// Deep-copies the other document's root into doc under its root, leaving docToImport
			// unchanged.
			doc.DocumentElement.AppendChild(doc.ImportNode(docToImport.DocumentElement, true));
		}

		public static void ImportDocument(ref XmlDocument doc, ref XmlElement element, XmlDocument docToImport)
		{
			element.AppendChild(doc.ImportNode(docToImport.DocumentElement, true));
		}
	}
}
