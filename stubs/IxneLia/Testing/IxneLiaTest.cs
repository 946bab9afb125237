// Replacement of the shared library's test base class IxneLiaTest (test-only).
using System.IO;
using NUnit.Framework;

namespace IxneLia.SharedCodeCS.Util
{
  /// <summary>
  /// The base of test fixtures: where the test data is and a folder for temporary files.
  /// </summary>
  public class IxneLiaTest
  {
    /// <summary>The TestData folder beside the test assembly.</summary>
    public string TestDataDirectory
    {
      get { return Path.Combine(TestContext.CurrentContext.TestDirectory, "TestData"); }
    }

    /// <summary>The Temp folder beside the test assembly, created if missing.</summary>
    public string TemporaryDirectory
    {
      get
      {
        string directory = Path.Combine(TestContext.CurrentContext.TestDirectory, "Temp");
        Directory.CreateDirectory(directory);
        return directory;
      }
    }
  }
}
