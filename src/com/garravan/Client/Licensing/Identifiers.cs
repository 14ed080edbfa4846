/*
 * Models licensing identifiers as name/type/value records whose value is exposed only as a hash,
 * and serializes them to XML for activation data. Identifiers are compared by type and hashed
 * value. TryParse reads back either the element form written by ToString or the attribute form
 * written by ToActivationDataString and ToXml, and rebuilds the matching subclass.
 * GenerateActivationDataXml wraps many identifiers in one document. Algorithm classes produce
 * identifier lists from the running machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography;

using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    public abstract class SystemIdentifier
    {
        /// <summary>
        /// Static, so it is shared by every subclass using the parameterless or value-only base
        /// constructor.
        /// </summary>
        protected static int m_defaultIdNumber = 1;
        protected string m_name = "";
        protected string m_value = "";
        protected string m_type = "";
        protected string m_valueHash = "";

        public SystemIdentifier()
        {
            // The first default-named instance is "identifier1", and the next is "identifier2".
            m_name = "identifier" + m_defaultIdNumber;
            m_defaultIdNumber++;
            m_type = "SystemIdentifier";
        }

        public SystemIdentifier(string value)
        {
            m_name = "identifier" + m_defaultIdNumber;
            m_defaultIdNumber++;
            m_type = "SystemIdentifier";
            m_value = value;
        }

        /// <summary>
        /// No hash is stored here, so ValueHash hashes the value on each read.
        /// </summary>
        public SystemIdentifier(string name, string value)
        {
            m_name = name;
            m_value = value;
            m_type = "SystemIdentifier";
        }

        /// <summary>
        /// A non-empty hash given here is returned as-is by ValueHash, so the value is not
        /// rehashed.
        /// </summary>
        public SystemIdentifier(string name, string value, string hash, string type)
        {
            m_name = name;
            m_value = value;
            m_valueHash = hash;
            m_type = type;
        }

        /// <summary>
        /// Name of the identifier.
        /// </summary>
        public string Name { get { return m_name; } set { m_name = value; } }

        public abstract string Type
        {
            get;
        }

        /// <summary>
        /// Value of the identifier.
        /// </summary>
        public string Value { get { return m_value; } set { m_value = value; } }

        /// <summary>
        /// String hash of the value of the identifier.
        /// </summary>
        public string ValueHash
        {
            get
            {
                // A stored hash takes precedence over the current Value, even after Value is
                // changed.
                if (!string.IsNullOrEmpty(m_valueHash)) { return m_valueHash; }
                else
                {
                    string valueHash;
                    using (SHA512CryptoServiceProvider coder = new SHA512CryptoServiceProvider())
                    {
                        // SHA-512 gives 64 bytes, which encode to 88 Base64 characters. ASCII
                        // encoding turns non-ASCII characters into '?'. Nothing is cached, so each
                        // read recomputes the hash.
                        valueHash = Convert.ToBase64String(coder.ComputeHash(System.Text.Encoding.ASCII.GetBytes(m_value)));
                    }
                    return valueHash;
                }
            }
            set { m_valueHash = value; }
        }

        public override string ToString()
        {
            // Writes the element form that TryParse recognises by its Type child. It emits the
            // hash rather than the raw value.
            return ("<SystemIdentifier><Name>" + m_name + "</Name><Type>" + this.Type + "</Type><Value>" + this.ValueHash + "</Value></SystemIdentifier>");
        }
        
        public string ToActivationDataString()
        {
            // Writes the attribute form that TryParse recognises by its type attribute.
            return ("<SystemIdentifier name=\"" + m_name + "\" type=\"" + this.Type +
                "\" value=\"" + this.ValueHash + "\"></SystemIdentifier>");
        }

        /// <summary>
        /// Builds the same attribute form as ToActivationDataString, but as a document through
        /// XmlHelper.
        /// </summary>
        public XmlDocument ToXml()
        {
            XmlDocument doc = Utils.XmlHelper.CreateDocument("SystemIdentifier");

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = this.Name;
            doc.DocumentElement.Attributes.Append(nameAttribute);

            XmlAttribute typeAttribute = doc.CreateAttribute("type");
            typeAttribute.Value = this.Type;
            doc.DocumentElement.Attributes.Append(typeAttribute);

            XmlAttribute valueAttribute = doc.CreateAttribute("value");
            valueAttribute.Value = this.ValueHash;
            doc.DocumentElement.Attributes.Append(valueAttribute);

            return doc;
        }

        public override bool Equals(object obj)
        {
            // A non-SystemIdentifier argument becomes null under as, so the operator returns
            // false.
            return (this == (obj as SystemIdentifier));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(SystemIdentifier a, SystemIdentifier b)
        {
            if (System.Object.ReferenceEquals(a, b)) { return true; }
            if ((object)a == null || (object)b == null) { return false; }
            // Names are not compared. Two identifiers of the same type and value but with
            // different names are equal.
            if (a.Type != b.Type) 
                return false;
            return a.ValueHash == b.ValueHash;
        }

        public static bool operator !=(SystemIdentifier a, SystemIdentifier b)
        {
            return !(a == b);
        }
        

        /// <summary>
        /// Parses the first SystemIdentifier element of the given XML. Returns false if the XML cannot be read.
        /// </summary>
        public static bool TryParse(string value, out SystemIdentifier identifier)
        {
            XmlDocument xml = new XmlDocument();
            // With no resolver, external resources referenced by the input are not fetched while
            // loading.
            xml.XmlResolver = null;
            string name = "";
            string type = "";
            string sysValue = "";

            try
            {
                xml.LoadXml(value);
                // The loop body always returns, so only the first SystemIdentifier element is ever
                // read.
                foreach (XmlNode node in xml.GetElementsByTagName("SystemIdentifier"))
                {
                    // A Type child selects the element form. A missing Value child or value
                    // attribute throws here, and the catch turns that into a false result.
                    if (node.SelectSingleNode("Type") != null)
                    {
                        if (node.SelectSingleNode("Name") != null)
                            name = node.SelectSingleNode("Name").InnerText;
                        type = node.SelectSingleNode("Type").InnerText;
                        sysValue = node.SelectSingleNode("Value").InnerText;
                    }
                    else if (node.Attributes["type"] != null)
                    {
                        if (node.Attributes["name"] != null)
                            name = node.Attributes["name"].Value;
                        type = node.Attributes["type"].Value;
                        sysValue = node.Attributes["value"].Value;
                    }

                    SystemIdentifier sysIdentifier;

                    // A node with neither form leaves type empty, which falls through to the
                    // default case.
                    switch (type)
                    {
                        case "NicIdentifier":
                            sysIdentifier = new NicIdentifier();
                            break;

                        case "DomainNameIdentifier":
                            sysIdentifier = new DomainNameIdentifier();
                            break;

                        case "UserNameIdentifier":
                            sysIdentifier = new UserNameIdentifier();
                            break;

                        case "ComputerNameIdentifier":
                            sysIdentifier = new ComputerNameIdentifier();
                            break;

                        case "ServerHostNameIdentifier":
                            sysIdentifier = new ServerHostNameIdentifier();
                            break;

                        case "LicenseIDIdentifier":
                            sysIdentifier = new LicenseIDIdentifier();
                            break;
                        default:
                            // The parsed value is already a hash, so it is passed as both value
                            // and hash. An empty name gets a numbered default.
                            sysIdentifier = new CustomSystemIdentifier(name, sysValue, sysValue, type);
                            break;
                    }
                    if (!(sysIdentifier is CustomSystemIdentifier))
                    {
                        if (!string.IsNullOrEmpty(name))
                            sysIdentifier.Name = name;
                        // Value receives the hash text, not the original value.
                        sysIdentifier.Value = sysValue;
                        // Storing the parsed hash stops ValueHash from hashing it a second time.
                        // Without this, the parsed identifier would not equal the one that was
                        // serialized.
                        sysIdentifier.ValueHash = sysValue;
                    }

                    identifier = sysIdentifier;
                    return true;
                }
            }
            catch (Exception) { }
            // Reached on malformed XML, on a missing value, or when no SystemIdentifier element
            // exists.
            identifier = null;
            return false;
        }

        public static XmlDocument GenerateActivationDataXml(List<SystemIdentifier> identifiers)
        {
            // An empty list yields null instead of a document, and a null list throws here.
            if (identifiers.Count < 1)
                return null;

            XmlDocument doc = XmlHelper.CreateDocument("Identifiers");
            // Each identifier contributes one attribute-form document from ToXml.
            foreach (SystemIdentifier identifier in identifiers)
                XmlHelper.ImportDocument(ref doc, identifier.ToXml());
            // The Identifiers document is then imported into an ActivationData document, which is
            // returned.
            XmlDocument parentDoc = XmlHelper.CreateDocument("ActivationData");
            XmlHelper.ImportDocument(ref parentDoc, doc);
            return parentDoc;
        }
    }

    public class ComputerNameIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        protected const string thisAlgorithmId = "ComputerName";

        public ComputerNameIdentifierAlgorithm()
            : base(thisAlgorithmId)
        {
        }

        public override List<SystemIdentifier> GetIdentifiers()
        {
            // Returns exactly one identifier, with a fixed name and the machine name as its value.
            return new List<SystemIdentifier> { new ComputerNameIdentifier("ComputerNameIdentifier1", System.Environment.MachineName) };
        }
    }

    /// <summary>
    /// Base for sources of identifiers. Subclasses pass their algorithm id to the second
    /// constructor and implement GetIdentifiers.
    /// </summary>
    public abstract class SystemIdentifierAlgorithm
    {
        protected string m_algorithmId;
        public abstract List<SystemIdentifier> GetIdentifiers();

        public SystemIdentifierAlgorithm()
        {
        }

        public SystemIdentifierAlgorithm(string algorithmId)
        {
            m_algorithmId = algorithmId;
        }
    }
}
