/*
 * A Task that only sleeps SleepMillis milliseconds each time runImpl is called; its one setting
 * round-trips through the attribute hashtable and is copied by Clone.
 */
using System;
using System.Collections;
using System.Threading;

namespace Automate.Model {
	public class TestTask : Task {
		public int SleepMillis {
			get { return sleepMillis; }
			set { sleepMillis = value; }
		}
		private int sleepMillis = 0;

		public override string ToString() {
			return "Test";
		}
		
		public override void runImpl(BatchEntry batchEntry) {
			Thread.Sleep(sleepMillis);
		}

		public override Hashtable getAttributes() {
			Hashtable ht = new Hashtable();
			ht.Add("SleepMillis", SleepMillis);
			return ht;
		}

		public override void setAttributes(Hashtable ht) {
			// A missing key yields null, which Convert.ToInt32 turns into 0.
			SleepMillis = Convert.ToInt32(ht["SleepMillis"]);
		}
		public override object Clone() {
			TestTask newTask = new TestTask();
			newTask.sleepMillis = this.sleepMillis;
			return newTask;
		}
	}
}
