/*
 * Abstract base for a step run on a batch entry. runOnEntry hands the entry to runImpl, and
 * subclasses supply the ToString name, Hashtable persistence and Clone; TaskList points at the
 * owning list.
 */
using System;
using System.Collections;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Model
{
	/// <summary>
	/// Summary description for Task.
	/// </summary>
	public abstract class Task : IPersistable, ICloneable
	{
		private TaskList taskList = null;

		public TaskList TaskList
		{
			get { return taskList; }
			set { taskList = value; }
		}

		public void runOnEntry(BatchEntry batchEntry)
		{
			runImpl(batchEntry);
		}

		public abstract void runImpl(BatchEntry batchEntry);

		public abstract override string ToString();
		public abstract Hashtable getAttributes();
		public abstract void setAttributes(Hashtable ht);
		public abstract object Clone();
	}
}
