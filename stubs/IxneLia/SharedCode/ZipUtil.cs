// Replacement of the shared library's ZipUtil, on SharpZipLib.
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace IxneLia.SharedCode
{
  /// <summary>
  /// Reads and replaces single entries of a zip file. A missing file gives FileNotFoundException;
  /// a file that is not a zip, or a zip without entries, gives SharpZipLib's ZipException.
  /// </summary>
  public static class ZipUtil
  {
    /// <summary>
    /// Returns the bytes of the entry, or null when the zip has no such entry.
    /// </summary>
    public static byte[] getZipEntry(string zipFilename, string entryName)
    {
      using (ZipFile zip = openZip(zipFilename))
      {
        ZipEntry entry = zip.GetEntry(entryName);
        if (entry == null)
        {
          return null;
        }
        using (Stream input = zip.GetInputStream(entry))
        using (MemoryStream bytes = new MemoryStream())
        {
          input.CopyTo(bytes);
          return bytes.ToArray();
        }
      }
    }

    /// <summary>
    /// Writes the bytes as the entry inside the zip file, replacing an entry of that name.
    /// </summary>
    public static void replaceZipEntry(string zipFilename, string entryName, byte[] bytes)
    {
      using (ZipFile zip = openZip(zipFilename))
      {
        zip.BeginUpdate();
        zip.Add(new BytesSource(bytes), entryName);
        zip.CommitUpdate();
      }
    }

    private static ZipFile openZip(string zipFilename)
    {
      if (!File.Exists(zipFilename))
      {
        throw new FileNotFoundException("Zip file not found: " + zipFilename, zipFilename);
      }
      ZipFile zip = new ZipFile(zipFilename);
      if (zip.Count == 0)
      {
        zip.Close();
        throw new ZipException("Zip file is empty: " + zipFilename);
      }
      return zip;
    }

    private class BytesSource : IStaticDataSource
    {
      private byte[] bytes;

      public BytesSource(byte[] bytes)
      {
        this.bytes = bytes;
      }

      public Stream GetSource()
      {
        return new MemoryStream(bytes);
      }
    }
  }
}
