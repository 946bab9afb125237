// Replacement of the shared library's DirectoryCleaner.
using System;
using System.IO;
using System.Threading;
using IxneLia.SharedCode;

namespace IxneLia.SharedCodeCS.Util
{
  /// <summary>
  /// While started, deletes the files in Directory that were last written more than MaxAgeDays
  /// ago: at start and then every hour, on a background timer.
  /// </summary>
  public class DirectoryCleaner
  {
    private int maxAgeDays = 30;
    private string directory;
    private Timer timer;

    public int MaxAgeDays
    {
      set { maxAgeDays = value; }
    }

    public string Directory
    {
      set { directory = value; }
    }

    public bool DirectoryCleanerRunning
    {
      get { return timer != null; }
    }

    public void start()
    {
      if (timer == null)
      {
        timer = new Timer(new TimerCallback(clean), null, 0, 60 * 60 * 1000);
      }
    }

    public void stop()
    {
      if (timer != null)
      {
        timer.Dispose();
        timer = null;
      }
    }

    private void clean(object unused)
    {
      try
      {
        DateTime oldest = DateTime.Now.AddDays(-maxAgeDays);
        foreach (string file in System.IO.Directory.GetFiles(directory))
        {
          if (File.GetLastWriteTime(file) < oldest)
          {
            File.Delete(file);
            Log.logEvent("Deleted old file " + file);
          }
        }
      }
      catch (Exception e)
      {
        Log.logEvent("Cleaning " + directory + " failed: " + e.Message);
      }
    }
  }
}
