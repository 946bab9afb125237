// Replacement of the shared library's FileUtil.
using System;
using System.IO;

namespace IxneLia.SharedCode
{
  public static class FileUtil
  {
    /// <summary>
    /// Creates a new, uniquely named folder under rootDirectory (created too if missing) and
    /// returns its path.
    /// </summary>
    public static string GenerateTempDirectory(string rootDirectory)
    {
      string directory = Path.Combine(rootDirectory, "tmp" + Guid.NewGuid().ToString("N").Substring(0, 12));
      Directory.CreateDirectory(directory);
      return directory;
    }

    /// <summary>
    /// Returns a new file name in directory: prefix, the current time, a unique part and the
    /// extension (given without the dot).
    /// </summary>
    public static string GenerateTempFilename(string directory, string prefix, string extension)
    {
      string unique = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
      return Path.Combine(directory, prefix + unique + "." + extension);
    }

    public static void WriteFile(ref string fileName, ref byte[] bytes)
    {
      File.WriteAllBytes(fileName, bytes);
    }

    /// <summary>
    /// Deletes the files of directory; the folder itself and its subfolders stay.
    /// </summary>
    public static void EmtpyDirectory(string directory)
    {
      foreach (string file in Directory.GetFiles(directory))
      {
        File.SetAttributes(file, FileAttributes.Normal);
        File.Delete(file);
      }
    }

    /// <summary>
    /// True when the file cannot be opened for exclusive use because another handle holds it.
    /// </summary>
    public static bool IsLocked(string fileName)
    {
      try
      {
        using (new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
          return false;
        }
      }
      catch (IOException)
      {
        return true;
      }
    }
  }
}
