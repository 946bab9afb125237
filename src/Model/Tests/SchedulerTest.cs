/*
 * Exercises Scheduler, which chooses download jobs from AutomateClient.DownloadJobManager that are
 * due and raises DownloadJobTriggered for them. SetUp builds two enabled DownloadJob objects and a
 * Scheduler whose event only sets a flag. Each test then sets a job's StartTimes, DaysEnabled and
 * DateLastCompleted relative to DateTime.Now. Most tests call the helper methods on a separate
 * Scheduler and check what they return, where DateTime.MinValue, -1 or null mean no result. The
 * event tests start the shared scheduler and poll the flag for about two seconds, and TearDown
 * stops it.
 */
using System;
using NUnit.Framework;

using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Model.Tests
{
    /// <summary>
    /// This is a test class for SchedulerTest and is intended
    /// to contain all SchedulerTest Unit Tests
    ///</summary>
	[TestFixture]
	public class SchedulerTest : AutomateTestWithTW
	{
        /// <summary>
        /// Both jobs are created again in SetUp, so changes made to their schedules in one test do
        /// not carry over to the next.
        /// </summary>
        DownloadJob dj1 = null;
        DownloadJob dj2 = null;
		/// <summary>
		/// The scheduler that has the event handler attached. Only the event tests start it; the
		/// other tests use their own local Scheduler.
		/// </summary>
		Scheduler scheduler = null;
        /// <summary>
        /// Set by DownloadJobTriggered and read by the polling loops. SetUp resets it to false
        /// before each test.
        /// </summary>
        bool receivedDownloadJobTriggeredEvent;

        /// <summary>
        /// Ignores sender and e; only whether the event fired at all is checked.
        /// </summary>
        protected void DownloadJobTriggered(object sender, SchedulerEventArgs e)
        {
            this.receivedDownloadJobTriggeredEvent = true;
        }

        [Test]
        public void DownloadJobTriggeredEvent()
        {
            // With MinValue as the last completion, every scheduled time in the past is later than
            // the last run, so the job counts as overdue.
            this.dj1.DateLastCompleted = DateTime.MinValue;
            
            // The dates are arbitrary and the times are out of order on purpose. The
            // getClosestScheduledTime tests expect results on today's or yesterday's date, which
            // shows that only the time of day is used.
            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;
            
            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            // Enables only yesterday's weekday name, e.g. "Tuesday" when today is Wednesday.
            // Yesterday's 15:00, 15:15 and 15:30 are then in the past whatever the current clock
            // time.
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj1.Schedule.DaysEnabled = daysEnabled;
 
            AutomateClient.DownloadJobManager.addDownloadJob(this.dj1);

            // Start is called only after the job has been registered, so the first check the
            // scheduler makes can already find it.
            scheduler.Start();

            // Polls at most 20 times at 100 ms each, about 2 seconds, and stops early once the
            // flag is set.
            int i = 0;
            while (i < 20 && !this.receivedDownloadJobTriggeredEvent)
            {
                Log.logEvent("Waiting to receive DownloadJobTriggeredEvent");
                System.Threading.Thread.Sleep(100);
                i++;
            }

            // I can't control this test too well as to how long the DownloadJobTriggered event
            // will take to get triggered so I just need to loop around for 2 secs or less if possible
            Assert.IsTrue(this.receivedDownloadJobTriggeredEvent); 
        }

        [Test]
        public void getClosestScheduledTime_ScheduledTimesQueuedUp()
        {
            Scheduler schedulerTest = new Scheduler();

            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));

            // The last run is one day ago and the last completion two days ago, so the run after
            // the last completion is treated as still outstanding.
            DateTime dateLastRun = (DateTime.Now.Subtract(new TimeSpan(1,0,0,0)));
            DateTime dateLastCompleted = (DateTime.Now.Subtract(new TimeSpan(2,0,0,0)));
            DateTime returnDate = schedulerTest.getClosestScheduledDateTimeAfterLastRunPriorToNow(startTimes,
                dateLastRun, dateLastCompleted);

            DateTime now = DateTime.Now;
            DateTime expectedDateTime = new DateTime(now.Year, now.Month, now.Day, 15, 0, 0);

            // Expects yesterday at 15:00, the earliest of the three times of day, built from
            // today's date at 15:00 minus one day.
            Assert.AreEqual(expectedDateTime.Subtract(new TimeSpan(1,0,0,0)), returnDate);
        }

        [Test]
        public void getClosestScheduledTime_NoScheduledTimesQueuedUp()
        {
            Scheduler schedulerTest = new Scheduler();

            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));

            // This is the reverse of the previous test: the completion, one day ago, is newer than
            // the run, two days ago. The method is expected to find nothing and return
            // DateTime.MinValue.
            DateTime dateLastRun = DateTime.Now.Subtract(new TimeSpan(2,0,0,0));
            DateTime dateLastCompleted = DateTime.Now.Subtract(new TimeSpan(1,0,0,0));
            DateTime returnDate = schedulerTest.getClosestScheduledDateTimeAfterLastRunPriorToNow(startTimes,
                dateLastRun, dateLastCompleted);

            Assert.AreEqual(DateTime.MinValue, returnDate);
        }

        [Test]
        public void getFirstCheckedDateFromToday_TodayEnabled()
        {
            Scheduler schedulerTest = new Scheduler();
            
            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();		
            // Two days ago and today are both enabled. The expected result is today, so the
            // nearest enabled day counting back from today wins.
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(2,0,0,0))).DayOfWeek.ToString());
            daysEnabled.Add(DateTime.Today.DayOfWeek.ToString());

            DateTime returnDate = schedulerTest.getFirstCheckedDateFromToday(daysEnabled);

            DateTime now = DateTime.Now;
            // Compares only the long date strings, so the time of day of the returned value does
            // not matter.
            Assert.AreEqual(now.ToLongDateString(), returnDate.ToLongDateString());
        }

        [Test]
        public void getFirstCheckedDateFromToday_YesterdayEnabled()
        {
            Scheduler schedulerTest = new Scheduler();

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();		
            // Only yesterday is enabled, so counting back from today has to reach one day earlier.
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());

            DateTime returnDate = schedulerTest.getFirstCheckedDateFromToday(daysEnabled);

            string expectedDate = (DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).ToLongDateString();
            string actualDate = returnDate.ToLongDateString();

            Assert.AreEqual(expectedDate, actualDate);
        }

        [Test]
        public void getFirstCheckedDateFromToday_NoneEnabled()
        {
            Scheduler schedulerTest = new Scheduler();

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();		
            // An empty list of days gives DateTime.MinValue and no exception.
            DateTime returnDate = schedulerTest.getFirstCheckedDateFromToday(daysEnabled);
            Assert.AreEqual(DateTime.MinValue, returnDate);
        }

        [Test]
        public void getFirstCheckedDateFromToday_SixDaysAgoEnabled()
        {
            Scheduler schedulerTest = new Scheduler();

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();		
            // Six days back is the farthest match inside one week, which checks that the search
            // covers the whole week counting back from today.
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(6,0,0,0))).DayOfWeek.ToString());

            DateTime returnDate = schedulerTest.getFirstCheckedDateFromToday(daysEnabled);

            string expectedDate = (DateTime.Now.Subtract(new TimeSpan(6,0,0,0))).ToLongDateString();
            string actualDate = returnDate.ToLongDateString();

            Assert.AreEqual(expectedDate, actualDate);
        }

        [Test]
        public void getDownloadJobAge_ValidTimeToRun()
        {
            Scheduler schedulerTest = new Scheduler();

            // Never completed, with yesterday enabled, so at least one scheduled time is due. Any
            // value of 0 or more is accepted, because the exact age depends on the current time.
            this.dj1.DateLastCompleted = DateTime.MinValue;
            
            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            string day = (DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString();
            daysEnabled.Add(day);
            this.dj1.Schedule.DaysEnabled = daysEnabled;
 
            int jobAge = schedulerTest.getDownloadJobAge(this.dj1);

            Assert.IsTrue(jobAge > -1);
        }

        [Test]
        public void getDownloadJobAge_NoValidTimesToRun()
        {
            Scheduler schedulerTest = new Scheduler();

            // Completed just now, so every scheduled time from yesterday is older than the last
            // completion. The expected age is -1, meaning nothing is due.
            this.dj1.DateLastCompleted = DateTime.Now;
            
            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj1.Schedule.DaysEnabled = daysEnabled;
 
            int jobAge = schedulerTest.getDownloadJobAge(this.dj1);

            Assert.AreEqual(-1, jobAge);
        }

        [Test]
        public void getNextDownloadJobToRun_NoJobs()
        {
            Scheduler schedulerTest = new Scheduler();

            // Checks first that the manager's list is empty, so the null result comes from having
            // no jobs rather than from filtering.
            Assert.AreEqual(0, AutomateClient.DownloadJobManager.DownloadJobs.Count); 
            DownloadJob downloadJobToRun = schedulerTest.getNextDownloadJobToRun(); 
            Assert.IsNull(downloadJobToRun);
        }

        [Test]
        public void getNextDownloadJobToRun_SameJobsWithNoQueuedTimes()
        {
            Scheduler schedulerTest = new Scheduler();

            this.dj1.DateLastCompleted = DateTime.Now;
            
            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj1.Schedule.DaysEnabled = daysEnabled;
 
            // Adds the same job twice directly to DownloadJobs. Duplicate entries with nothing due
            // still give null.
            AutomateClient.DownloadJobManager.DownloadJobs.Add(this.dj1);
            AutomateClient.DownloadJobManager.DownloadJobs.Add(this.dj1);
            DownloadJob downloadJobToRun = schedulerTest.getNextDownloadJobToRun();

            Assert.IsNull(downloadJobToRun);
        }

        [Test]
        public void getNextDownloadJobToRun_DifferentJobsWithNoQueuedTimes()
        {
            // Jobs are added to the downloadJobManager.
            // The start times are somewhat arbitrarily chosen
            // - shouldn't be seen as any way special.

            Scheduler schedulerTest = new Scheduler();

            // Both jobs are marked completed now, and their times fall yesterday at 15:xx and
            // 17:xx. Neither job is due, so null is expected.
            this.dj1.DateLastCompleted = DateTime.Now;
            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;
            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj1.Schedule.DaysEnabled = daysEnabled;

            this.dj2.DateLastCompleted = DateTime.Now;
            System.Collections.ArrayList st2times = new System.Collections.ArrayList();		
            st2times.Add(new DateTime(2004, 10, 26, 17, 15, 0));
            st2times.Add(new DateTime(2004, 10, 26, 17, 0, 0));
            st2times.Add(new DateTime(2004, 10, 26, 17, 30, 0));
            this.dj2.Schedule.StartTimes = st2times;
            System.Collections.ArrayList enabled2days = new System.Collections.ArrayList();	
            enabled2days.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj2.Schedule.DaysEnabled = enabled2days;
 
            AutomateClient.DownloadJobManager.DownloadJobs.Add(this.dj1);
            AutomateClient.DownloadJobManager.DownloadJobs.Add(this.dj2);

            DownloadJob downloadJobToRun = schedulerTest.getNextDownloadJobToRun();
            Assert.IsNull(downloadJobToRun);
        }

        [Test]
        public void getNextDownloadJobToRun_SameJobsWithQueuedTimes()
        {
            Scheduler schedulerTest = new Scheduler();

            // Never completed, so the job is due. Even though it is listed twice, that same
            // instance is expected back.
            this.dj1.DateLastCompleted = DateTime.MinValue;
            
            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj1.Schedule.DaysEnabled = daysEnabled;
 
            AutomateClient.DownloadJobManager.DownloadJobs.Add(this.dj1);
            AutomateClient.DownloadJobManager.DownloadJobs.Add(this.dj1);
            DownloadJob downloadJobToRun = schedulerTest.getNextDownloadJobToRun();

            Assert.AreEqual(this.dj1, downloadJobToRun);
        }

        [Test]
        public void getNextDownloadJobToRun_DifferentJobsWithQueuedTimes()
        {
            Scheduler schedulerTest = new Scheduler();

            // Both jobs are never completed and both use yesterday. dj1's times are two hours
            // earlier than dj2's, and dj1 is the job expected back.
            this.dj1.DateLastCompleted = DateTime.MinValue;
            
            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj1.Schedule.DaysEnabled = daysEnabled;
 
            this.dj2.DateLastCompleted = DateTime.MinValue;
            
            System.Collections.ArrayList startTimes2 = new System.Collections.ArrayList();		
            startTimes2.Add(new DateTime(2004, 10, 26, 17, 15, 0));
            startTimes2.Add(new DateTime(2004, 10, 26, 17, 0, 0));
            startTimes2.Add(new DateTime(2004, 10, 26, 17, 30, 0));
            this.dj2.Schedule.StartTimes = startTimes2;

            System.Collections.ArrayList daysEnabled2 = new System.Collections.ArrayList();
            daysEnabled2.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj2.Schedule.DaysEnabled = daysEnabled2;
            
            AutomateClient.DownloadJobManager.DownloadJobs.Add(this.dj1);
            AutomateClient.DownloadJobManager.DownloadJobs.Add(this.dj2);

            DownloadJob downloadJobToRun = schedulerTest.getNextDownloadJobToRun();

            Assert.AreEqual(this.dj1, downloadJobToRun);
        }

		[Test]
		public void start()
		{
			// Makes no assertion. It passes as long as Start does not throw on the test thread
			// during the one-second wait.
			this.scheduler.Start();

            // I can't control this test too well as to how long the job
            // will take to get triggered so I just gotta sleep for
            // a few seconds if I can.
			System.Threading.Thread.Sleep(1000);
		}

		[Test]
        public void getNextDownloadJobToRun_DownloadJobWithNoDaysEnabled()
		{
            Scheduler schedulerTest = new Scheduler();

            this.dj1.DateLastCompleted = DateTime.MinValue;
            
            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;

            // No days are enabled, so the job is never due, even though it has never completed and
            // has start times.
            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            this.dj1.Schedule.DaysEnabled = daysEnabled;

            AutomateClient.DownloadJobManager.addDownloadJob(this.dj1);

            //We will get nothing back at all
            DownloadJob downloadJob = schedulerTest.getNextDownloadJobToRun();
			Assert.AreEqual(null, downloadJob);            
		}

        [Test]
        public void CannotTriggerDownloadJobWhenStateIsBusy()
        {
            this.dj1.DateLastCompleted = DateTime.MinValue;

            System.Collections.ArrayList startTimes = new System.Collections.ArrayList();		
            startTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 0, 0));
            startTimes.Add(new DateTime(2004, 10, 26, 15, 30, 0));
            this.dj1.Schedule.StartTimes = startTimes;

            System.Collections.ArrayList daysEnabled = new System.Collections.ArrayList();
            daysEnabled.Add((DateTime.Now.Subtract(new TimeSpan(1,0,0,0))).DayOfWeek.ToString());
            this.dj1.Schedule.DaysEnabled = daysEnabled;

            AutomateClient.DownloadJobManager.addDownloadJob(this.dj1);

            // Sets the shared application state to BUSY before Start. The job is otherwise set up
            // just like in DownloadJobTriggeredEvent, where it does fire.
            IxneLia.SharedCodeCS.Util.IxneLiaApplication.State = IxneLia.SharedCodeCS.Util.IxneLiaApplication.ApplicationState.BUSY;
            scheduler.Start();

            int i = 0;
            // Waits the same 2 seconds as the positive test. Here the flag is expected to stay
            // false for the whole window.
            while (i < 20 && !this.receivedDownloadJobTriggeredEvent)
            {
                Log.logEvent("Waiting to receive DownloadJobTriggeredEvent");
                System.Threading.Thread.Sleep(100);
                i++;
            }

            // I can't control this test too well as to how long we wait for the DownloadJobTriggered event
            // ...but since the application state is busy, it meant that a DownloadJobTriggered wouldn't have fired.
            Assert.IsFalse(this.receivedDownloadJobTriggeredEvent); 
        }

		[SetUp]
		public override void SetUp()
		{
			base.SetUp();

            this.dj1 = new DownloadJob();
			// Schedules are enabled here so that each test only has to set times, days and
			// completion date.
			this.dj1.Schedule.Enabled = true;
		    this.dj2 = new DownloadJob();
			this.dj2.Schedule.Enabled = true;
			this.scheduler = new Scheduler();

            // The flag is reset before the handler is attached, so no event from an earlier test
            // can already be counted.
            this.receivedDownloadJobTriggeredEvent = false;
            this.scheduler.DownloadJobTriggered += new Scheduler.DownloadJobTriggeredEventHandler(this.DownloadJobTriggered);
		}

		[TearDown]
		public override void TearDown()
		{
			 base.TearDown();
             // Any exception from Stop is thrown away, so TearDown completes whether or not this
             // scheduler was started.
             try
             {
                this.scheduler.Stop();
             }
             catch(Exception)
             {
             }
		}
	}
}
