/*
 * Runs an ordered list of tasks against the selected entries of a batch and reports the outcome
 * through events, log lines and optional mail. runOnSelected lets a run start only when the owning
 * TaskListManager reports none in progress, then extracts temporary reports, sorts the batch,
 * prints a cover sheet and hands each selected entry this list via runTaskList. It then prints a
 * summary sheet, mails, and raises Completed or Cancelled, or Failed on any exception. Its finally
 * block resets state, progress, the manager's counter and the temporary reports. cancel() only
 * sets a flag that the entry loop checks, and Clone builds a copy detached from any manager.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Security.Cryptography;

using IxneLia.WordController;
using IxneLia.SharedCode;

using Automate.Model;

using IxneLia.SharedCodeCS.Util;

namespace Automate.Model
{
	public class TaskList : ICloneable
	{
		#region Enums
		
		// task list state
		public enum States
		{
			/// <summary>
			/// Idle is the state outside a run, and runOnSelected sets Running at its start and
			/// Idle again in its finally block.
			/// </summary>
			Idle,
			Running,
			/// <summary>
			/// Set by cancel(); the entry loop stops before the next entry, but the summary sheet
			/// is still printed.
			/// </summary>
			Cancelling
		}

		#endregion
		
		#region Constructor

		public TaskList()
		{
		}

		#endregion

		#region Properties
		
		public TaskListManager TaskListManager 
		{
			get { return taskListManager; }
			set	{ taskListManager = value; }
		}

		public string Name 
		{
			get { return name; }
			// The duplicate check runs only while a manager is attached, so a list with no manager
			// accepts any comma-free name.
			set 
			{ 
				// make sure name doesnt contain a comma
				if (value.IndexOf(",") != -1)
				{
					throw new Exception("Commas are not allowed in TaskList names.");
				}

				// make sure that the taskList doesnt already exist
				for (int i = 0; taskListManager != null && i < taskListManager.TaskLists.Count; i++)
					if (((TaskList)taskListManager.TaskLists[i]).Name.Equals(value))
						throw new Exception("Cannot set TaskList name, name is already in use");

				name = value; 
			}
		}

		public string EmailAddressOnSuccess 
		{
			get { return emailAddressOnSuccess; }
			set	{ emailAddressOnSuccess = value; }
		}

		public string EmailAddressOnFailure 
		{
			get { return emailAddressOnFailure; }
			set	{ emailAddressOnFailure = value; }
		}

		public SortCriteria SortCriteria 
		{
			get { return sortCriteria; }
			set { sortCriteria = value; }
		}

		/// <summary>
		/// Returns the live list, so changes made through it skip addTask's duplicate check and
		/// back-reference assignment.
		/// </summary>
		public ArrayList Tasks 
		{
			get { return tasks; }
		}

		public States State 
		{
			get { return state; }
			set { state = value; }
		}

		/// <summary>
		/// Fraction of selected entries that succeeded during a run; set to 1 when any run ends,
		/// whatever the result.
		/// </summary>
		public float Progress
		{
			get { return progress; }
		}

		public int BatchEntriesCompleted
		{
			get { return batchEntriesCompleted; }
		}

		public int BatchEntriesFailed
		{
			get { return batchEntriesFailed; }
		}
		
		public DownloadJob DownloadJobThatTriggeredRun
		{
			get	{ return downloadJobThatTriggeredRun; }
		}

		public DateTime DateLastStarted
		{
			get { return dateLastStarted; }
		}

		public DateTime DateLastCompleted
		{
			get { return dateLastCompleted; }
		}

		/// <summary>
		/// Shared by every TaskList and passed to the batch when it extracts its temporary reports.
		/// </summary>
		public static string BatchTempDirectory
		{
			get { return batchTempDirectory; }
			set { batchTempDirectory = value; }
		}

		/// <summary>
		/// Drawn from the shared Random when the object is built; Clone copies it through
		/// MemberwiseClone, so a clone keeps the same id.
		/// </summary>
		public int UniqueId
		{
			get { return uniqueId; }
		}

		#endregion

		#region Events

		public delegate void StartedEventHandler(object sender, TaskListEventArgs e);
		public event StartedEventHandler Started;

		protected virtual void OnTaskListStarted(TaskListEventArgs e)
		{
			if (Started != null)
				Started(this, e);
		}

		public delegate void CompletedEventHandler(object sender, TaskListEventArgs e);
		public event CompletedEventHandler Completed;

		protected virtual void OnTaskListCompleted(TaskListEventArgs e)
		{
			if (Completed != null)
				Completed(this, e);
		}

		public delegate void CancelledEventHandler(object sender, TaskListEventArgs e);
		public event CancelledEventHandler Cancelled;

		protected virtual void OnTaskListCancelled(TaskListEventArgs e)
		{
			if (Cancelled != null)
				Cancelled(this, e);
		}

		public delegate void FailedEventHandler(object sender, TaskListEventArgs e);
		public event FailedEventHandler Failed;

		protected virtual void OnTaskListFailed(TaskListEventArgs e)
		{
			if (Failed != null)
				Failed(this, e);
		}

		public delegate void SortCompletedEventHandler(object sender, TaskListEventArgs e);
		public event SortCompletedEventHandler SortCompleted;
		protected virtual void OnTaskListSortCompleted(TaskListEventArgs e)
		{
			if (SortCompleted != null)
				SortCompleted(this, e);
		}

		public delegate void PrintCoverSheetStartedEventHandler(object sender, TaskListEventArgs e);
		public event PrintCoverSheetStartedEventHandler PrintCoverSheetStarted;
		protected virtual void OnTaskListPrintCoverSheetStarted(TaskListEventArgs e)
		{
			if (PrintCoverSheetStarted != null)
				PrintCoverSheetStarted(this, e);
		}

		public delegate void PrintSummarySheetStartedEventHandler(object sender, TaskListEventArgs e);
		public event PrintSummarySheetStartedEventHandler PrintSummarySheetStarted;
		protected virtual void OnTaskListPrintSummarySheetStarted(TaskListEventArgs e)
		{
			if (PrintSummarySheetStarted != null)
				PrintSummarySheetStarted(this, e);
		}

		#endregion

		#region Methods

		public void clearTasks() 
		{
			tasks.Clear();
		}

		/// <summary>
		/// Takes effect only between entries: the entry in progress finishes before the loop sees
		/// the new state.
		/// </summary>
		public void cancel() 
		{
			state = TaskList.States.Cancelling;
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Used as the denominator for Progress during a run.
		/// </summary>
		public int getNumSelectedEntries(Batch batch) 
		{
			int result = 0;
			foreach (BatchEntry be in batch.BatchEntries)
				if (be.Selected)
					result++;
			return result;
		}

		public void runOnSelected(Batch batch, DownloadJob downloadJob)
		{
			BatchEntry batchEntry;

			Log.logEvent("Starting Task List " + Name + " with a Download Job (" + (downloadJob != null) + ")"); 
			
			downloadJobThatTriggeredRun = downloadJob;
			// This check sits before the try, so a rejected run leaves NumberInProgress alone; the
			// download job has already been recorded by then.
			if (this.TaskListManager.NumberInProgress > 0)
				throw new Exception("Cannot run " + Name + ", only one TaskList is allowed to run at a time");

			try 
			{
				this.TaskListManager.NumberInProgress++;
				// tasklist is starting
				OnTaskListStarted(new TaskListEventArgs());
				Log.logEvent("Starting TaskList: " + Name); 
			
				dateLastStarted = DateTime.Now;
				state = States.Running;
				progress = 0;
				batchEntriesCompleted = 0;
				batchEntriesFailed = 0;
				// With zero selected entries in a non-empty batch, float 0/0 makes Progress NaN
				// until the finally block sets it to 1.
				int totalEntries = getNumSelectedEntries(batch);

				// extract the temporary reports
				batch.extractTemporaryReports(BatchTempDirectory);
			
				//sort batch
				Log.logEvent("Sorting batch"); 
				// The sort reports whether it did anything, and SortCompleted is raised only when
				// it returns true.
				if (batch.sort(sortCriteria))
					OnTaskListSortCompleted(new TaskListEventArgs());

				// Print the coversheets
				OnTaskListPrintCoverSheetStarted(new TaskListEventArgs());
				Log.logEvent("Printing coversheet"); 
				PrintTaskHelper printHelper = new PrintTaskHelper();
				int numCoverSheets = printHelper.printCoverSheet(this);
				Log.logEvent("Printed " + numCoverSheets + " coversheets");
			
				// loop through all rows
				IEnumerator enumerator = batch.BatchEntries.GetEnumerator();
			
				// Get the next item from the collection, stopping early when cancelled
				while(State == States.Running && enumerator.MoveNext()){
					// Process the row.     
					batchEntry = (BatchEntry)enumerator.Current;            
			
					// Unselected entries are skipped but still update Progress, so it is refreshed
					// once per entry.
					if (batchEntry.Selected) 
					{
						// Process the row.
						if (batchEntry.runTaskList(this))
						{
							batchEntriesCompleted++;
						}
						else
						{	
							batchEntriesFailed++;
						}
					}

					// Failures are not counted: 3 succeeded and 1 failed out of 4 selected gives
					// 0.75, not 1.
					progress = (float) BatchEntriesCompleted / (float) totalEntries;
				}

				// Print the Summary Sheet
				OnTaskListPrintSummarySheetStarted(new TaskListEventArgs());
				Log.logEvent("Printing summary sheet"); 
				int numSummarySheets = printHelper.printSummarySheet(this);
				Log.logEvent("Printed " + numSummarySheets + " summary sheets");

				// Checked after the summary sheet; still Running means cancel() was never called
				// during the loop.
				if (State == States.Running) 
				{
					sendMail
						("Task List " + Name + " Success", 
						"", 
						EmailAddressOnSuccess);
				}
				else if (State == States.Cancelling) 
				{
					sendMail
						("Task List " + Name + " Cancelled", 
						"", 
						EmailAddressOnFailure);
				}
				// tasklist finished
				if (state == States.Cancelling)
				{
					// Handler exceptions are swallowed here so they do not reach the outer catch
					// and turn a finished run into a Failed event and failure mail.
					try 
					{ 
						OnTaskListCancelled(new TaskListEventArgs());
					}
					catch (Exception) 
					{
					}
				}
				else 
				{
					try 
					{ 
						OnTaskListCompleted(new TaskListEventArgs()); 
					}
					catch (Exception)
					{
					}
				}
				Log.logEvent("Completed Task List " + Name); 
			}
			catch (Exception exception)
			{
				// Reached from extraction, sorting, printing, entry processing or mailing; state
				// is reset only later, in finally.
				sendMail("Task List " + Name + " Failure", exception.ToString(), EmailAddressOnFailure);
				Log.logEvent("Failure running Task List " + Name + " - " + exception.ToString());
				OnTaskListFailed(new TaskListEventArgs(exception));
			}
			finally
			{
				// Wrapped so that a cleanup error cannot stop the state reset and counter
				// decrement below it.
				try 
				{
					batch.deleteTemporaryReports();
				}
				catch (Exception)
				{
				}
				
				state = States.Idle;			
				// Pairs with the increment at the start of the try, which keeps the
				// one-run-at-a-time check accurate for the next call.
				this.TaskListManager.NumberInProgress--;
				progress = 1;
				dateLastCompleted = DateTime.Now;
			}
		}
		
		private void sendMail(string subject, string body, string recipient)
		{
			try 
			{	// might be a null email
				// An empty address skips sending, and a null one throws here and is caught and
				// logged like any mail error.
				if(recipient.Length < 1)
					return;

				// The sender address is fixed, and the server comes from the application-wide
				// setting.
				SmtpUtil.SendMail(IxneLiaApplication.SmtpServer, 
					subject, body, "report@mail.example", recipient);
			}
			catch (Exception ex) 
			{	
				Log.logEvent("Error sending mail: " + ex);
			}
		}

		/// <summary>
		/// Duplicates are detected with ArrayList.Contains, which compares using Equals; a newly
		/// added task gets this list as its owner.
		/// </summary>
		public bool addTask(Task task)
		{
			if (tasks.Contains(task))
				return false;
			else
			{
				tasks.Add(task);
				task.TaskList = this;
				return true;
			}
		}

		/// <summary>
		/// The removed task keeps its TaskList reference to this list.
		/// </summary>
		public bool removeTask(Task task)
		{
			if (tasks.Contains(task))
			{
				tasks.Remove(task);
				return true;
			}
			return false;
		}

		public object Clone()
		{
			// MemberwiseClone also copies state, statistics, UniqueId and event subscribers; the
			// lines below replace only the manager, sort criteria and task list.
			TaskList newList = (TaskList)this.MemberwiseClone();
			// Detaching the manager means the copy's Name setter performs no uniqueness check
			// until a manager is attached.
			newList.TaskListManager = null;
			newList.name = this.name;
			newList.emailAddressOnSuccess = this.emailAddressOnSuccess;
			newList.emailAddressOnFailure = this.emailAddressOnFailure;
			newList.sortCriteria = (SortCriteria) this.sortCriteria.Clone();
			// A fresh list is needed because MemberwiseClone would otherwise share the original
			// ArrayList with the copy.
			newList.tasks = new ArrayList();

			for (int i=0; i<this.tasks.Count; i++)
			{
				Task newTask = (Task)((ICloneable)this.tasks[i]).Clone();
				// Going through addTask points each cloned task at the new list rather than the
				// original.
				newList.addTask(newTask);
			}

			return newList;
		}

			#endregion
		
		#region Private Variables

		/// <summary>
		/// Null until assigned; runOnSelected uses it without a null check, so a run needs a
		/// manager set first.
		/// </summary>
		private TaskListManager taskListManager = null; // the reference to our parent manager
		private string name = "";
		private string emailAddressOnSuccess = "";
		private string emailAddressOnFailure = "";
		private SortCriteria sortCriteria = new SortCriteria();
		private ArrayList tasks = new ArrayList();
		
		// state
		private States state = States.Idle;

		// statistics
		private float progress = 0;
		private int batchEntriesCompleted = 0;
		private int batchEntriesFailed = 0;
		private DownloadJob downloadJobThatTriggeredRun = null;
		private DateTime dateLastStarted = DateTime.MinValue;
		private DateTime dateLastCompleted = DateTime.MinValue;

		private static string batchTempDirectory = null;

		/// <summary>
		/// Static, so all instances draw ids from one generator; the ids are random, not
		/// sequential, and may repeat.
		/// </summary>
		private static Random random = new Random();
		private int uniqueId = random.Next();

		#endregion
	}
}
