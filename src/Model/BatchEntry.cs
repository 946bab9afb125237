using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Xml.Serialization;

namespace Automate.Model
{
	/// <summary>
	/// Carries the task concerned, which is null for Started; the exception is set only when a task
	/// threw.
	/// </summary>
	public class BatchEntryEventArgs: EventArgs
	{
		public Task task=null;
		public Exception exception=null;

		public BatchEntryEventArgs(Task task, Exception e)
		{
			this.task=task;
			this.exception=e;
		}

		public BatchEntryEventArgs(Task task)
		{
			this.task=task;
		}
	}

	/// <summary>A BatchEntry represents an entry in an Automate batch that runs one task list on a
	/// single report.</summary>
	public class BatchEntry
	{
		#region Events

		#region Started

		public delegate void StartedEventHandler(object sender, BatchEntryEventArgs e);
		public event StartedEventHandler Started;

		public virtual void OnStarted(BatchEntryEventArgs e)
		{
			if(Started!=null)
				Started(this, e);
		}

		#endregion

		#region Changed

		public delegate void ChangedEventHandler(object sender, BatchEntryEventArgs e);
		public event ChangedEventHandler Changed;

		public virtual void OnChanged(BatchEntryEventArgs e)
		{
			if(Changed!=null)
				Changed(this, e);
		}

		#endregion

		#region Completed

		public delegate void CompletedEventHandler(object sender, BatchEntryEventArgs e);
		public event CompletedEventHandler Completed;
		
		public virtual void OnCompleted(BatchEntryEventArgs e)
		{
			if(Completed!=null)
				Completed(this, e);
		}

		#endregion

		#region Failed

		public delegate void FailedEventHandler(object sender, BatchEntryEventArgs e);
		public event FailedEventHandler Failed;
		
		public virtual void OnFailed(BatchEntryEventArgs e)
		{
			if(Failed!=null)
				Failed(this, e);
		}
		#endregion
		#endregion

		#region Properties
		Report report=null;

		public Report Report
		{
			get{return report;}
		}

		bool selected=false;
		public bool Selected
		{
			get{return selected;}
			set{selected=value;}
		}

		string filename=null;
		public string Filename
		{
			get { return filename; }
			set { filename=value; }
		}

		/// <summary>if tasklist ran successfull for this report.</summary>
		private TaskListSuccessfullAnswer taskListSuccessfull=TaskListSuccessfullAnswer.Undetermined;
		public TaskListSuccessfullAnswer TaskListSuccessfull
		{
			get{return taskListSuccessfull;}
			set{taskListSuccessfull=value;}
		}
		/// <summary>To yes if tasklist ran successfull, no if not, undetermined is it's ehm, undetermined.</summary>
		public enum TaskListSuccessfullAnswer{
			/// <summary>
			/// Starts as Undetermined, and runTaskList never sets it.
			/// </summary>
			Yes,              		No,						Undetermined
		}

		/// <summary>current status of the task (searcing...20%, replacing ...89% etc.)</summary>
		private string statusOfTask="";
		public string StatusOfTask
		{
			get{return statusOfTask;}
			set{statusOfTask=value;}
		}

		#endregion

		/// <summary>Constructs a BatchEntry object.</summary>
		/// <param name="report">The report to be acted on.</param>
		public BatchEntry(Report report)
		{
			this.report=report;
		}

		/// <summary>Runs the tasks of the task list on this entry, one after another, until a task fails
		/// or the task list stops running.</summary>
		/// <param name="taskList">The task list to be performed on the report.</param>
		/// <returns>False if a task failed.</returns>
		[ObfuscationAttribute(Exclude=true)]
		public bool runTaskList( TaskList taskList)
		{
			// Started carries no task, since none has been picked yet.
			OnStarted(new BatchEntryEventArgs(null));

			Task task=null;
			bool bTaskFailed = false;
		
			try
			{
				IEnumerator taskEnum=taskList.Tasks.GetEnumerator();
				// Checked before each task, so a failed task or a task list leaving Running skips
				// all remaining tasks.
				while(!bTaskFailed && taskList.State==TaskList.States.Running && taskEnum.MoveNext())
				{
					task=(Task) taskEnum.Current;
					OnChanged(new BatchEntryEventArgs(task));
					try
					{
						task.runOnEntry(this);
					}
					catch(Exception e)
					{
						// The task's exception is absorbed here, so the caller gets false instead
						// of an exception.
						bTaskFailed=true;
						OnFailed(new BatchEntryEventArgs(task, e));
					}
				}
				// Also fires after a failure or an early stop; task is the last one tried, or null
				// if none ran.
				OnCompleted(new BatchEntryEventArgs(task));
			}
			catch(Exception e)
			{
				// Reached when enumerating or an event handler throws; no exception is passed to
				// Failed and the error propagates.
				OnFailed(new BatchEntryEventArgs(task));
				throw e;
			}
			return !bTaskFailed;
		}
	}
}
