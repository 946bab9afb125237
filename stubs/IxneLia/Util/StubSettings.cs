using System;
using System.Configuration;
using System.IO;

namespace IxneLia.SharedCodeCS.Util
{
  /// <summary>
  /// The settings of the replacements and stand-ins in stubs/: read from the appSettings of the
  /// running program's .config file (Automate.exe.config, or the test assembly's .dll.config).
  /// </summary>
  internal static class StubSettings
  {
    public static string Get(string key, string defaultValue)
    {
      string value = ConfigurationManager.AppSettings[key];
      return string.IsNullOrEmpty(value) ? defaultValue : value;
    }

    /// <summary>A path setting; a relative path is taken from the program's folder.</summary>
    public static string GetPath(string key, string defaultValue)
    {
      return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Get(key, defaultValue));
    }

    /// <summary>A comma-separated list setting.</summary>
    public static string[] GetList(string key)
    {
      return Get(key, "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    }
  }
}
