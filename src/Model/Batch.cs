using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using IxneLia.SharedCode;

namespace Automate.Model
{
	/// <summary>
	/// Batch models a work batch of reports to be edited.
	/// </summary>
	public class Batch
	{
		public const String MANIFEST_FILENAME = "manifest.xml";

		#region Properties

		public ArrayList BatchEntries
		{
			get { return batchEntries; }
		}

		public String Filename
		{
			get { return filename; }
			set { filename = value; }
		}

		public String TempDirectory
		{
			get { return tempDirectory; }
		}

		#endregion
		
		#region Variables
    /// <summary>
    /// The array list of reports.
    /// </summary>
    private ArrayList batchEntries = new ArrayList();
    /// <summary>
    /// The file name for the batch (zip).
    /// </summary>
    private String filename = null;
    /// <summary>
    /// The temporary directory containing the extracted reports.
    /// </summary>
    private String tempDirectory = null;
    /// <summary>
    /// The character encoding (for unicode support).
    /// </summary>
    Encoding characterEncoding = new UTF8Encoding();
		#endregion

		#region Functions

    /// <summary>
    /// Sorts the batch entries by a sort criteria value.
    /// </summary>
    /// <param name="sortCriteria">The sort criteria.</param>
    public bool sort(SortCriteria sortCriteria)
    {
      // With no sort fields set, the order is left unchanged and false is returned.
      if (sortCriteria.SortField1 == SortCriteria.SortFields.None &&
          sortCriteria.SortField2 == SortCriteria.SortFields.None &&
          sortCriteria.SortField3 == SortCriteria.SortFields.None)
      {
        return false;
      }

      BatchEntryComparer batchEntryComparer = new BatchEntryComparer();
      batchEntryComparer.SortDirection = sortCriteria.SortDirection;
      batchEntryComparer.SortField1 = sortCriteria.SortField1;
      batchEntryComparer.SortField2 = sortCriteria.SortField2;
      batchEntryComparer.SortField3 = sortCriteria.SortField3;
      BatchEntries.Sort(batchEntryComparer);
      return true;
    }

    /// <summary>
    /// Get the manifest file as a string.
    /// </summary>
    /// <param name="zipFilename">The name of the zip file containing the manifest.</param>
    /// <returns>The manifest file as a string.</returns>
    private String getManifestString(String zipFilename)
    {
      byte[] manifestBytes = ZipUtil.getZipEntry(zipFilename, MANIFEST_FILENAME);
      if (manifestBytes == null)
      {
        // A batch archive without manifest.xml cannot be opened or saved.
        throw new Exception("Missing manifest file in " + zipFilename);
      }
      // The manifest bytes are decoded as UTF-8, and saveToPersistence writes them back with the
      // same encoding.
      return characterEncoding.GetString(manifestBytes);
    }

    /// <summary>
    /// Persists the state of the model, including the manifest.xml and the changed reports.
    /// </summary>
    public void saveToPersistence()
    {
      // set the taskListsuccessful on the manifest
      LogEntry logEntry = Log.createLogEntry("Persisting batch");
      String manifestString = getManifestString(Filename);

      logEntry.Append("...Setting TaskListSuccessful XML elements in manifest.xml");
      Hashtable reportIdToTaskListSuccessful = new Hashtable();
      foreach (BatchEntry batchEntry in BatchEntries)
      {
        // Hashtable.Add throws if two entries share a report id, so duplicate ids in the manifest
        // make saving fail.
        reportIdToTaskListSuccessful.Add(batchEntry.Report.id, batchEntry.TaskListSuccessfull.ToString());
      }
      // The manifest is rewritten per report id, first for the TaskListSuccessful element and then
      // for StatusOfTask.
      manifestString = XmlUtil.setReportElement(manifestString, "TaskListSuccessful", reportIdToTaskListSuccessful);
      logEntry.Append("...Setting TaskListSuccessful XML elements in manifest.xml");

      reportIdToTaskListSuccessful = new Hashtable();
      foreach (BatchEntry batchEntry in BatchEntries)
      {
        reportIdToTaskListSuccessful.Add(batchEntry.Report.id, batchEntry.StatusOfTask.ToString());
      }
      manifestString = XmlUtil.setReportElement(manifestString, "StatusOfTask", reportIdToTaskListSuccessful);

      byte[] manifestBytes = characterEncoding.GetBytes(manifestString);
      logEntry.Append("...Replacing zip entry for manifest.xml");
      // Only the manifest entry in the zip is replaced. Extracted report documents are not written
      // back here.
      ZipUtil.replaceZipEntry(Filename, MANIFEST_FILENAME, manifestBytes);
      logEntry.Flush("...Done");
    }

