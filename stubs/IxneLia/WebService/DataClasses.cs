// Replacement of the report server's data classes (the web-service proxy types): plain public
// fields with lower-case names, holding only what the program reads and writes.
namespace IxneLia.SharedCodeCS.WebService
{
  /// <summary>A report, as found by lookupReports or read back from a batch manifest.</summary>
  public class Report
  {
    public string id;
    public string transAccount;
    public string globalMditReportId;
    public string reportCreationDate;
    public string lastModifiedDate;
    /// <summary>"Signed", "Unsigned" or "Incomplete".</summary>
    public string status;
    public string transId;
    public string voiceId;
    /// <summary>Search only: reports last modified on or after this date.</summary>
    public string searchBeginLastModifiedDate;
    public Patient patient;
    public ReportWorktype reportWorktype;
    public Physician dictating;
    public Order order;
    public Transcriptionist transcriptionist;
    public Voice voice;
  }

  public class Patient
  {
    public string mrn;
    public string lastName;
    public string firstName;
    public string transAccount;
  }

  /// <summary>A dictating or referring physician, as seen in one transcription account.</summary>
  public class Physician
  {
    public string id;
    public string lastName;
    public string firstName;
    public string transAccount;
    public string faxNumber;
  }

  /// <summary>A report worktype of one account; both global ids carry the same value.</summary>
  public class ReportWorktype
  {
    public string name;
    public string transAccount;
    public string mditGlobalId;
    public string telsarixGlobalId;
  }

  public class Order
  {
    public string dateOfService;
    public string id;
    public string description;
  }

  /// <summary>The medical transcriptionist (MT) who typed the report.</summary>
  public class Transcriptionist
  {
    public string firstName;
    public string lastName;
  }

  public class Voice
  {
    public string voiceId;
  }

  /// <summary>
  /// What lookupReports searches for. Empty lists match everything; a status is searched only when
  /// its flag is "on". The start is searchStartAtReportId when set, else
  /// searchReport.searchBeginLastModifiedDate.
  /// </summary>
  public class ReportSearchCriteria
  {
    public bool searchClinicalReports;
    public bool searchDictatingReports;
    public bool searchReferringReports;
    public bool searchMRReports;
    public bool searchTranscriptionistReports;
    public Report searchReport;
    public string searchStartAtReportId;
    public string[] searchAccounts;
    public ReportWorktype[] searchReportWorktypes;
    public Physician[] searchDictatings;
    public Physician[] searchReferrings;
    public string unsignedSearchStatus;
    public string signedSearchStatus;
    public string incompleteSearchStatus;
  }

  /// <summary>What SearchPhysicians searches for; empty names and id match everything.</summary>
  public class PhysicianSearchCriteria
  {
    public string[] transAccounts;
    /// <summary>TransWrapper.PHYSICIAN_DICTATING, or null for referring physicians.</summary>
    public string physicianType;
    public string firstName;
    public string lastName;
    public string middleName;
    public string id;
  }

  public class ReportWorktypeSearchCriteria
  {
    public string[] transAccounts;
  }

  /// <summary>The result of lookupReports: contents is an object[] of Report.</summary>
  public class ResultsetHolder
  {
    public int totalRecords;
    public object contents;
  }
}
