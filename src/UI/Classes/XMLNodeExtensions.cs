/*
 * Converts between LINQ to XML elements and the older XmlNode DOM by streaming one form through a
 * writer or reader into a new document of the other kind.
 */
using System.Xml.Linq;
using System.Xml;

namespace AlroVex.SI.UI.Classes
{
    public static class XMLNodeExtensions
    {
        public static XElement GetXElement(this XmlNode node)
        {
            XDocument xDoc = new XDocument();
            using (XmlWriter xmlWriter = xDoc.CreateWriter())
                node.WriteTo(xmlWriter);
            return xDoc.Root;
        }

        public static XmlNode GetXmlNode(this XElement element)
        {
            using (XmlReader xmlReader = element.CreateReader())
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlReader);
                // Returns the whole XmlDocument, not its root element.
                return xmlDoc;
            }
        }
    }
}
