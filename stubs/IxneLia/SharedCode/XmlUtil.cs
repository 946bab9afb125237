// Replacement of the shared library's XmlUtil.
using System.Collections;
using System.Xml;

namespace IxneLia.SharedCode
{
  public static class XmlUtil
  {
    /// <summary>getXmlElement returns the element's inner XML.</summary>
    public const int GET_AS_XML = 0;
    /// <summary>getXmlElement returns the element's text.</summary>
    public const int GET_AS_TEXT = 1;

    /// <summary>
    /// The text of the first node in childNodes with that name, or "" when there is none.
    /// </summary>
    public static string getChildNodeElementValue(XmlNodeList childNodes, string elementName)
    {
      foreach (XmlNode node in childNodes)
      {
        if (node.Name == elementName)
        {
          return node.InnerText;
        }
      }
      return "";
    }

    /// <summary>
    /// The inner XML (GET_AS_XML) or text (GET_AS_TEXT) of the index-th element with that name
    /// anywhere in xml, or "" when there is none.
    /// </summary>
    public static string getXmlElement(string xml, string elementName, int index, int mode)
    {
      XmlDocument document = load(xml);
      XmlNodeList elements = document.GetElementsByTagName(elementName);
      if (elements.Count <= index)
      {
        return "";
      }
      return mode == GET_AS_XML ? elements[index].InnerXml : elements[index].InnerText;
    }

    /// <summary>
    /// For every report element whose reportid is a key of the table, sets the text of its
    /// child elementName (created if missing) to the value, and returns the changed XML.
    /// </summary>
    public static string setReportElement(string manifestXml, string elementName, Hashtable reportIdToValue)
    {
      XmlDocument document = load(manifestXml);
      foreach (XmlElement report in document.GetElementsByTagName("report"))
      {
        XmlElement id = report["reportid"];
        if (id == null || !reportIdToValue.ContainsKey(id.InnerText))
        {
          continue;
        }
        XmlElement element = report[elementName];
        if (element == null)
        {
          element = document.CreateElement(elementName);
          report.AppendChild(element);
        }
        element.InnerText = reportIdToValue[id.InnerText].ToString();
      }
      return document.OuterXml;
    }

    private static XmlDocument load(string xml)
    {
      XmlDocument document = new XmlDocument();
      document.XmlResolver = null;
      document.PreserveWhitespace = true;
      document.LoadXml(xml);
      return document;
    }
  }
}
