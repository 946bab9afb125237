// Replacement of the shared library's DateUtil: dates as the report server writes them.
using System;
using System.Globalization;

namespace IxneLia.SharedCodeCS.Util
{
  public static class DateUtil
  {
    /// <summary>
    /// Parses a date from the server, for example "2004-11-23 10:30:00" or "23-NOV-2004".
    /// </summary>
    public static DateTime ParseOracleDate(string text)
    {
      return DateTime.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>The date alone, as "yyyy-MM-dd".</summary>
    public static string MakeShortOracleDateString(DateTime date)
    {
      return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
  }
}
