/*
 * Holds when a download job may run: an enabled flag, the weekday names it may run on and its
 * daily start times. getAttributes and setAttributes turn the two lists into comma-delimited
 * strings and back, and Clone gives the copy its own lists.
 */
using System;
using System.Collections;
using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Model
{
    public class Schedule :IPersistable ,System.ICloneable
    {
        private bool enabled = false;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Weekday names are stored as strings, and the scheduler matches them against
        /// DayOfWeek.ToString(), e.g. "Monday".
        /// </summary>
        private ArrayList daysEnabled = new ArrayList();

        public ArrayList DaysEnabled
        {
            get { return daysEnabled; }
            set { daysEnabled = value; }
        }

        /// <summary>
        /// Holds DateTime values, of which the scheduler uses only the hour, minute and second.
        /// </summary>
        private ArrayList startTimes = new ArrayList();

        public ArrayList StartTimes
        {
            get { return startTimes; }
            set { startTimes = value; }
        }

        private DownloadJob downloadJob = null;

        public DownloadJob DownloadJob
        {
            get { return downloadJob; }
            set { downloadJob = value; }
        }

        /// <summary>
        /// The download job is not written out, only the flag and the two lists.
        /// </summary>
        public Hashtable getAttributes()
        {
            Hashtable attributes = new Hashtable();

            attributes.Add("Enabled", Enabled);
            attributes.Add("DaysEnabled", CollectionUtil.GetDelimitedString(DaysEnabled, ","));
            attributes.Add("StartTimes", CollectionUtil.GetDelimitedString(StartTimes, ","));

            return attributes;
        }

        public void setAttributes(System.Collections.Hashtable ht)
        {
            Enabled = Convert.ToBoolean(ht["Enabled"]);
            StringTokenizer strTok = new StringTokenizer(Convert.ToString(ht["DaysEnabled"]), ",");
            string token;
            // Tokens are appended to the current lists, which are not cleared first.
            while ((token = strTok.NextToken()) != null)
            {
                DaysEnabled.Add(token);
            }
            strTok = new StringTokenizer(Convert.ToString(ht["StartTimes"]), ",");
            while ((token = strTok.NextToken()) != null)
            {
                StartTimes.Add(System.DateTime.Parse(token));
            }
        }
        public object Clone() {
            // ArrayList.Clone is shallow, so the copy shares the DownloadJob reference and the
            // list elements but not the lists themselves.
            Schedule newSchedule = (Schedule)this.MemberwiseClone();
            newSchedule.DaysEnabled = (System.Collections.ArrayList)this.DaysEnabled.Clone();
            newSchedule.StartTimes = (System.Collections.ArrayList)this.StartTimes.Clone();
            return newSchedule;
        }

        public Schedule()
        {
        }

    }
}
