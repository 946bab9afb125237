// Replacement of the shared library's IniFile.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace IxneLia.SharedCode
{
  /// <summary>
  /// A "[section] key=value" file. It is read when created (a missing file reads as empty), and
  /// every set writes the whole file back at once. Section and key names ignore case.
  /// </summary>
  public class IniFile
  {
    private string fileName;
    private OrderedDictionary sections = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

    public IniFile(string fileName)
    {
      this.fileName = fileName;
      if (!File.Exists(fileName))
      {
        return;
      }
      OrderedDictionary section = null;
      foreach (string rawLine in File.ReadAllLines(fileName))
      {
        string line = rawLine.Trim();
        int equals = line.IndexOf('=');
        if (line.StartsWith("[") && line.EndsWith("]"))
        {
          section = getSection(line.Substring(1, line.Length - 2).Trim(), true);
        }
        else if (section != null && equals > 0 && !line.StartsWith(";"))
        {
          section[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
        }
      }
    }

    /// <summary>
    /// Returns the value, or null when the key is missing.
    /// </summary>
    public string getIniParameter(string section, string key)
    {
      return getIniParameter(section, key, null);
    }

    public string getIniParameter(string section, string key, string defaultValue)
    {
      lock (this)
      {
        OrderedDictionary values = getSection(section, false);
        if (values == null || !values.Contains(key))
        {
          return defaultValue;
        }
        return (string)values[key];
      }
    }

    public void setIniParameter(string section, string key, string value)
    {
      lock (this)
      {
        getSection(section, true)[key] = value;
        save();
      }
    }

    /// <summary>
    /// Returns key to value (string) for the section; empty when the section is missing.
    /// </summary>
    public Hashtable GetINISection(string section)
    {
      lock (this)
      {
        Hashtable result = new Hashtable();
        OrderedDictionary values = getSection(section, false);
        if (values != null)
        {
          foreach (DictionaryEntry entry in values)
          {
            result[entry.Key] = entry.Value;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Sets every key of the table in the section, each value as its ToString().
    /// </summary>
    public void SetINISection(string section, Hashtable values)
    {
      lock (this)
      {
        OrderedDictionary target = getSection(section, true);
        foreach (DictionaryEntry entry in values)
        {
          target[entry.Key.ToString()] = entry.Value == null ? "" : entry.Value.ToString();
        }
        save();
      }
    }

    private OrderedDictionary getSection(string name, bool create)
    {
      OrderedDictionary section = (OrderedDictionary)sections[name];
      if (section == null && create)
      {
        section = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
        sections[name] = section;
      }
      return section;
    }

    private void save()
    {
      StringBuilder text = new StringBuilder();
      foreach (DictionaryEntry section in sections)
      {
        text.Append("[" + section.Key + "]" + Environment.NewLine);
        foreach (DictionaryEntry entry in (OrderedDictionary)section.Value)
        {
          text.Append(entry.Key + "=" + entry.Value + Environment.NewLine);
        }
        text.Append(Environment.NewLine);
      }
      File.WriteAllText(fileName, text.ToString());
    }
  }
}
