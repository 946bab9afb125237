// Replacement of the report server's data: a local report store. The store is a folder holding
// catalogue.xml (users, transcription accounts, physicians, worktypes and reports) and
// Documents/<account>-<reportid>.doc, one document per report.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using IxneLia.SharedCodeCS.Util;

namespace IxneLia.SharedCodeCS.WebService
{
  /// <summary>
  /// Reads the report store and answers the searches of TransWrapper. The catalogue is read on every
  /// call, so changes to the store show at once. A user sees only the accounts listed for it.
  /// </summary>
  internal class ReportStore
  {
    private string folder;

    public ReportStore(string folder)
    {
      this.folder = Path.GetFullPath(folder);
    }

    public string Folder
    {
      get { return folder; }
    }

    /// <summary>
    /// The name of the user with these credentials, or null. An empty user name stands for Windows
    /// integrated security: the user marked integrated="true" in the catalogue.
    /// </summary>
    public string Authenticate(string user, string password)
    {
      foreach (XmlElement u in Load().SelectNodes("/store/user"))
      {
        if (string.IsNullOrEmpty(user) ? u.GetAttribute("integrated") == "true"
            : u.GetAttribute("name") == user && u.GetAttribute("password") == (password ?? ""))
        {
          return u.GetAttribute("name");
        }
      }
      return null;
    }

    public string[] GetAccounts(string user)
    {
      return Accounts(Load(), user, null);
    }

    /// <summary>Dictating physicians, or referring ones when physicianType is not PHYSICIAN_DICTATING;
    /// one Physician per matching account. Names match by case-insensitive prefix.</summary>
    public ArrayList SearchPhysicians(string user, PhysicianSearchCriteria c)
    {
      XmlDocument doc = Load();
      string[] accounts = Accounts(doc, user, c.transAccounts);
      string type = c.physicianType == TransWrapper.PHYSICIAN_DICTATING ? "dictating" : "referring";
      ArrayList found = new ArrayList();
      foreach (XmlElement p in doc.SelectNodes("/store/physician[@type='" + type + "']"))
      {
        if ((string.IsNullOrEmpty(c.id) || c.id == p.GetAttribute("id")) && StartsWith(p, "lastName", c.lastName)
            && StartsWith(p, "firstName", c.firstName) && StartsWith(p, "middleName", c.middleName))
        {
          foreach (string account in List(p.GetAttribute("accounts")))
          {
            if (Array.IndexOf(accounts, account) >= 0)
              found.Add(ToPhysician(p, account));
          }
        }
      }
      return found;
    }

    /// <summary>The worktypes of the accounts, one ReportWorktype per account.</summary>
    public ArrayList SearchReportWorktypes(string user, ReportWorktypeSearchCriteria c)
    {
      XmlDocument doc = Load();
      string[] accounts = Accounts(doc, user, c.transAccounts);
      ArrayList found = new ArrayList();
      foreach (XmlElement w in doc.SelectNodes("/store/worktype"))
      {
        foreach (string account in List(w.GetAttribute("accounts")))
        {
          if (Array.IndexOf(accounts, account) >= 0)
            found.Add(ToWorktype(w, account));
        }
      }
      return found;
    }

