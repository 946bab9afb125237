// Stand-in for the update server's helpers: the latest version is read from the UpdateFeed file
// and the updater is the program named by the UpdateProgram setting.
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using IxneLia.SharedCodeCS.Util;

namespace IxneLia.SharedCodeCS.UpdateAgentLib
{
  public static class UpdateAgentUtil
  {
    /// <summary>The latest version named in the UpdateFeed file, or null when there is none.</summary>
    internal static Version LatestVersion()
    {
      string feed = StubSettings.GetPath("UpdateFeed", "Updates/latest.txt");
      Version latest;
      if (File.Exists(feed) && Version.TryParse(File.ReadAllText(feed).Trim(), out latest))
        return latest;
      return null;
    }

    internal static bool IsUpdateAvailable(string currentVersion)
    {
      Version latest = LatestVersion();
      return latest != null && latest > new Version(currentVersion);
    }

    /// <summary>
    /// Tells the user that an update is available. Returns true when the user chooses to update
    /// now; pauseUpdates is set when the user chooses to pause updates.
    /// </summary>
    public static bool ShowUpdateNotice(string appName, bool updateAvailable, bool installAutomatically, IWin32Window owner, out bool pauseUpdates)
    {
      string message = "Version " + LatestVersion() + " of " + appName + " is available.\n\n"
        + "Yes: close " + appName + " and install the update now.\n"
        + "No: remind me later.\n"
        + "Cancel: pause updates.";
      DialogResult result = MessageBox.Show(owner, message, appName + " Update", MessageBoxButtons.YesNoCancel,
        MessageBoxIcon.Information, installAutomatically ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
      pauseUpdates = result == DialogResult.Cancel;
      return result == DialogResult.Yes;
    }

    /// <summary>Starts the updater program; false when it is not installed.</summary>
    public static bool LaunchUpdateAgent()
    {
      string program = StubSettings.GetPath("UpdateProgram", "");
      if (!File.Exists(program))
        return false;
      Process.Start(program);
      return true;
    }
  }
}
