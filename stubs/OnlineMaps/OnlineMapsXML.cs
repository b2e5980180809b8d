// Stand-in for the Online Maps plug-in's OnlineMapsXML: a small wrapper over System.Xml; numbers are written and read in the invariant culture.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

public class OnlineMapsXML : IEnumerable<OnlineMapsXML>
{
    readonly XmlDocument m_Document;
    readonly XmlElement m_Element;

    /// <summary>A new document whose root element is nodeName.</summary>
    public OnlineMapsXML(string nodeName)
    {
        m_Document = new XmlDocument();
        m_Element = m_Document.CreateElement(nodeName);
        m_Document.AppendChild(m_Element);
    }
    OnlineMapsXML(XmlDocument document, XmlElement element) { m_Document = document; m_Element = element; }

    public string outerXml => m_Element?.OuterXml;

    public OnlineMapsXML Create(string nodeName)
    {
        XmlElement child = m_Document.CreateElement(nodeName);
        m_Element.AppendChild(child);
        return new OnlineMapsXML(m_Document, child);
    }
    public OnlineMapsXML Create(string nodeName, string value)
    {
        OnlineMapsXML child = Create(nodeName);
        if (value != null) child.m_Element.InnerText = value;
        return child;
    }
    public OnlineMapsXML Create(string nodeName, float value) => Create(nodeName, value.ToString(CultureInfo.InvariantCulture));

    /// <summary>The text of the first child with that name, or null.</summary>
    public string Get(string childName) => m_Element?[childName]?.InnerText;

    public IEnumerator<OnlineMapsXML> GetEnumerator()
    {
        if (m_Element == null) yield break;
        foreach (XmlNode n in m_Element.ChildNodes) if (n is XmlElement e) yield return new OnlineMapsXML(m_Document, e);
    }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => outerXml;
}
