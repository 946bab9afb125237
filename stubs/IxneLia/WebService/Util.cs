// Replacement of the shared library's name-formatting helpers for the report server's data.
namespace IxneLia.SharedCodeCS.WebService
{
  /// <summary>Display names for the report server's data, "Last, First" style.</summary>
  public static class Util
  {
    public static string getPhysicianFullName(Physician p)
    {
      return FullName(p.lastName, p.firstName);
    }

    public static string getPatientFullName(Patient p)
    {
      return FullName(p.lastName, p.firstName);
    }

    public static string getMTFullName(Transcriptionist t)
    {
      return FullName(t.lastName, t.firstName);
    }

    /// <summary>The worktype's name (its short id), or its global id when it has no name.</summary>
    public static string getWorktypeIDorDesc(ReportWorktype w)
    {
      return string.IsNullOrEmpty(w.name) ? w.mditGlobalId : w.name;
    }

    /// <summary>"Last, First"; just the one part when the other is empty.</summary>
    private static string FullName(string last, string first)
    {
      if (string.IsNullOrEmpty(first))
        return last ?? "";
      if (string.IsNullOrEmpty(last))
        return first;
      return last + ", " + first;
    }
  }
}
