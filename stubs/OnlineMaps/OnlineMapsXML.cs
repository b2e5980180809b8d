// Stand-in for the Online Maps plug-in's OnlineMapsXML: a small wrapper over System.Xml; numbers are written and read in the invariant culture.
using System;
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

    /// <summary>Parses a string; an empty wrapper (isNull) when it is not XML.</summary>
    public static OnlineMapsXML Load(string xmlString)
    {
        var doc = new XmlDocument();
        try { doc.LoadXml(xmlString); }
        catch (XmlException) { return new OnlineMapsXML(doc, null); }
        return new OnlineMapsXML(doc, doc.DocumentElement);
    }

    public bool isNull => m_Element == null;
    public string name => m_Element?.Name;
    public string value => m_Element?.InnerText;
    public string outerXml => m_Element?.OuterXml;
    public XmlElement element => m_Element;
    public int count => m_Element == null ? 0 : m_Element.ChildNodes.Count;

    /// <summary>The first child element with that name (an empty wrapper when missing).</summary>
    public OnlineMapsXML this[string childName] => new OnlineMapsXML(m_Document, m_Element?[childName]);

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
    public OnlineMapsXML Create(string nodeName, double value) => Create(nodeName, value.ToString(CultureInfo.InvariantCulture));
    public OnlineMapsXML Create(string nodeName, int value) => Create(nodeName, value.ToString(CultureInfo.InvariantCulture));
    public OnlineMapsXML Create(string nodeName, long value) => Create(nodeName, value.ToString(CultureInfo.InvariantCulture));
    public OnlineMapsXML Create(string nodeName, bool value) => Create(nodeName, value ? "true" : "false");

    /// <summary>The text of the first child with that name, or null.</summary>
    public string Get(string childName) => m_Element?[childName]?.InnerText;
    /// <summary>The child's text converted to T (invariant culture); default(T) when missing or not convertible.</summary>
    public T Get<T>(string childName, T defaultValue = default)
    {
        string s = Get(childName);
        if (s == null) return defaultValue;
        try { return (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture); }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return defaultValue; }
    }
    public T Value<T>() => m_Element == null ? default : (T)Convert.ChangeType(m_Element.InnerText, typeof(T), CultureInfo.InvariantCulture);

    /// <summary>The first element matching an XPath from this node (an empty wrapper when none).</summary>
    public OnlineMapsXML Find(string xpath) => new OnlineMapsXML(m_Document, m_Element?.SelectSingleNode(xpath) as XmlElement);

    public IEnumerator<OnlineMapsXML> GetEnumerator()
    {
        if (m_Element == null) yield break;
        foreach (XmlNode n in m_Element.ChildNodes) if (n is XmlElement e) yield return new OnlineMapsXML(m_Document, e);
    }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => outerXml;
}