    /// <summary>
    /// Opens a batch for editing.
    /// </summary>
    /// <param name="zipFilename">The reports zip file.</param>
    public void openBatch(String zipFilename)
    {
      // Earlier entries are discarded, so reopening never merges two batches.
      batchEntries = new ArrayList();
      filename = zipFilename;

      LogEntry logEntry = Log.createLogEntry("Opening batch: " + Filename);

      String manifestString = getManifestString(zipFilename);

      XmlDocument xmlDocument = new XmlDocument();
      // External entities and DTDs are not resolved while the manifest is parsed.
      xmlDocument.XmlResolver = null;
      xmlDocument.LoadXml(manifestString);
      XmlNodeList reportNodeList = xmlDocument.GetElementsByTagName("report");
      foreach (XmlNode reportNode in reportNodeList)
      {
        Report report = new Report();
        report.patient = new Patient();
        report.reportWorktype = new ReportWorktype();
        report.dictating = new Physician();
        report.order = new Order();
        report.transcriptionist = new Transcriptionist();
        report.voice = new Voice();

        report.transAccount = XmlUtil.getChildNodeElementValue(reportNode.ChildNodes, "transaccount");
        report.id = XmlUtil.getChildNodeElementValue(reportNode.ChildNodes, "reportid");
        report.globalMditReportId = XmlUtil.getChildNodeElementValue(reportNode.ChildNodes, "mditGlobalId");
        report.reportCreationDate = XmlUtil.getChildNodeElementValue(reportNode.ChildNodes, "creationDate");
        report.lastModifiedDate = XmlUtil.getChildNodeElementValue(reportNode.ChildNodes, "lastModified");
        report.status = XmlUtil.getChildNodeElementValue(reportNode.ChildNodes, "reportStatus");

        // Patient
        string patientXml = "<patient>" +
            XmlUtil.getXmlElement(reportNode.OuterXml, "patient", 0, XmlUtil.GET_AS_XML) +
            "</patient>";
        report.patient.mrn = XmlUtil.getXmlElement(patientXml, "mrn", 0, XmlUtil.GET_AS_TEXT);
        report.patient.lastName = XmlUtil.getXmlElement(patientXml, "lastName", 0, XmlUtil.GET_AS_TEXT);
        report.patient.firstName = XmlUtil.getXmlElement(patientXml, "firstName", 0, XmlUtil.GET_AS_TEXT);
        report.patient.transAccount = report.transAccount;

        // Order
        string orderXml = "<order>" +
            XmlUtil.getXmlElement(reportNode.OuterXml, "order", 0, XmlUtil.GET_AS_XML) +
            "</order>";
        report.order.dateOfService = XmlUtil.getXmlElement(orderXml, "dateOfService", 0, XmlUtil.GET_AS_TEXT);
        report.order.id = XmlUtil.getXmlElement(orderXml, "id", 0, XmlUtil.GET_AS_TEXT);
        report.order.description = XmlUtil.getXmlElement(orderXml, "description", 0, XmlUtil.GET_AS_TEXT);

        // Transcriptionist
        string mtXml = "<mt>" +
            XmlUtil.getXmlElement(reportNode.OuterXml, "mt", 0, XmlUtil.GET_AS_XML) +
            "</mt>";
        report.transcriptionist.firstName = XmlUtil.getXmlElement(mtXml, "firstName", 0, XmlUtil.GET_AS_TEXT);
        report.transcriptionist.lastName = XmlUtil.getXmlElement(mtXml, "lastName", 0, XmlUtil.GET_AS_TEXT);

        // Voice
        string voiceXml = "<voice>" +
            XmlUtil.getXmlElement(reportNode.OuterXml, "voice", 0, XmlUtil.GET_AS_XML) +
            "</voice>";
        report.voice.voiceId = XmlUtil.getXmlElement(voiceXml, "id", 0, XmlUtil.GET_AS_TEXT);
        
        // Dictating Physician
        string dictatingPhysicianXml = "<dictating>" +
            XmlUtil.getXmlElement(reportNode.OuterXml, "dictating", 0, XmlUtil.GET_AS_XML) +
            "</dictating>";

        report.dictating.lastName = XmlUtil.getXmlElement(dictatingPhysicianXml, "lastName", 0, XmlUtil.GET_AS_TEXT);
        report.dictating.firstName = XmlUtil.getXmlElement(dictatingPhysicianXml, "firstName", 0, XmlUtil.GET_AS_TEXT);
        report.dictating.id = XmlUtil.getXmlElement(dictatingPhysicianXml, "id", 0, XmlUtil.GET_AS_TEXT);
        // This is the first transaccount in the report's XML, which may differ from the direct
        // child value read above if nesting differs.
        report.dictating.transAccount = XmlUtil.getXmlElement(reportNode.OuterXml, "transaccount", 0, XmlUtil.GET_AS_TEXT);

        // Worktype
        string worktypeXml = "<worktype>" +
            XmlUtil.getXmlElement(reportNode.OuterXml, "worktype", 0, XmlUtil.GET_AS_XML) +
            "</worktype>";
        report.reportWorktype.name = XmlUtil.getXmlElement(worktypeXml, "name", 0, XmlUtil.GET_AS_TEXT);
        report.reportWorktype.transAccount = XmlUtil.getXmlElement(reportNode.OuterXml, "transaccount", 0, XmlUtil.GET_AS_TEXT);

        // BatchEntry
        BatchEntry batchEntry = new BatchEntry(report);
        batchEntry.StatusOfTask = XmlUtil.getXmlElement(reportNode.OuterXml, "StatusOfTask", 0, XmlUtil.GET_AS_TEXT);
        String taskListSuccessfulText = XmlUtil.getXmlElement(reportNode.OuterXml, "TaskListSuccessful", 0, XmlUtil.GET_AS_TEXT);
        // A missing or unrecognized value falls back to Undetermined instead of failing the open.
        batchEntry.TaskListSuccessfull = (BatchEntry.TaskListSuccessfullAnswer) getEnumValue(taskListSuccessfulText, typeof(BatchEntry.TaskListSuccessfullAnswer), BatchEntry.TaskListSuccessfullAnswer.Undetermined);
        batchEntries.Add(batchEntry);
      }

      logEntry.Flush("...Done");
    }

