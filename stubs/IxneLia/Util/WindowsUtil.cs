// Replacement of the shared library's WindowsUtil; the printers are a stand-in named by the
// Printers setting.
using System.Collections;

namespace IxneLia.SharedCodeCS.Util
{
  public static class WindowsUtil
  {
    /// <summary>The names of the installed printers (the Printers setting).</summary>
    public static ArrayList getPrinterNames()
    {
      return new ArrayList(StubSettings.GetList("Printers"));
    }
  }
}
