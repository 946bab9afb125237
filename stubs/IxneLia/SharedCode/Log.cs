// Replacement of the shared library's Log and LogEntry: the application log file.
using System;
using System.IO;
using System.Threading;

namespace IxneLia.SharedCode
{
  /// <summary>
  /// The application-wide log: one line per event in logs/application.log beside the program,
  /// written from any thread. When the file grows past MaxSize KB it is moved to
  /// application.log.old and a new file is begun.
  /// </summary>
  public static class Log
  {
    private static readonly object sync = new object();
    private static int maxSize = -1;

    static Log()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
    }

    public static string FilePath
    {
      get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "application.log"); }
    }

    /// <summary>
    /// The size in KB at which the log is rolled over; kept in the settings (Config).
    /// </summary>
    public static int MaxSize
    {
      get
      {
        if (maxSize < 0)
        {
          maxSize = Config.getIntegerSetting("Log", "MaxSize", 1024);
        }
        return maxSize;
      }
      set
      {
        maxSize = value;
        Config.SetSetting("Log", "MaxSize", value.ToString());
      }
    }

    public static void logEvent(string message)
    {
      string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + Thread.CurrentThread.ManagedThreadId + "] " + message;
      lock (sync)
      {
        FileInfo file = new FileInfo(FilePath);
        if (file.Exists && file.Length > MaxSize * 1024L)
        {
          File.Delete(FilePath + ".old");
          File.Move(FilePath, FilePath + ".old");
        }
        File.AppendAllText(FilePath, line + Environment.NewLine);
      }
    }

    /// <summary>
    /// Deletes the log file; the next event starts a new one.
    /// </summary>
    public static void clean()
    {
      lock (sync)
      {
        File.Delete(FilePath);
      }
    }

    public static LogEntry createLogEntry(string message)
    {
      return new LogEntry(message);
    }
  }

  /// <summary>
  /// One log line built in parts: the text given to Append and Flush is added to the message,
  /// and Flush writes it with the time taken since the entry was created.
  /// </summary>
  public class LogEntry
  {
    private string text;
    private DateTime started = DateTime.Now;

    public LogEntry(string message)
    {
      text = message;
    }

    public void Append(string more)
    {
      text += more;
    }

    public void Flush(string more)
    {
      Log.logEvent(text + more + " (" + (long)(DateTime.Now - started).TotalMilliseconds + " ms)");
    }
  }
}