    /// <summary>
    /// The reports matching the criteria, by ascending global report id: those above
    /// searchStartAtReportId when it is set, else those last modified on or after
    /// searchReport.searchBeginLastModifiedDate. Only the statuses flagged "on" are searched.
    /// </summary>
    public ResultsetHolder LookupReports(string user, ReportSearchCriteria c)
    {
      XmlDocument doc = Load();
      string[] accounts = Accounts(doc, user, c.searchAccounts);
      ArrayList statuses = new ArrayList();
      if (c.unsignedSearchStatus == "on")
        statuses.Add("Unsigned");
      if (c.signedSearchStatus == "on")
        statuses.Add("Signed");
      if (c.incompleteSearchStatus == "on")
        statuses.Add("Incomplete");
      string[] worktypes = Array.ConvertAll(c.searchReportWorktypes ?? new ReportWorktype[0], w => w.mditGlobalId);
      string[] dictatings = Array.ConvertAll(c.searchDictatings ?? new Physician[0], p => p.id);
      string[] referrings = Array.ConvertAll(c.searchReferrings ?? new Physician[0], p => p.id);
      long startAt = string.IsNullOrEmpty(c.searchStartAtReportId) ? -1 : Convert.ToInt64(c.searchStartAtReportId);
      DateTime since = DateTime.MinValue;
      if (startAt < 0 && c.searchReport != null && !string.IsNullOrEmpty(c.searchReport.searchBeginLastModifiedDate))
        since = DateUtil.ParseOracleDate(c.searchReport.searchBeginLastModifiedDate);

      SortedList found = new SortedList();
      foreach (XmlElement r in doc.SelectNodes("/store/report"))
      {
        long globalId = Convert.ToInt64(r.GetAttribute("globalId"));
        if (Array.IndexOf(accounts, r.GetAttribute("account")) >= 0 && statuses.Contains(r.GetAttribute("status"))
            && Wanted(worktypes, r.GetAttribute("worktype")) && Wanted(dictatings, r.GetAttribute("dictating"))
            && Wanted(referrings, r.GetAttribute("referring"))
            && (startAt >= 0 ? globalId > startAt : DateUtil.ParseOracleDate(r.GetAttribute("modified")) >= since))
        {
          found.Add(globalId, ToReport(r));
        }
      }
      ResultsetHolder result = new ResultsetHolder();
      result.totalRecords = found.Count;
      object[] contents = new object[found.Count];
      found.Values.CopyTo(contents, 0);
      result.contents = contents;
      return result;
    }

    /// <summary>
    /// An RCF batch of the reports, in the order given: a zip of manifest.xml (UTF-8, a report
    /// element per report) and the document of each report as &lt;account&gt;-&lt;reportid&gt;.doc.
    /// </summary>
    public byte[] GetReportBatch(string user, Report[] reports)
    {
      XmlDocument doc = Load();
      string[] accounts = Accounts(doc, user, null);
      StringBuilder manifest = new StringBuilder();
      ArrayList documents = new ArrayList();
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.OmitXmlDeclaration = true;
      settings.Indent = true;
      using (XmlWriter xml = XmlWriter.Create(manifest, settings))
      {
        xml.WriteStartElement("manifest");
        foreach (Report requested in reports)
        {
          XmlElement r = Find(doc, "report", "globalId", requested.globalMditReportId);
          if (r == null || Array.IndexOf(accounts, r.GetAttribute("account")) < 0)
            throw new Exception("Report " + requested.globalMditReportId + " is not in the report store");
          Report report = ToReport(r);
          WriteReport(xml, report);
          documents.Add(report.transAccount + "-" + report.id + ".doc");
        }
        xml.WriteEndElement();
      }

      MemoryStream bytes = new MemoryStream();
      using (ZipOutputStream zip = new ZipOutputStream(bytes))
      {
        AddEntry(zip, "manifest.xml", new UTF8Encoding().GetBytes(manifest.ToString()));
        foreach (string name in documents)
          AddEntry(zip, name, File.ReadAllBytes(Path.Combine(Path.Combine(folder, "Documents"), name)));
      }
      return bytes.ToArray();
    }

    private XmlDocument Load()
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(Path.Combine(folder, "catalogue.xml"));
      return doc;
    }

    /// <summary>The user's accounts, only those requested when a list is given.</summary>
    private static string[] Accounts(XmlDocument doc, string user, string[] requested)
    {
      XmlElement u = Find(doc, "user", "name", user);
      if (u == null)
        throw new Exception("Not authenticated to the report store");
      return Array.FindAll(List(u.GetAttribute("accounts")), a => Wanted(requested, a));
    }

    private static XmlElement Find(XmlDocument doc, string element, string attribute, string value)
    {
      foreach (XmlElement e in doc.SelectNodes("/store/" + element))
      {
        if (e.GetAttribute(attribute) == value)
          return e;
      }
      return null;
    }

    /// <summary>An empty or missing list wants every value.</summary>
    private static bool Wanted(string[] wanted, string value)
    {
      return wanted == null || wanted.Length == 0 || Array.IndexOf(wanted, value) >= 0;
    }

    private static bool StartsWith(XmlElement e, string attribute, string prefix)
    {
      return string.IsNullOrEmpty(prefix) || e.GetAttribute(attribute).StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
    }

    private static string[] List(string commaList)
    {
      return commaList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    }

    private static Physician ToPhysician(XmlElement p, string account)
    {
      Physician physician = new Physician();
      physician.id = p.GetAttribute("id");
      physician.lastName = p.GetAttribute("lastName");
      physician.firstName = p.GetAttribute("firstName");
      physician.faxNumber = p.GetAttribute("fax");
      physician.transAccount = account;
      return physician;
    }

