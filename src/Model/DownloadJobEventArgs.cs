/*
 * Event data for a download job: either a batch with a flag for running its task list, or the
 * exception that stopped the job.
 */
using System;

namespace Automate.Model
{
	public class DownloadJobEventArgs : EventArgs
	{
		public Batch batch = null;
		public bool runAssociatedTaskList;
		public Exception exception = null;

		public DownloadJobEventArgs(bool runAssociatedTaskList)
		{
			this.runAssociatedTaskList = runAssociatedTaskList;
		}

		public DownloadJobEventArgs(bool runAssociatedTaskList, Batch batch)
		{
			this.runAssociatedTaskList = runAssociatedTaskList;
			this.batch = batch;
		}

		public DownloadJobEventArgs(Exception e)
		{
			exception = e;
		}
	}
}
