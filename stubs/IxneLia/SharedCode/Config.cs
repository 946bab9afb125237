// Replacement of the shared library's Config: the application's settings.
using System;
using System.IO;
using IxneLia.SharedCodeCS.Util;

namespace IxneLia.SharedCode
{
  /// <summary>
  /// The application's settings, kept as text in an ini file named after the application
  /// (for example Automate2.ini) in the shared data folder. Every set is written at once.
  /// </summary>
  public static class Config
  {
    public enum YesNoOption { YES, NO, UNDEFINED }

    private static IniFile iniFile;

    private static IniFile Settings
    {
      get
      {
        lock (typeof(Config))
        {
          if (iniFile == null)
          {
            IxneLiaApplication app = IxneLiaApplication.IxneLiaApplicationInstance;
            string name = (app == null ? "IxneLia" : app.getAppName()) + ".ini";
            iniFile = new IniFile(Path.Combine(IxneLiaApplication.SharedDataDirectory, name));
          }
          return iniFile;
        }
      }
    }

    public static string getSetting(string section, string key, string defaultValue)
    {
      return Settings.getIniParameter(section, key, defaultValue);
    }

    public static int getIntegerSetting(string section, string key, int defaultValue)
    {
      int value;
      return int.TryParse(getSetting(section, key, ""), out value) ? value : defaultValue;
    }

    /// <summary>
    /// Returns the stored member name parsed as enumType, or the default when it is missing or
    /// not a member.
    /// </summary>
    public static object getEnumSetting(string section, string key, Type enumType, Enum defaultValue)
    {
      try
      {
        return Enum.Parse(enumType, getSetting(section, key, defaultValue.ToString()));
      }
      catch (ArgumentException)
      {
        return defaultValue;
      }
    }

    public static void SetSetting(string section, string key, string value)
    {
      Directory.CreateDirectory(IxneLiaApplication.SharedDataDirectory);
      Settings.setIniParameter(section, key, value);
    }

    public static bool YesNoOptionToBoolean(YesNoOption option)
    {
      return option == YesNoOption.YES;
    }

    public static YesNoOption BooleanToYesNoOption(bool value)
    {
      return value ? YesNoOption.YES : YesNoOption.NO;
    }
  }
}
