/*
 * A task that always fails. Running it throws "Simulated failure", its attribute methods throw
 * too, and Clone returns a fresh instance.
 */
using System;
using System.Collections;

namespace Automate.Model
{
	/// <summary>
	/// Summary description for FailTask.
	/// </summary>
	public class FailTask : Task
	{
		public override string ToString()
		{
			return "Fail Task";
		}

		public override void runImpl(BatchEntry batchEntry)
		{
			throw new Exception("Simulated failure");
		}

		public override Hashtable getAttributes()
		{
			throw new Exception("Not implemented");
		}

		public override void setAttributes(Hashtable ht)
		{
			throw new Exception("Not implemented");
		}

		public override object Clone()
		{
			return new FailTask();
		}
	}
}
