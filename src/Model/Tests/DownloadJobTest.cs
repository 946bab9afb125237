/*
 * NUnit fixture exercising DownloadJob: its ids, name rules, report batch queries, run outcomes,
 * email option and cloning. SetUp deletes the persistence file and reloads the shared manager. It
 * then builds a fresh job with three report status filters and a fixed name, registers it, clears
 * the event flags and attaches the four handlers. Each handler sets its flag and overwrites the
 * shared event-args field, so a test sees only the args of the last event raised. The run tests
 * call run on the test thread and then assert on those flags; Run_Cancelled adds a second thread
 * that cancels the job partway through.
 */
using System;
using System.Security.Cryptography;
using IxneLia.SharedCodeCS.Util;
using System.Threading;
using System.IO;

namespace Automate.Model.Tests
{
    [NUnit.Framework.TestFixture]
    public class DownloadJobTest : AutomateTestWithTW
    {
        /// <summary>
        /// Each flag is set by one handler and cleared in SetUp, so it records only events raised
        /// during the current test.
        /// </summary>
        private bool receivedStartedEvent = false;
        private bool receivedCancelledEvent = false;
        private bool receivedFailedEvent = false;
        private bool receivedCompletedEvent = false;
        /// <summary>
        /// Holds the args of whichever event fired last, because every handler writes here.
        /// </summary>
        private DownloadJobEventArgs downloadJobEventArg = null;
        private DownloadJob downloadJob = null;
        // Recorded by the canceller thread and asserted on the test thread.
        private int numberInProgressAtCancel = -1;
        /// <summary>
        /// Used only by Run_Email as the success notification address.
        /// </summary>
        private string testEmailAddress = "tester@mail.example";

        /// <summary>
        /// Attached to the fixture's job in SetUp, as are the three handlers below.
        /// </summary>
        protected void Started(object sender, DownloadJobEventArgs e)
        {
            receivedStartedEvent = true;
            downloadJobEventArg = e;
        }

        protected void Cancelled(object sender, DownloadJobEventArgs e)
        {
            receivedCancelledEvent = true;
            downloadJobEventArg = e;
        }

        protected void Failed(object sender, DownloadJobEventArgs e)
        {
            receivedFailedEvent = true;
            downloadJobEventArg = e;
        }

        protected void Completed(object sender, DownloadJobEventArgs e)
        {
            receivedCompletedEvent = true;
            downloadJobEventArg = e;
        }

        [NUnit.Framework.Test]
        public void UniqueId()
        {
            DownloadJob d1 = new DownloadJob();
            DownloadJob d2 = new DownloadJob();

            // Two jobs built back to back must still get different ids.
            NUnit.Framework.Assert.IsFalse(d1.UniqueId == d2.UniqueId);
        }

        #region Name property correctness

        /// <summary>
        /// The test passes only if assigning a name containing a comma throws.
        /// </summary>
        [NUnit.Framework.ExpectedException(typeof(Exception))]
        [NUnit.Framework.Test]
        public void EditDownloadJobNameToAnotherTaskListsName_CommaInTaskListName()
        {
            downloadJob.Name = "fasf,";
        }

        [NUnit.Framework.ExpectedException(typeof(Exception))]
        [NUnit.Framework.Test]
        public void EditDownloadJobNameToAnotherTaskListsName_NameAlreadyExists()
        {
            // The SetUp job is already registered with AutomateClient.DownloadJobManager, so
            // adding dj puts both under the same manager. Renaming dj to the first job's name is
            // then expected to throw.
            downloadJob.Name = "sampleclinic";

            DownloadJob dj = new DownloadJob();
            dj.Name = "sampleclinic2";
            AutomateClient.DownloadJobManager.addDownloadJob(dj);

            dj.Name = "sampleclinic";
        }

        #endregion

        #region Test getting the report batch

        [NUnit.Framework.Test]
        [NUnit.Framework.Category("Manual")]
        public void GetReportBatch_SearchOnDate()
        {
            // To enable this test, you must specify a report status filter, similar to this code.
            IxneLia.SharedCodeCS.Util.IxneLiaApplication.TransWrapper.Authenticate(AutomateClient.Username, AutomateClient.Password);
            // SetUp deleted the persistence file, so the assertion below holds only if this run
            // wrote it.
            downloadJob.GreatestGReportId = -1;
            downloadJob.ReportStatusFilter.Add("unsigned");
            downloadJob.run(false);
            NUnit.Framework.Assert.IsTrue(System.IO.File.Exists(AutomateClient.DownloadJobManager.PersistenceFilename));
        }

        [NUnit.Framework.Category("Manual")]
        [NUnit.Framework.Ignore("Takes a long time")]
        [NUnit.Framework.Test]
        public void GetReportBatch_SearchOnGReportID_Low()
        {
            // To enable this test, you must specify a report status filter, similar to this code.
            IxneLia.SharedCodeCS.Util.IxneLiaApplication.TransWrapper.Authenticate(AutomateClient.Username, AutomateClient.Password);
            downloadJob.GreatestGReportId = 1400000;
            downloadJob.ReportStatusFilter.Add("unsigned");
            downloadJob.run(false);
        }