    private static ReportWorktype ToWorktype(XmlElement w, string account)
    {
      ReportWorktype worktype = new ReportWorktype();
      worktype.name = w.GetAttribute("name");
      worktype.transAccount = account;
      worktype.mditGlobalId = w.GetAttribute("id");
      worktype.telsarixGlobalId = worktype.mditGlobalId;
      return worktype;
    }

    private static Report ToReport(XmlElement r)
    {
      string account = r.GetAttribute("account");
      XmlElement patient = r["patient"];
      XmlElement order = r["order"];
      XmlElement mt = r["mt"];
      Report report = new Report();
      report.id = r.GetAttribute("id");
      report.transAccount = account;
      report.globalMditReportId = r.GetAttribute("globalId");
      report.reportCreationDate = r.GetAttribute("created");
      report.lastModifiedDate = r.GetAttribute("modified");
      report.status = r.GetAttribute("status");
      report.transId = r.GetAttribute("transId");
      report.voiceId = r.GetAttribute("voice");
      report.patient = new Patient();
      report.patient.mrn = patient.GetAttribute("mrn");
      report.patient.lastName = patient.GetAttribute("lastName");
      report.patient.firstName = patient.GetAttribute("firstName");
      report.patient.transAccount = account;
      report.order = new Order();
      report.order.id = order.GetAttribute("id");
      report.order.dateOfService = order.GetAttribute("dateOfService");
      report.order.description = order.GetAttribute("description");
      report.transcriptionist = new Transcriptionist();
      report.transcriptionist.firstName = mt.GetAttribute("firstName");
      report.transcriptionist.lastName = mt.GetAttribute("lastName");
      report.voice = new Voice();
      report.voice.voiceId = report.voiceId;
      report.dictating = ToPhysician(Find(r.OwnerDocument, "physician", "id", r.GetAttribute("dictating")), account);
      report.reportWorktype = ToWorktype(Find(r.OwnerDocument, "worktype", "id", r.GetAttribute("worktype")), account);
      return report;
    }

    /// <summary>A manifest report element, with the children Batch.openBatch reads.</summary>
    private static void WriteReport(XmlWriter xml, Report r)
    {
      xml.WriteStartElement("report");
      WriteElements(xml, "transaccount", r.transAccount, "reportid", r.id, "mditGlobalId", r.globalMditReportId,
          "creationDate", r.reportCreationDate, "lastModified", r.lastModifiedDate, "reportStatus", r.status);
      WriteGroup(xml, "patient", "mrn", r.patient.mrn, "lastName", r.patient.lastName, "firstName", r.patient.firstName);
      WriteGroup(xml, "order", "dateOfService", r.order.dateOfService, "id", r.order.id, "description", r.order.description);
      WriteGroup(xml, "mt", "firstName", r.transcriptionist.firstName, "lastName", r.transcriptionist.lastName);
      WriteGroup(xml, "voice", "id", r.voice.voiceId);
      WriteGroup(xml, "dictating", "lastName", r.dictating.lastName, "firstName", r.dictating.firstName, "id", r.dictating.id);
      WriteGroup(xml, "worktype", "name", r.reportWorktype.name);
      xml.WriteEndElement();
    }

    private static void WriteGroup(XmlWriter xml, string name, params string[] namesAndValues)
    {
      xml.WriteStartElement(name);
      WriteElements(xml, namesAndValues);
      xml.WriteEndElement();
    }

    /// <summary>Name/value pairs as elements; empty ones as &lt;x&gt;&lt;/x&gt;, never &lt;x /&gt;.</summary>
    private static void WriteElements(XmlWriter xml, params string[] namesAndValues)
    {
      for (int i = 0; i < namesAndValues.Length; i += 2)
      {
        xml.WriteStartElement(namesAndValues[i]);
        xml.WriteString(namesAndValues[i + 1] ?? "");
        xml.WriteFullEndElement();
      }
    }

    private static void AddEntry(ZipOutputStream zip, string name, byte[] bytes)
    {
      ZipEntry entry = new ZipEntry(name);
      entry.DateTime = DateTime.Now;
      entry.Size = bytes.Length;
      zip.PutNextEntry(entry);
      zip.Write(bytes, 0, bytes.Length);
      zip.CloseEntry();
    }
  }
}
