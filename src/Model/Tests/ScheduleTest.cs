using System;
using NUnit.Framework;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Model.Tests
{
    /// <summary>
    /// This is a test class for ScheduleTest and is intended
    /// to contain all ScheduleTest Unit Tests
    ///</summary>
	[TestFixture]
	public class ScheduleTest
	{
        [Test]
        public void IPersistable_EmptyProperty()
        {
            System.Collections.Hashtable parameters = new System.Collections.Hashtable();
            Schedule schedule = new Schedule();
            // An empty hash should leave every default in place: disabled, no days, no start
            // times.
            schedule.setAttributes(parameters);

            Assert.IsFalse(schedule.Enabled);

            Assert.AreEqual(0,schedule.DaysEnabled.Count);
            Assert.AreEqual(0,schedule.StartTimes.Count);
            
            // In this technique of testing getAttributes, if an attribute was set
            // that had no corresponding key in the parameters hash, it would still function
            // as in pass.  This mechanism only tests the hash to see if it is still empty...
            NUnitUtil.AssertEqualsAsString(parameters, schedule.getAttributes());
        } 

        [Test]
        public void IPersistable()
        {
            System.Collections.Hashtable parameters = new System.Collections.Hashtable();
            Schedule schedule = new Schedule();

            DateTime firstStartTime = new DateTime(2004, 10, 26, 15, 15, 0);
            DateTime secondStartTime = new DateTime(2004, 10, 26, 15, 14, 0);
            
            parameters.Add("Enabled", "True");
            parameters.Add("DaysEnabled", "Monday,Wednesday");
            // Start times are stored as one comma-joined string of DateTime.ToString values, so
            // the round trip depends on the current culture's date format.
            parameters.Add("StartTimes", firstStartTime.ToString() + "," + secondStartTime.ToString());
 
            schedule.setAttributes(parameters);

            Assert.IsTrue(schedule.Enabled);
            Assert.AreEqual("Monday", (string)schedule.DaysEnabled[0]);
            Assert.AreEqual("Wednesday", (string)schedule.DaysEnabled[1]);
            Assert.AreEqual(firstStartTime, (DateTime)schedule.StartTimes[0]);
            Assert.AreEqual(secondStartTime, (DateTime)schedule.StartTimes[1]);
   
            // Round trip: getAttributes must give back the same string values that were loaded.
            NUnitUtil.AssertEqualsAsString(parameters, schedule.getAttributes());
        }

        [Test]
        public void ICloneable()
        {
            Schedule schedule = new Schedule();
            schedule.DaysEnabled.Add("monday");
            schedule.StartTimes.Add(new DateTime(2004, 10, 26, 15, 15, 0));
            Schedule cloneSchedule = (Schedule)schedule.Clone();

            // Clone must return a separate object with its own lists, not shared references.
            Assert.IsFalse(schedule.Equals(cloneSchedule));
            Assert.IsFalse(schedule.DaysEnabled.Equals(cloneSchedule.DaysEnabled));

            // Changing the original's entry after cloning must not show up in the clone.
            schedule.DaysEnabled[0] = "tuesday";
            Assert.IsFalse(schedule.DaysEnabled[0].Equals(cloneSchedule.DaysEnabled[0]));

            Assert.IsFalse(schedule.StartTimes.Equals(cloneSchedule.StartTimes));
            DateTime date = ((DateTime)schedule.StartTimes[0]).AddDays(1); // add a day
            schedule.StartTimes[0] = date;
            // The clone keeps the 26th while the original moves to the 27th, which shows the start
            // times were copied.
            Assert.AreEqual(26, ((DateTime)cloneSchedule.StartTimes[0]).Day);
            Assert.AreEqual(27, ((DateTime)schedule.StartTimes[0]).Day);
        }
	}
}