        [NUnit.Framework.Test]
        [NUnit.Framework.Category("Manual")]
        public void GetReportBatch_SearchOnGReportID_High()
        {
            // To enable this test, you must specify a report status filter, similar to this code.
            IxneLia.SharedCodeCS.Util.IxneLiaApplication.TransWrapper.Authenticate(AutomateClient.Username, AutomateClient.Password);
            // The id is above the int range, so the property takes a wider type. The assertion
            // expects the run to leave the deleted persistence file unwritten.
            downloadJob.GreatestGReportId = 10000000000;
            downloadJob.ReportStatusFilter.Add("unsigned");
            downloadJob.run(false);
            NUnit.Framework.Assert.IsFalse(System.IO.File.Exists(AutomateClient.DownloadJobManager.PersistenceFilename));
        }

        [NUnit.Framework.Test]
        [NUnit.Framework.Category("Manual")]
        public void GetReportBatch()
        {
            // Tests to ensure that the download events are raised. 
            // Windows integrated security will be used by AutomateClient by default but may be overridden by Login.ini
            IxneLia.SharedCodeCS.Util.IxneLiaApplication.TransWrapper.Authenticate(AutomateClient.Username, AutomateClient.Password);
            downloadJob.AccountFilter.Add("aamt");
            downloadJob.AccountFilter.Add("demo");
            downloadJob.WorktypeFilter.Add("0");
            downloadJob.DictatingFilter.Add("2");
            // Unlike the other filters, this one is added as a pair of strings.
            downloadJob.ReferringFilter.Add("1", "somename");
            downloadJob.ReportStatusFilter.Add("unsigned");
            downloadJob.ReportStatusFilter.Add("signed");
            downloadJob.ReportStatusFilter.Add("incomplete");
            // getReportBatch returns an array, and at least one report must match all the filters
            // above.
            NUnit.Framework.Assert.IsTrue(downloadJob.getReportBatch().Length > 0);
        }

        #endregion

        #region Run method

        [NUnit.Framework.Test]
        [NUnit.Framework.Category("Manual")]
        public void Run_ForTheFirstTime()
        {
            // Not authentication configured in app.config/AutomateClient.cs yet.
            downloadJob.GreatestGReportId = -1;
            downloadJob.run(false);
            // The run must replace the -1 it started with.
            NUnit.Framework.Assert.IsFalse(-1 == downloadJob.GreatestGReportId);
        }

        [NUnit.Framework.Test]
        public void Run_RunAssociatedTaskList_TRUE()
        {
            Run_RunAssociatedTaskList(true);
        }

        [NUnit.Framework.Test]
        public void Run_RunAssociatedTaskList_FALSE()
        {
            Run_RunAssociatedTaskList(false);
        }

        /// <summary>
        /// Not a test itself; the two wrappers above call it with each flag value.
        /// </summary>
        public void Run_RunAssociatedTaskList(bool runAssociatedTasklist)
        {
            downloadJob.GreatestGReportId = -1;
            // Earlier than the sample store's reports, so the run downloads them.
            downloadJob.DateToBeginDownload = new DateTime(2000, 1, 1);
            downloadJob.run(runAssociatedTasklist);
            NUnit.Framework.Assert.IsFalse (-1 == downloadJob.GreatestGReportId);
            NUnit.Framework.Assert.IsTrue(receivedStartedEvent);
            NUnit.Framework.Assert.IsFalse(receivedFailedEvent);
            NUnit.Framework.Assert.IsFalse(receivedCancelledEvent);
            NUnit.Framework.Assert.IsTrue(receivedCompletedEvent);
            // The args come from Completed, the last event, and must carry the flag passed to run.
            NUnit.Framework.Assert.AreEqual(runAssociatedTasklist, downloadJobEventArg.runAssociatedTaskList);
            // After run returns, the manager must count no jobs in progress.
            NUnit.Framework.Assert.AreEqual(0, downloadJob.DownloadJobManager.NumberInProgress);
            NUnit.Framework.Assert.IsNotNull(downloadJobEventArg.batch);
        }

        [NUnit.Framework.Test]
        public void Run_Cancelled()
        {
            // The canceller starts before run so that it fires while run is still working on this
            // thread.
            Thread thread = new Thread(new ThreadStart(delayedCancelRequest));
            thread.Start(); // Starts a thread that cancels the download job after a delay.

            downloadJob.GreatestGReportId = -1;
            downloadJob.run(true);
            // Join ensures the canceller has written numberInProgressAtCancel before it is read.
            thread.Join();
            // A count of 1 shows the job was running when cancel was called, not finished or not
            // yet started.
            NUnit.Framework.Assert.AreEqual(1, numberInProgressAtCancel);

            // A cancelled run must leave GreatestGReportId unchanged and produce no batch, as the
            // null check below shows.
            NUnit.Framework.Assert.AreEqual(-1, downloadJob.GreatestGReportId);
            NUnit.Framework.Assert.IsTrue(receivedStartedEvent);
            NUnit.Framework.Assert.IsFalse(receivedFailedEvent);
            NUnit.Framework.Assert.IsTrue(receivedCancelledEvent);
            NUnit.Framework.Assert.IsFalse(receivedCompletedEvent);
            NUnit.Framework.Assert.AreEqual(true, downloadJobEventArg.runAssociatedTaskList);
            NUnit.Framework.Assert.AreEqual(0, downloadJob.DownloadJobManager.NumberInProgress);
            NUnit.Framework.Assert.IsNull(downloadJobEventArg.batch);
        }

