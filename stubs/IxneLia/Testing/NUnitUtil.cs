// Replacement of the shared library's test helper NUnitUtil (test-only).
using System;
using System.Collections;
using NUnit.Framework;

namespace IxneLia.SharedCodeCS.Util
{
  public static class NUnitUtil
  {
    /// <summary>
    /// Asserts that for every key of expected, actual holds the same value compared as text.
    /// Keys that only actual has are not checked.
    /// </summary>
    public static void AssertEqualsAsString(Hashtable expected, Hashtable actual)
    {
      foreach (DictionaryEntry entry in expected)
      {
        Assert.AreEqual(Convert.ToString(entry.Value), Convert.ToString(actual[entry.Key]), "Value of " + entry.Key);
      }
    }
  }
}