    /// <summary>
    /// Gets the enum value matching the string.
    /// </summary>
    /// <param name="stringToMatch">The string to the field with.</param>
    /// <param name="type">The enum type.</param>
    /// <param name="defaultValue">The default value if no match is found.</param>
    /// <returns>The enum value.</returns>
    private Object getEnumValue(String stringToMatch, Type type, Enum defaultValue)
    {
      try
      {
        // Enum.Parse is case-sensitive here and throws on null, empty or unknown text. Every
        // failure returns the default.
        return Enum.Parse(type, stringToMatch);
      }
      catch (Exception)
      {
      }
      return defaultValue;
    }

    /// <summary>
    /// Extracts the reports to a temporary directory.
    /// </summary>
    /// <param name="rootTempDirectory">The root temporary directory.</param>
    /// <returns>The directory the reports were extracted to.</returns>
    public String extractTemporaryReports(String rootTempDirectory)
    {
      Log.logEvent("Extracting temporary reports to: " + rootTempDirectory);
      tempDirectory = FileUtil.GenerateTempDirectory(rootTempDirectory);
      String tempDirectoryFull = Path.GetFullPath(tempDirectory);
      // A trailing separator is added so the prefix check below cannot match a sibling folder such
      // as "abc2" against "abc".
      if (!tempDirectoryFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        tempDirectoryFull += Path.DirectorySeparatorChar;
      }
      foreach (BatchEntry batchEntry in BatchEntries)
      {
        // Files are named "account-id.doc". For example, account 17 and report 900 give
        // "17-900.doc", and the same name is read from the zip.
        String doc = Path.Combine(tempDirectory, batchEntry.Report.transAccount + @"-" + batchEntry.Report.id + @".doc");
        // Report ids and accounts come from the manifest. A name containing ".." or a rooted path
        // could resolve outside the temp folder, so the batch is rejected.
        if (!Path.GetFullPath(doc).StartsWith(tempDirectoryFull, StringComparison.OrdinalIgnoreCase))
        {
          throw new Exception("Invalid report file name in " + Filename + ": " + doc);
        }
        // The path is recorded before writing, so an entry whose write fails still points at its
        // intended file.
        batchEntry.Filename = doc;

        byte[] bytes = ZipUtil.getZipEntry(Filename, batchEntry.Report.transAccount + "-" + batchEntry.Report.id + @".doc");
        FileUtil.WriteFile(ref doc, ref bytes);
      }
      return tempDirectory;
    }

    /// <summary>
    /// Deletes the temporary directory and all the reports within.
    /// </summary>
    public void deleteTemporaryReports()
    {
      // The directory is emptied first because Directory.Delete without recursion fails on a
      // non-empty folder. This requires that extractTemporaryReports has been called.
      FileUtil.EmtpyDirectory(TempDirectory);
      Directory.Delete(TempDirectory);
      tempDirectory = null;
    }

    /// <summary>
    /// Selects all the reports.
    /// </summary>
    public void selectAll()
    {
      for (int i = 0; i < batchEntries.Count; i++)
      {
        ((BatchEntry)batchEntries[i]).Selected = true;
      }
    }

    /// <summary>
    /// Unselects all the reports.
    /// </summary>
    public void deselectAll()
    {
      for (int i = 0; i < batchEntries.Count; i++)
      {
        ((BatchEntry)batchEntries[i]).Selected = false;
      }
    }
    #endregion
	}
}
