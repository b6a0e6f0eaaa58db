/*
 * Wraps one XmlElement behind the IGraphSerializer interface, so callers read and write
 * attributes, text and child elements without System.Xml types. Each navigation call returns a new
 * wrapper around the element it finds, or null when there is none; wrappers over the same document
 * share it, so an edit made through one is seen by all. The owner document is kept to create new
 * elements and to serialize the whole document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace GalsaNia.Core.Resources
{
    public class XmlHelper : IGraphSerializer
    {
        private XmlElement xml;
        private XmlDocument doc;

        public XmlHelper(XmlElement xml)
        {
            this.xml = xml;
            this.doc = xml.OwnerDocument;
        }

        #region IGraphSerializer Members

        public string Name
        {
            get { return xml.LocalName; }
        }

        public string Text
        {
            get { return xml.InnerText; }
            set { xml.InnerText = value; }
        }

        public IEnumerable<KeyValuePair<string, string>> GetAttributes()
        {
            foreach (XmlAttribute attrib in xml.Attributes)
                yield return new KeyValuePair<string, string>(attrib.Name, attrib.Value);
        }

        public bool HasAttribute(string attribute)
        {
            return xml.HasAttribute(attribute);
        }

        /// <summary>
        /// Returns the raw value, so an attribute that is present but empty yields an empty string,
        /// not defaultValue.
        /// </summary>
        public string GetAttribute(string attribute, string defaultValue = "")
        {
            if (xml.HasAttribute(attribute))
                return xml.Attributes[attribute].Value;
            else
                return defaultValue;
        }

        /// <summary>
        /// Enums accept a number or a member name: "2" becomes the member with value 2 through
        /// Enum.ToObject, while a name goes through Enum.Parse, which throws ArgumentException when
        /// it matches no member. Other types go through Convert.ChangeType, which uses the current
        /// culture and throws FormatException on text it cannot convert.
        /// </summary>
        public T GetAttribute<T>(string attribute, T defaultValue = default(T)) where T : System.IConvertible
        {
            if (xml.HasAttribute(attribute))
            {
                if (typeof (T).IsEnum)
                {
                    var val = xml.Attributes[attribute].Value;

                    int result;
                    if (int.TryParse(val, out result))
                        return (T) System.Enum.ToObject(typeof (T), result);
                    
                    return (T) System.Enum.Parse(typeof (T), val);
                }
                return (T) System.Convert.ChangeType(xml.Attributes[attribute].Value, typeof (T));
            }
            return defaultValue;
        }

        public void SetAttribute(string attribute, string value)
        {
            xml.SetAttribute(attribute, value);
        }

        public void SetAttribute(string attribute, object value)
        {
            // Enums are written as their number, which GetAttribute<T> reads back through
            // int.TryParse.
            if( value.GetType().IsEnum)
                xml.SetAttribute(attribute, ((int)value).ToString());
            else
                xml.SetAttribute(attribute, value.ToString());
        }

        public IGraphSerializer FindChildNode(string name, string attribute, string value)
        {
            // XPath 1.0 has no escape for quotes, so a value containing an apostrophe is wrapped
            // in double quotes instead; for example it's becomes "it's", while abc becomes 'abc'.
            string literal = value != null && value.Contains("'") ? "\"" + value + "\"" : "'" + value + "'";
            // The leading // searches the whole document, not just this element's subtree, and
            // takes the first match in document order.
            XmlElement node =
                xml.SelectSingleNode(string.Format("//{0}[@{1}={2}]", name, attribute, literal)) as
                XmlElement;
            if (node != null)
                return new XmlHelper(node);
            return null;
        }

        public IGraphSerializer GetChildNode(string xpath)
        {
            XmlElement node = xml.SelectSingleNode(xpath) as XmlElement;
            return node == null ? null : new XmlHelper(node);
        }

        public IGraphSerializer GetChildNode(string xpath, int index)
        {
            // The XmlNodeList indexer gives null for an index at or past the number of matches, so
            // that case returns null.
            XmlElement node = xml.SelectNodes(xpath)[index] as XmlElement;
            if (node != null)
                return new XmlHelper(node);
            return null;
        }

        public IEnumerable<IGraphSerializer> GetChildNodes(string xpath)
        {
            foreach (XmlElement node in xml.SelectNodes(xpath))
                yield return new XmlHelper(node);
        }

        public IEnumerable<IGraphSerializer> GetChildNodes()
        {
            // Each child node is cast to XmlElement, so this relies on the element having only
            // element children, with no text or comment nodes.
            foreach (XmlElement node in xml.ChildNodes)
                yield return new XmlHelper(node);
        }

        public IGraphSerializer GetParent()
        {
            // For the document element the parent is the XmlDocument, so this returns null.
            XmlElement node = xml.ParentNode as XmlElement;
            return node == null ? null : new XmlHelper(node);
        }

        public IGraphSerializer CreateChildNode(string nodeName)
        {
            XmlElement el = doc.CreateElement(nodeName);
            xml.AppendChild(el);
            return new XmlHelper(el);
        }

        /// <summary>
        /// Writes the whole owner document, not only this element, indented and without an XML
        /// declaration; a null lineEndings means the platform newline. Because the target is a
        /// StringWriter, the UTF-8 setting does not change the returned text.
        /// </summary>
        public string GetAsString(string lineEndings = null)
        {
            if (lineEndings == null)
                lineEndings = System.Environment.NewLine;
            var sw = new StringWriter();
            var settings = new XmlWriterSettings {NewLineChars = lineEndings, Indent = true,Encoding = Encoding.UTF8,OmitXmlDeclaration = true};
            XmlWriter xw = XmlWriter.Create(sw, settings);
            doc.WriteTo(xw);
            xw.Flush();
            xw.Close();
            return sw.ToString();
        }


        /// <summary>
        /// Shifts a direct child by offset among all child nodes; a target outside 0..Count-1 or a
        /// node that is not a child leaves the tree unchanged. The removal runs before the
        /// reference node is looked up, so indexes refer to the shortened list: with children
        /// A,B,C, moving A by +1 removes A to give B,C, then inserts it after item 0 (B), giving
        /// B,A,C.
        /// </summary>
        public void MoveChildNode(IGraphSerializer serializer, int offset)
        {
            if (serializer is XmlHelper)
            {
                var xmlh = serializer as XmlHelper;
                for (int i = 0; i < xml.ChildNodes.Count; i++)
                {
                    if (xml.ChildNodes.Item(i) == xmlh.xml)
                    {
                        int newLocation = i + offset;
                        if (newLocation >= 0 && newLocation < xml.ChildNodes.Count)
                        {
                            if (newLocation > 0)
                                xml.InsertAfter(xml.RemoveChild(xml.ChildNodes.Item(i)),
                                                xml.ChildNodes.Item(newLocation -1));
                            else
                                xml.InsertBefore(xml.RemoveChild(xml.ChildNodes.Item(i)),
                                                xml.FirstChild);
                        }
                        break;
                    }
                }
            }
        }

        public void RemoveChildNode(IGraphSerializer serializer)
        {
            if (!(serializer is XmlHelper))
                return;
            XmlHelper helper = (XmlHelper) serializer;
            // Only a direct child is removed; a wrapper around any other node is ignored, so
            // RemoveChild never sees a node it does not own.
            if (!xml.ChildNodes.Cast<XmlNode>().Contains(helper.xml))
                return;
            xml.RemoveChild(helper.xml);
        }


        public string OuterXml()
        {
            return xml.OuterXml;
        }

        public string InnerXml()
        {
            return xml.InnerXml;
        }

        #endregion
        
        /// <summary>
        /// Gives the same text as OuterXml, so string output shows this element with all of its
        /// children.
        /// </summary>
        public override string  ToString()
        {
            return xml.OuterXml;
        }

   
    }
}
