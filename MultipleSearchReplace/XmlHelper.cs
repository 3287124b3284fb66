using System;
using System.Xml;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Builds and reads the XML of project files held in doc.
    /// </summary>
    class XmlHelper
    {
        public XmlDocument doc = null;

        public void AddAttributeToElement(XmlElement element, string name, string value)
        {
            element.SetAttribute(name, value);
        }

        /// <summary>
        /// Appends a new child element holding text (escaped as needed) and returns it.
        /// </summary>
        public XmlElement AddChildToElement(XmlElement parent, string name, string text)
        {
            XmlElement child = doc.CreateElement(name);
            child.InnerText = text;
            parent.AppendChild(child);
            return child;
        }

        /// <summary>
        /// The attribute of the first node the XPath selects. Throws when there is no such node
        /// or attribute; the loader relies on that to tell old projects and missing values.
        /// </summary>
        public string GetAttribute(string xpath, string name)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node == null || node.Attributes == null || node.Attributes[name] == null)
            {
                throw new Exception("XML attribute not found: " + xpath + "/@" + name);
            }
            return node.Attributes[name].Value;
        }
    }
}
