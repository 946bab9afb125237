using System;
using System.Collections;
using IxneLia.WordController;
using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Model
{
	/// <summary>
	/// A DownloadJob is responsible for downloading reports and generating a
	/// Batch comprised of the reports that were downloaded.  A DownloadJob should
	/// also open the generated Batch and run an associated TaskList.  It can do
	/// this as a one time activity or as a scheduled activity.
	/// </summary>
	public class DownloadJob : ICloneable
    {
        public event StartedEventHandler Started;
        public event CompletedEventHandler Completed;
        public event CancelledEventHandler Cancelled;
        public event FailedEventHandler Failed;
        
        static Random random = new Random();

        /// <summary>
        /// NotSet is the value until an outcome is assigned.
        /// </summary>
        public enum DownloadJobOutcome { Success, Failure, Unknown, NotSet }

        public delegate void StartedEventHandler(object sender, DownloadJobEventArgs e);
        public delegate void CompletedEventHandler(object sender, DownloadJobEventArgs e);
        public delegate void CancelledEventHandler(object sender, DownloadJobEventArgs e);
        public delegate void FailedEventHandler(object sender, DownloadJobEventArgs e);
        
        private string name = null;

        private DateTime dateLastStarted = DateTime.MinValue;
        private DateTime dateLastCompleted = DateTime.MinValue;
        private string jobStatus;
        /// <summary>
        /// Defaults to the moment the job is constructed. It is only read while GreatestGReportId
        /// is -1.
        /// </summary>
        private DateTime dateToBeginDownload = DateTime.Now;

        private TaskList taskList = null;

        private Schedule schedule = new Schedule();

        private DownloadJobOutcome outcome = DownloadJobOutcome.NotSet;

        private string emailAddressOnSuccess = "";
        private string emailAddressOnFailure = "";

        private ArrayList accountFilter = new ArrayList();
        private ArrayList wtFilter = new ArrayList();
        private ArrayList dpFilter = new ArrayList();
        
        /// <summary>
        /// A refferal provider can be directly tied to multiple MDIT logins, so we use a HashTable
        /// so that we can simultaneously search by PVIEW logins and NON-PVIEW logins
        /// </summary>
        private Hashtable rpFilter = new Hashtable();

        /// <summary>
        /// What are the allowed report statuses for this job to pull down? For example, if this array contains
        /// "signed" and "unsigned", then during the download job, only signed and unsigned reports will be downloaded.
        /// If it contains no entries, this should be taken to mean that all report statuses can be downloaded. 
        /// </summary>
        private ArrayList reportStatusFilter = new ArrayList();

        /// <summary>
        /// The download job finds its search starting point base either on a max lastModifiedDate of reports it has
        /// already downloaded or on the greatest global report ID of a report that it has already downloaded.  The started
        /// setting was much easier to set with lastModifiedDate, but greatestGReportId is a much more reliable setting
        /// because smaller time changes in the lastModifiedReport Date in the database are not accounted for based on lastModifiedDate.
        /// </summary>
        long greatestGReportId = -1;

        private DownloadJobManager downloadJobManager = null;

        private bool startedByScheduler = false;

        /// <summary>
        /// Drawn from one shared Random, so two jobs can receive the same value.
        /// </summary>
        private int uniqueId = random.Next();

        public DownloadJob()
        {
            // The schedule keeps a back reference to its job. Clone re-points it for the copy.
            schedule.DownloadJob = this;
        }

        /// <summary>
        /// Gets or sets the name of this DownloadJob.
        /// Because DownloadJobs are shows in drop downs, comma
        /// characters are not allowed.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                // A null name throws here before any other check.
                if ( value.IndexOf(",") != -1 )
                    throw new Exception("Commas are not allowed in DownloadJob names.");
                
                // The duplicate-name check is skipped when no manager is attached, for example on
                // a clone.
                for ( int i = 0 ; downloadJobManager != null &&  i < DownloadJobManager.DownloadJobs.Count ; i ++ )
                {
                    if ( ((DownloadJob)downloadJobManager.DownloadJobs[i]).Name.Equals(value) )
                        throw new Exception("Cannot set DownloadJob name, name is already in use");
                }
                
                name = value;
            }
        }

        /// <summary>
        /// Gets or sets the date this download job was last started
        /// </summary>
        public DateTime DateLastStarted
        {
            get { return dateLastStarted; }
            set { dateLastStarted = value; }
        }

        /// <summary>
        /// Gets or sets the date this download job was last completed
        /// </summary>
        public DateTime DateLastCompleted
        {
            get { return dateLastCompleted; }
            set { dateLastCompleted = value; }
        }


        public DateTime DateToBeginDownload
        {
            get { return dateToBeginDownload; }
            set { dateToBeginDownload = value; }
        }

        /// <summary>
        /// Gets or sets the TaskList configured for this download job.
        /// If set, the associated TaskList is run after each
        /// successful run of the Download Job
        /// </summary>
        public TaskList TaskList
        {
            get { return taskList; }
            set { taskList = value; }
        }



        /// <summary>
        /// Get the schedule associated with this download Job
        /// </summary>
        public Schedule Schedule
        {
            get { return schedule; }
        }

        /// <summary>
        /// Gets or sets the outcome of the last execution of this job 
        /// </summary>
        public DownloadJobOutcome Outcome
        {
            get { return outcome; }
            set { outcome = value; }
        }

        public string JobStatus
        {
            get { return jobStatus; }
            set { jobStatus = value; }
        }
        
        /// <summary>
        /// A comma delimitted list of intened email addresses that should be notified
        /// if this job succeeds
        /// </summary>
        public string EmailAddressOnSuccess
        {
            get { return emailAddressOnSuccess; }
            set { emailAddressOnSuccess = value; }
        }

        /// <summary>
        /// A comma delimitted list of intened email addresses that should be notified 
        /// if this job fails
        /// </summary>
        public string EmailAddressOnFailure
        {
            get { return emailAddressOnFailure; }
            set { emailAddressOnFailure = value; }
        }

        /// <summary>
        /// An ArrayList containing all the accounts that should be downloaded.
        /// An element in this arraylist can either be an MDIT login or a PVIEW
        /// account.
        /// </summary>
        public ArrayList AccountFilter
        {
            get { return accountFilter; }
            set { accountFilter = value; }
        }

        /// <summary>
        /// An arraylist containing all the worktypes that should be downloaded
        /// </summary>
        public ArrayList WorktypeFilter
        {
            get { return wtFilter; }
            set { wtFilter = value; }
        }

        /// <summary>
        /// An arraylist containing all the dictating providers that should be downloaded
        /// </summary>
        public ArrayList DictatingFilter
        {
            get { return dpFilter; }
            set { dpFilter = value; }
        }

        /// <summary>
        /// A Hashtable containing all the referring providers that should be downloaded
        /// </summary>
        public Hashtable ReferringFilter
        {
            get { return rpFilter; }
            set { rpFilter = value; }
        }

        /// <summary>
        /// An arraylist containing the report statuses that are allowed
        /// </summary>
        public ArrayList ReportStatusFilter
        {
            get { return reportStatusFilter; }
            set { reportStatusFilter = value; }
        }

        /// <summary>
        /// Get or set the greatest globalMditReportId that this DownloadJob
        /// has previously downloaded.
        /// </summary>
        public long GreatestGReportId
        {
            get { return greatestGReportId; }
            set { greatestGReportId = value; }
        }

        /// <summary>
        /// Get and set the DownloadJobManager associated with this DownloadJob instance.
        /// </summary>
        public DownloadJobManager DownloadJobManager
        {
            get { return downloadJobManager; }
            set { downloadJobManager = value; }
        }

        public bool StartedByScheduler
        {
            get { return startedByScheduler; }
            set { startedByScheduler = value; }
        }

        /// <summary>
        /// Unique id is any random number that can be used to identify instances of
        /// DownloadJobs.
        /// </summary>
        public int UniqueId
        {
            get { return uniqueId; }
        }

        protected virtual void OnStarted(DownloadJobEventArgs e)
        {
            if (Started != null)
                Started(this, e);
        }

        protected virtual void OnCompleted(DownloadJobEventArgs e)
        {
            if (Completed != null)
                Completed(this, e);
        }

        protected virtual void OnCancelled(DownloadJobEventArgs e)
        {
            if (Cancelled != null)
                Cancelled(this, e);
        }

        protected virtual void OnFailed(DownloadJobEventArgs e)
        {
            if (Failed != null)
                Failed(this, e);
        }

        /// <summary>
        /// Cancel the DownloadJob in progress
        /// </summary>
        public void cancel()
        {
            // This acts on the shared TransWrapper rather than on this job alone. run treats a
            // RequestCancelledException as a cancellation.
            IxneLiaApplication.TransWrapper.cancelRequest();
        }

        /// <summary>
        /// Builds search criteria from the filters and the stored starting point, looks up the
        /// matching reports and returns them as one batch. All report types are always searched.
        /// </summary>
        public byte[] getReportBatch()
        {
            ReportSearchCriteria searchCriteria = new ReportSearchCriteria();

            // We always want all report types with this application
            searchCriteria.searchClinicalReports = true;
            searchCriteria.searchDictatingReports = true;
            searchCriteria.searchReferringReports = true;
            searchCriteria.searchMRReports = true;
            searchCriteria.searchTranscriptionistReports = true;

            // Create a search report first.  If we can download things based on global product
            // report ID, we use this as the search criteria, else we use last modified date
            searchCriteria.searchReport = new Report();
            // -1 means nothing has been downloaded yet, so the date is the starting point. Once an
            // id is known, DateToBeginDownload no longer affects the search.
            if ( GreatestGReportId == -1 )
                searchCriteria.searchReport.searchBeginLastModifiedDate = DateUtil.MakeShortOracleDateString(DateToBeginDownload);
            else
                searchCriteria.searchStartAtReportId = Convert.ToString(GreatestGReportId);

            searchCriteria.searchAccounts = new string[this.accountFilter.Count];
            // CopyTo into a string array throws InvalidCastException if the list holds anything
            // other than strings. An empty list gives an empty array.
            this.accountFilter.CopyTo(searchCriteria.searchAccounts);

            searchCriteria.searchReportWorktypes = new ReportWorktype[WorktypeFilter.Count];
            int count = 0;
            foreach ( string id in WorktypeFilter )
            {
                ReportWorktype wt = new ReportWorktype();
                wt.mditGlobalId = id;
                searchCriteria.searchReportWorktypes[count++] = wt;
            }

            searchCriteria.searchDictatings = new Physician[DictatingFilter.Count];
            count = 0;
            foreach ( string id in DictatingFilter )
            {
                Physician p = new Physician();
                p.id = id;
                searchCriteria.searchDictatings[count++] = p;
            }

            // Only the keys are sent; the values of the referring filter are not used here.
            // Hashtable order is unspecified, so the array order can vary between runs.
            searchCriteria.searchReferrings = new Physician[ReferringFilter.Count];
            count = 0;
            foreach ( DictionaryEntry entry in ReferringFilter )
            {
                Physician p = new Physician();
                p.id = (string)entry.Key;
                searchCriteria.searchReferrings[count++] = p;
            }

            // Matching is exact and case-sensitive, and unrecognised entries are ignored. An empty
            // filter leaves every status flag unset.
            foreach ( string reportStatus in reportStatusFilter )
            {
                if ( reportStatus.Equals("unsigned") )
                    searchCriteria.unsignedSearchStatus = "on";
                if ( reportStatus.Equals("signed") )
                    searchCriteria.signedSearchStatus = "on";
                if ( reportStatus.Equals("incomplete") )
                    searchCriteria.incompleteSearchStatus = "on";
            }

            ResultsetHolder rsh = IxneLiaApplication.TransWrapper.lookupReports(searchCriteria);

            // Sized from totalRecords, so contents must hold at least that many elements.
            Report[] reports = new Report[rsh.totalRecords];
            for ( int i = 0 ; i < rsh.totalRecords ; i ++ )
                reports[i] = (Report)((object[])rsh.contents)[i];

            return IxneLiaApplication.TransWrapper.getReportBatch(reports);
        }

        /// <summary>
        /// Run the download job.  The Batch file created from this invocation is written out to file, as well
        /// as read in and used by this DownloadJob.
        /// </summary>
        /// <param name="runAssociatedTaskList">Run the TaskList associated with this download job.  Specify false to suppress running the task list</param>
        public void run(bool runAssociatedTaskList)
        {
            // The check sits before the try, so a refused call never reaches the finally block and
            // does not decrement a counter it never raised.
            if ( this.DownloadJobManager.NumberInProgress > 0 )
                throw new System.Exception("Cannot run " + Name + ", only one DownloadJob is allowed to run at a time");

            Log.logEvent("Starting Download Job " + Name + "(" + runAssociatedTaskList + ")");

            bool downloadOccured = false;

            // Created before the try so the finally block can pass it to Completed.
            Batch batch = new Batch();
            
            try
            {
                // Raised inside the try so the finally block always balances it, whether the run
                // succeeds, fails or is cancelled.
                this.DownloadJobManager.NumberInProgress ++;
                OnStarted(new DownloadJobEventArgs(runAssociatedTaskList));
                DateLastStarted = DateTime.Now;
                // Authenticates on every run, before any lookup.
                IxneLiaApplication.TransWrapper.Authenticate(AutomateClient.Username, AutomateClient.Password, null);
                byte[] receivedBytes = getReportBatch();

                // The batch file stays on disk after it is opened. Its name is generated, so every
                // run produces a new file.
                string fileName = writeBatchToDisk(this.DownloadJobManager.BatchDirectory, receivedBytes);
                batch.openBatch(fileName);

                // Get the global product report id, so we can set it and start higher next time
                if ( batch.BatchEntries.Count > 0 )
                {
                    BatchEntry lastBatchEntry = (BatchEntry)batch.BatchEntries[batch.BatchEntries.Count - 1];
                    // The next starting point is taken from the last entry of the opened batch, so
                    // that entry must hold the highest report id. Saving right away keeps the new
                    // starting point even if the run fails later.
                    greatestGReportId = Convert.ToInt64(lastBatchEntry.Report.globalMditReportId);
                    this.DownloadJobManager.saveToPersistence();
                }

                downloadOccured = true;
            }
            catch (RequestCancelledException)
            {
                // Cancellation notices go to the failure addresses. Only Cancelled is raised, not
                // Failed.
                sendMail("Download Job " + Name + " Cancelled", "", EmailAddressOnFailure);
                OnCancelled(new DownloadJobEventArgs(runAssociatedTaskList));
            }
            catch ( Exception e )
            {
                sendMail("Download Job " + Name + " Failure", e.ToString(), EmailAddressOnFailure);
                Log.logEvent("Failure running Download Job " + Name + " - " + e.ToString());
                OnFailed(new DownloadJobEventArgs(e));
            }
            finally
            {
                // The counter drops before Completed is raised, so a Completed handler can start
                // another job without being refused.
                this.DownloadJobManager.NumberInProgress --;
                // This is set on every outcome, including failure and cancellation.
                DateLastCompleted = DateTime.Now;

                // This is only true once the batch was written, opened and any new report id
                // saved. Cancelled and failed runs send no success mail and do not raise
                // Completed.
                if ( downloadOccured )
                {
                    sendMail("Download Job " + Name + " Success", "", EmailAddressOnSuccess);
                    OnCompleted(new DownloadJobEventArgs(runAssociatedTaskList, batch));
                }
                Log.logEvent("Completed Download Job " + Name + "(" + runAssociatedTaskList + ")");
            }
        }

        /// <summary>
        /// Send a notification email; failures are logged
        /// </summary>
        private void sendMail( string subject, string body, string recipient )
        {
            try
            {
                // An empty recipient list sends nothing. A null one ends in the catch and is only
                // logged.
                if ( recipient.Length < 1 )
                    return;

                // Mail errors never propagate, so a failed notice cannot turn a successful run
                // into a failure.
                SmtpUtil.SendMail(IxneLiaApplication.SmtpServer, subject, body, "report@here.com", recipient);
            }
            catch ( Exception e )
            {
                Log.logEvent("Error sending mail: " + e.ToString());
            }
        }

        /// <summary>
        /// Write the RCF Batch to disk.
        /// </summary>
        /// <param name="directory">The directory to write the batch file to</param>
        /// <param name="bytes">The bytes that should be written to the file</param>
        /// <returns>The name of the file that was written out (since we generate this filename)</returns>
        private string writeBatchToDisk(string directory, byte[] bytes)
        {
            // Generated with an empty prefix and an rcf extension in the batch directory.
            string fileName = IxneLia.SharedCode.FileUtil.GenerateTempFilename(directory, "", "rcf");
            IxneLia.SharedCode.FileUtil.WriteFile(ref fileName, ref bytes);
            
            return fileName;
        }
        /// <summary>
        /// Return the name of this DownloadJob
        /// </summary>
        /// <returns>The name of this DownloadJob</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Clone this download job by doing the following: 
        /// (1) cloning this classes schedule
        /// (2) setting the cloned schedule's Job instance variable to the clone 
        /// (3) nulling out the DownloadJobManager 
        /// </summary>        
        public object Clone()
        {
            // MemberwiseClone is shallow. The clone shares the filter lists, the referring
            // Hashtable, the TaskList and the event subscribers, and keeps the same UniqueId.
            DownloadJob job = (DownloadJob)this.MemberwiseClone();
            job.schedule = (Schedule)this.Schedule.Clone();
            // The cloned schedule must point back at the clone, not at the job it came from.
            job.Schedule.DownloadJob = job;
            // A clone is detached from the manager until one is assigned.
            job.DownloadJobManager = null;

            return job;
        }
	}
}
