/*
 * Picks the most overdue download job and starts it. Each DoLoop pass ranks every job by
 * getDownloadJobAge, which is the minutes since its earliest scheduled start after its last
 * completion and before now. That start is looked for on one date only: today if enabled,
 * otherwise the nearest enabled day in the past six. The chosen job is announced through
 * DownloadJobTriggered and run, but only while the application is idle.
 */
using System;
using System.Collections;

using IxneLia.SharedCodeCS.Util;

namespace Automate.Model
{
    public class SchedulerEventArgs : EventArgs
    {
        public DownloadJob downloadJob = null;
        public SchedulerEventArgs(DownloadJob downloadJob)
        {
            this.downloadJob = downloadJob;
        }
    }

    public class Scheduler : LoopingThread
    {
        #region events

        public delegate void DownloadJobTriggeredEventHandler(object sender, SchedulerEventArgs e);
        public event DownloadJobTriggeredEventHandler DownloadJobTriggered;

        public virtual void OnDownloadJobTriggered(SchedulerEventArgs e)
        {
            if (DownloadJobTriggered != null)
            {
                DownloadJobTriggered(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Returns today if its weekday name is listed, otherwise the closest earlier enabled day
        /// within six days, keeping the current time of day, or DateTime.MinValue if no day
        /// matches.
        /// </summary>
        public DateTime getFirstCheckedDateFromToday(ArrayList daysEnabled)
        {
            DateTime dateOfWeek = DateTime.MinValue;

            //is today's checkbox checked?
            if (daysEnabled.Contains(DateTime.Now.DayOfWeek.ToString()))
            {
                dateOfWeek = DateTime.Now;
            }
            else
            {
                //look for any day checked within a week prior to today
                for (int i = 1; i <= 6; i++)
                {
                    // The MinValue check keeps the first match, so the nearest day wins: on a
                    // Wednesday with Monday and Tuesday enabled, i=1 picks Tuesday and Monday at
                    // i=2 is ignored.
                    if ((daysEnabled.Contains(DateTime.Now.Subtract(new TimeSpan(i, 0, 0, 0)).DayOfWeek.ToString())
                        && ((dateOfWeek.CompareTo(DateTime.MinValue))==0)))
                    {
                        //today's date was not selected, the dates prior to 6 days before the 
                        //present day will be ignored. 
                        dateOfWeek = DateTime.Now.Subtract(new TimeSpan(i, 0, 0, 0));
                    }
                }
            }
            return dateOfWeek;
        }

        private DateTime getNextRunDateTime(DownloadJob dj)
        {
            DateTime closestNextRunDateTime = DateTime.MinValue;
           
            // If today is enabled, only today's start times are checked, even when all of them are
            // still ahead.
            DateTime dt = getFirstCheckedDateFromToday(dj.Schedule.DaysEnabled);
            if (dt.CompareTo(DateTime.MinValue)!=0){
                closestNextRunDateTime = getClosestScheduledDateTimeAfterLastRunPriorToNow(dj.Schedule.StartTimes, dt, dj.DateLastCompleted);
            }

           return closestNextRunDateTime;
        }

        /// <summary>
        /// Places each start time's time of day on the given date, keeps candidates strictly after
        /// lastRun and strictly before now, and returns the earliest. With lastRun 08:00, now 12:00
        /// and times 07:00, 09:00 and 11:00, it returns 09:00, and it returns MinValue if none
        /// qualifies.
        /// </summary>
        public DateTime getClosestScheduledDateTimeAfterLastRunPriorToNow(ArrayList startTimes, DateTime dateOfWeek, DateTime lastRun)
        {
            DateTime closestStartTime = DateTime.MinValue;
            foreach (DateTime time in startTimes)
            {
                DateTime currentTimeCandidate = new DateTime(dateOfWeek.Year, 
                    dateOfWeek.Month, 
                    dateOfWeek.Day, 
                    time.Hour, 
                    time.Minute, 
                    time.Second);

                if ( (lastRun.CompareTo(currentTimeCandidate) < 0) &&
                     (currentTimeCandidate.CompareTo(DateTime.Now) < 0)) {
                       if (
                            (closestStartTime.CompareTo(DateTime.MinValue) == 0) ||
                             currentTimeCandidate.CompareTo(closestStartTime) < 0
                           ) 
                        {
                            closestStartTime = currentTimeCandidate;
                        }
                }
            }

            return closestStartTime;
        }

        /// <summary>
        /// Returns -1 when the schedule is disabled or nothing is due, otherwise the minutes since
        /// the due time rounded by Convert.ToInt32, e.g. due 09:00 at 12:00 gives 180.
        /// </summary>
        public int getDownloadJobAge(DownloadJob dj)
        {
            int age = -1;

            if (!dj.Schedule.Enabled)
                age = -1;
            else
            {
                DateTime nextRun = getNextRunDateTime(dj);
                if (nextRun.CompareTo(DateTime.MinValue) == 0)
                    age = -1;
                else
                {
                    TimeSpan timeSpan = DateTime.Now.Subtract(nextRun);

                    age = Convert.ToInt32(timeSpan.TotalMinutes);
                }

            }

            return age;
        }

        public DownloadJob getNextDownloadJobToRun()
        {
            DownloadJob djToRun = null;
            int ageOfDownloadJob = -1, closestAge = -1;
            foreach (DownloadJob dj in AutomateClient.DownloadJobManager.DownloadJobs)
            {
                ageOfDownloadJob = getDownloadJobAge(dj);
                // Only ages above zero count, so a run due under about half a minute ago waits for
                // a later pass. The largest age wins, and a tie keeps the earlier job.
                if ((ageOfDownloadJob > 0) && ageOfDownloadJob > closestAge)
                {
                    djToRun = dj;
                    closestAge = ageOfDownloadJob;
                }
            }

            return djToRun;
        }

        public override bool DoLoop()
        {
            DownloadJob djToRun = getNextDownloadJobToRun();
            // The event fires before run(true), so subscribers hear of the job before it starts,
            // and true is returned only when a job was run.
            if ((djToRun!=null) &&
                (IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
                ) {

                //fire the event to the subscribers
                OnDownloadJobTriggered(new SchedulerEventArgs(djToRun));
                djToRun.run(true);
                return true;
            }
            return false;
        }

        public enum SchedulerState { Paused, Running };

        public void stopMe()
        {
            this.Stop(false);
        }
        public void startMe(){
            this.Start();
        }

    }
}