        /// <summary>
        /// Runs on the second thread started by Run_Cancelled.
        /// </summary>
        private void delayedCancelRequest()
        {
            Thread.CurrentThread.Name = "Delayed canceller";
            
            // Give download job a chance to run so it can be canceled.
            Thread.Sleep(250);

            // Read before cancel so the count reflects the job still in progress.
            numberInProgressAtCancel = downloadJob.DownloadJobManager.NumberInProgress;
            downloadJob.cancel();
        }

        [NUnit.Framework.Test]
        public void Run_Failure()
        {
            // Cause download job to fail
            int timeout = IxneLiaApplication.TransWrapper.ServerTimeout;
            try
            {
                // A timeout of 1 is meant to make the server call fail, so Failed is raised
                // instead of Completed.
                IxneLiaApplication.TransWrapper.ServerTimeout = 1;
                downloadJob.run(false);
                NUnit.Framework.Assert.IsTrue(receivedStartedEvent);
                NUnit.Framework.Assert.IsFalse(receivedCancelledEvent);
                NUnit.Framework.Assert.IsTrue(receivedFailedEvent);
                NUnit.Framework.Assert.IsFalse(receivedCompletedEvent);
                // The Failed args must carry the exception behind the failure.
                NUnit.Framework.Assert.IsNotNull(downloadJobEventArg.exception);
            }
            finally
            {
                IxneLiaApplication.TransWrapper.ServerTimeout = timeout;
            }
        }
        #endregion

        #region Email notifications

        [NUnit.Framework.Test]
        [NUnit.Framework.Category("HardwareTest")]
        public void Run_Email()
        {
            // Has no assertions; it passes as long as run with a success address does not throw.
            downloadJob.EmailAddressOnSuccess = testEmailAddress;
            downloadJob.run(false);
        }

        #endregion

        #region Setup and Teardown

        [NUnit.Framework.SetUp]
        public override void SetUp()
        {
            base.SetUp();

		    // With the file gone, loadFromPersistence has no jobs saved by an earlier test to
		    // read.
		    File.Delete(AutomateClient.DownloadJobManager.PersistenceFilename);
            AutomateClient.DownloadJobManager.loadFromPersistence();
            downloadJob = new DownloadJob();
            downloadJob.ReportStatusFilter.Add("unsigned");
            downloadJob.ReportStatusFilter.Add("signed");
            downloadJob.ReportStatusFilter.Add("incomplete");
            downloadJob.Name = "dj-DownloadJobTest";

            // Registering links the job to this manager, which the run tests read back through
            // downloadJob.DownloadJobManager.
            AutomateClient.DownloadJobManager.addDownloadJob(downloadJob);

            // NUnit reuses one fixture instance across tests, so these fields must be reset here.
            receivedStartedEvent = false;
            receivedCancelledEvent = false;
            receivedFailedEvent = false;
            receivedCompletedEvent = false;
            downloadJobEventArg = null;

            // The handlers go on the new job created above, so jobs from earlier tests no longer
            // feed these fields.
            downloadJob.Started += this.Started;
            downloadJob.Cancelled += this.Cancelled;
            downloadJob.Failed += this.Failed;
            downloadJob.Completed += this.Completed;
        }

        [NUnit.Framework.TearDown]
        public override void TearDown()
        {
            // Only delegates to the base fixture.
            base.TearDown();
        }
        #endregion

        #region ICloneable

        [NUnit.Framework.Test]
        public void ICloneable()
        {
            // This local hides the field and is registered with a new manager, so the test is
            // independent of AutomateClient.
            DownloadJob downloadJob = new DownloadJob();
            TaskList taskList = new TaskList();
            downloadJob.TaskList = taskList;
            DownloadJobManager manager = new DownloadJobManager();
            manager.addDownloadJob(downloadJob);


            // The clone must keep the UniqueId and get its own Schedule that points back to the
            // clone. It must share the same TaskList object and have no manager of its own.
            DownloadJob clone = (DownloadJob) downloadJob.Clone();

            NUnit.Framework.Assert.AreEqual(downloadJob.UniqueId, clone.UniqueId);
            NUnit.Framework.Assert.AreSame(clone, clone.Schedule.DownloadJob);
            NUnit.Framework.Assert.IsFalse(downloadJob.Schedule.Equals(clone.Schedule));
            NUnit.Framework.Assert.AreSame(downloadJob.TaskList, clone.TaskList);
            NUnit.Framework.Assert.IsNull(clone.DownloadJobManager);
        }

        #endregion
    }
}
