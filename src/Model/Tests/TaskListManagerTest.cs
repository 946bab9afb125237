/*
 * NUnit fixtures drive TaskListManager and TaskList through their public API and check return
 * values, raised events and persisted INI content. Each fixture's SetUp builds fresh objects and
 * wires flag-setting handlers to the events, so every test starts with all flags false and reads
 * them after the call it checks. Persistence tests write under tempRoot and read prepared INI
 * files from testRoot. Threading tests run a TaskList on a second thread, which reports back
 * through fields that the test thread reads only after Thread.Join.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;

using NUnit.Framework;
using IxneLia.SharedCode;

namespace Automate.Model.Tests {
	[TestFixture]
	public class TaskListManagerTest : AutomateTest {
		/// <summary>
		/// Set by Changed whenever tlm raises its Changed event; SetUp clears it, and tests reset
		/// it to false just before a step whose event they check.
		/// </summary>
		private bool receivedChangedEvent;
		protected void Changed(Object sender, EventArgs e) {
			receivedChangedEvent = true;
		}
		/// <summary>
		/// Rebuilt in SetUp for every test, so no task lists or persistence filename carry over
		/// between tests.
		/// </summary>
		private TaskListManager tlm = null;
		/// <summary>
		/// Not added to tlm in this fixture; EnsureOnlyOneTaskListCanRunAtATime assigns its
		/// TaskListManager directly.
		/// </summary>
		private TaskList taskList = null;

		/// <summary>
		/// Section names are built from the list name (see SaveToPersistence), and an empty name
		/// must make saveToPersistence throw.
		/// </summary>
		[Test] [ExpectedException(typeof(Exception))]
		public void Persistence_MissingTaskListName() {
			tlm.PersistenceFilename = Path.Combine(tempRoot, "TaskList/TaskLists-Save.ini");
		
			TaskList taskList1 = new TaskList();
			taskList1.Name = "";
			tlm.addTaskList(taskList1);

			tlm.saveToPersistence();
		}

		/// <summary>
		/// File.OpenWrite holds a write handle on the target, so saveToPersistence must fail;
		/// finally closes the stream so the file is released while the expected exception
		/// propagates.
		/// </summary>
		[Test] [ExpectedException(typeof(Exception))]
		public void SaveToPersistence_FileIsLocked() {
			FileStream fs = null;
			try {
				tlm.PersistenceFilename = Path.Combine(tempRoot, "TaskList/TaskLists-Save.ini");
				fs = File.OpenWrite(tlm.PersistenceFilename);
				tlm.saveToPersistence();
			} finally {
				fs.Close();
			}
		}

		/// <summary>
		/// Expected layout: section TaskLists has Names = "Name1,Name2"; Name1's settings sit in
		/// section "TaskList/Name1" with TaskCount "3"; each task sits in
		/// "TaskList/Name1/Task&lt;n&gt;", where n is its position in Tasks (print 0, macro 1,
		/// export 2), with Type set to the task's ToString and one key per attribute.
		/// </summary>
		[Test]
		public void SaveToPersistence() {
			tlm.PersistenceFilename = Path.Combine(tempRoot, "TaskList/TaskLists-Save.ini");

			TaskList taskList1 = new TaskList();
			TaskList taskList2 = new TaskList();
			taskList1.Name = "Name1";
			tlm.addTaskList(taskList1);
			taskList2.Name = "Name2";
			tlm.addTaskList(taskList2);

			PrintTask printTask = new PrintTask();
			printTask.PrintCoverSheet = true;
			printTask.CoverSheet = "coversheet";
			MacroTask macroTask = new MacroTask();
			macroTask.MacroName = "macroname";
			ExportTask exportTask = new ExportTask();
			exportTask.FilenameTemplate = "filenametemplate";

			taskList1.addTask(printTask);
			taskList1.addTask(macroTask);
			taskList1.addTask(exportTask);
	
			tlm.saveToPersistence();

			IniFile f = new IniFile(tlm.PersistenceFilename);
			Assert.AreEqual("Name1,Name2", f.getIniParameter("TaskLists", "Names"));
			Assert.AreEqual(taskList1.EmailAddressOnFailure, f.getIniParameter("TaskList/Name1", "EmailAddressOnFailure", ""));
			Assert.AreEqual(taskList1.EmailAddressOnSuccess, f.getIniParameter("TaskList/Name1", "EmailAddressOnSuccess", ""));
			// "" + Count turns 3 into "3", because values are read back from the INI file as
			// strings.
			Assert.AreEqual("" + taskList1.Tasks.Count, f.getIniParameter("TaskList/Name1", "TaskCount", ""));
			Assert.AreEqual(printTask.ToString(), f.getIniParameter("TaskList/Name1/Task0", "Type", ""));
			Assert.AreEqual(printTask.PrintCoverSheet.ToString(), f.getIniParameter("TaskList/Name1/Task0", "PrintCoverSheet", ""));
			Assert.AreEqual(printTask.PrintSummary.ToString(), f.getIniParameter("TaskList/Name1/Task0", "PrintSummary", ""));
			// Properties left unset are compared too, so their default values must be saved as
			// their ToString text.
			Assert.AreEqual(printTask.PrinterName.ToString(), f.getIniParameter("TaskList/Name1/Task0", "PrinterName", ""));
			Assert.AreEqual(printTask.CoverSheet.ToString(), f.getIniParameter("TaskList/Name1/Task0", "CoverSheet", ""));
			Assert.AreEqual(macroTask.ToString(), f.getIniParameter("TaskList/Name1/Task1", "Type", ""));
			Assert.AreEqual(exportTask.ToString(), f.getIniParameter("TaskList/Name1/Task2", "Type", ""));
		}

		/// <summary>
		/// TaskLists-LoadError.ini is a prepared file whose contents must make loadFromPersistence
		/// throw NullReferenceException.
		/// </summary>
		[Test] [ExpectedException(typeof(NullReferenceException))]
		public void LoadFromPersistence_Error() {
			tlm.PersistenceFilename = Path.Combine(testRoot, "TaskLists-LoadError.ini");
			tlm.loadFromPersistence();
		}

		/// <summary>
		/// A file with no task lists leaves TaskLists empty instead of throwing.
		/// </summary>
		[Test] 
		public void LoadFromPersistence_NoTaskLists() {
			tlm.PersistenceFilename = Path.Combine(testRoot, "TaskLists-NoTaskLists.ini");
			tlm.loadFromPersistence();
			Assert.AreEqual(0, tlm.TaskLists.Count);
		}

		/// <summary>
		/// One list without tasks loads as a single TaskList whose Tasks collection is empty.
		/// </summary>
		[Test] 
		public void LoadFromPersistence_1TaskListNoTasks() {
			tlm.PersistenceFilename = Path.Combine(testRoot, "TaskLists-1TaskListNoTasks.ini");
			tlm.loadFromPersistence();
			Assert.AreEqual( 1, tlm.TaskLists.Count);
			Assert.AreEqual( 0, ((TaskList) tlm.TaskLists[0]).Tasks.Count);
		}

		/// <summary>
		/// Checked against TaskLists-Load.ini: the first list, TL1, gets its three tasks back in
		/// file order with their concrete types, so the casts to PrintTask, MacroTask and
		/// ExportTask at indexes 0, 1 and 2 would throw if order or type were lost.
		/// </summary>
		[Test]
		public void LoadFromPersistence() {
			tlm.PersistenceFilename = Path.Combine(testRoot, "TaskLists-Load.ini");
			tlm.loadFromPersistence();

			Assert.AreEqual(2, tlm.TaskLists.Count);
			Assert.AreEqual(3, ((TaskList) tlm.TaskLists[0]).Tasks.Count);
			Assert.AreEqual("TL1", ((TaskList) tlm.TaskLists[0]).Name);
			Assert.AreEqual("me@here.com", ((TaskList) tlm.TaskLists[0]).EmailAddressOnSuccess);
			Assert.AreEqual( "", ((TaskList) tlm.TaskLists[0]).EmailAddressOnFailure);
			
			// SortCriteria is restored from the file too: its direction and all three sort fields.
			SortCriteria sortCriteria = ((TaskList) tlm.TaskLists[0]).SortCriteria;
			Assert.AreEqual(SortCriteria.SortDirections.Descending, sortCriteria.SortDirection);
			Assert.AreEqual(SortCriteria.SortFields.Trans_Account, sortCriteria.SortField1);
			Assert.AreEqual(SortCriteria.SortFields.Patient_MRN, sortCriteria.SortField2);
			Assert.AreEqual(SortCriteria.SortFields.Dictating_Last_Name, sortCriteria.SortField3);

			Assert.AreEqual(@"\\myserver\myprinter", ((PrintTask) ((TaskList) tlm.TaskLists[0]).Tasks[0]).PrinterName);
			Assert.AreEqual(true, ((PrintTask) ((TaskList) tlm.TaskLists[0]).Tasks[0]).PrintCoverSheet);
			Assert.AreEqual(@"d:\it.dot", ((PrintTask) ((TaskList) tlm.TaskLists[0]).Tasks[0]).CoverSheet);
			Assert.AreEqual(true, ((PrintTask) ((TaskList) tlm.TaskLists[0]).Tasks[0]).PrintSummary);

			Assert.AreEqual("mymacro", ((MacroTask) ((TaskList) tlm.TaskLists[0]).Tasks[1]).MacroName);
			Assert.AreEqual(@"d:\dest", ((ExportTask) ((TaskList) tlm.TaskLists[0]).Tasks[2]).DestinationDirectory);
			Assert.AreEqual(@"[mytemplate]", ((ExportTask) ((TaskList) tlm.TaskLists[0]).Tasks[2]).FilenameTemplate);
			Assert.AreEqual(0, ((ExportTask) ((TaskList) tlm.TaskLists[0]).Tasks[2]).WordFormat);
		}

		/// <summary>
		/// Changing NumberInProgress, even by a plain += 1 outside any run, must raise Changed.
		/// </summary>
		[Test]
		public void ChangedEvent_NumberInProgress() {
			tlm.NumberInProgress += 1;
			Assert.IsTrue(receivedChangedEvent);
		}

		/// <summary>
		/// Timing: the worker runs a list whose TestTask sleeps 1000 ms, and the test thread waits
		/// 250 ms before starting its own run on the same manager, so the worker is still mid-run
		/// and the second run must be refused with an exception.
		/// </summary>
		[Test]
		public void EnsureOnlyOneTaskListCanRunAtATime() {
			Assert.AreEqual(0, tlm.NumberInProgress);
			Thread workerThread = new Thread(new ThreadStart(startTaskList));
			workerThread.Start();
			Thread.Sleep(250);
			taskList.TaskListManager = tlm;
			try {
				taskList.runOnSelected(batch, null);
				Assert.Fail("Should have received an Exception because a TaskList is already running");
			} catch (AssertionException) {
				throw;
			} catch (Exception e) {
				// The expected refusal; its message is only logged.
				Log.logEvent(e.Message);
			}
			// Waiting for the worker makes workerException final before it is read; the worker's
			// own run must have finished without error.
			workerThread.Join();
			Assert.IsNull(workerException);
		}

		// Recorded by the worker thread and asserted on the test thread.
		private Exception workerException = null;

		/// <summary>
		/// Worker-thread body: builds its own TaskList, hiding the field of the same name, with one
		/// 1000 ms TestTask, binds it to the shared tlm and runs it; any exception is stored so the
		/// test thread can assert on it.
		/// </summary>
		private void startTaskList() {
			TestTask testTask = new TestTask();
			TaskList taskList = new TaskList();
			testTask.SleepMillis = 1000;
			taskList.addTask(testTask);
			taskList.TaskListManager = tlm;
			try {
				taskList.runOnSelected(batch, null);
			} catch (Exception e) {
				workerException = e;
			}
		}

		/// <summary>
		/// Lists added as c, a, b come back as a, b, c, so addTaskList keeps TaskLists ordered by
		/// name, not by insertion.
		/// </summary>
		[Test]
		public void TaskListSorting() {
			TaskList taskList1 = new TaskList();
			taskList1.Name = "c";
			TaskList taskList2 = new TaskList();
			taskList2.Name = "a";
			TaskList taskList3 = new TaskList();
			taskList3.Name = "b";

			tlm.addTaskList(taskList1);
			tlm.addTaskList(taskList2);
			tlm.addTaskList(taskList3);

			Assert.AreEqual(taskList2.Name, ((TaskList) tlm.TaskLists[0]).Name);
			Assert.AreEqual(taskList3.Name, ((TaskList) tlm.TaskLists[1]).Name);
			Assert.AreEqual(taskList1.Name, ((TaskList) tlm.TaskLists[2]).Name);
		}

		/// <summary>
		/// addTaskList returns true for a new list, points the list's TaskListManager at tlm and
		/// raises Changed.
		/// </summary>
		[Test]
		public void AddTaskList() {
			TaskList taskList1 = new TaskList();
			taskList1.Name = "Name1";
			TaskList taskList2 = new TaskList();
			taskList2.Name = "Name2";

			Assert.IsTrue(tlm.addTaskList(taskList1));
			Assert.IsTrue(tlm.addTaskList(taskList2));

			Assert.AreEqual(taskList1.TaskListManager, tlm);
			Assert.AreEqual(taskList2.TaskListManager, tlm);

			Assert.IsTrue(receivedChangedEvent);
			receivedChangedEvent = false;

			// test that it won't let me add a duplicate
			Assert.IsFalse(tlm.addTaskList(taskList1));
			// The flag was reset just before, so this proves a rejected duplicate raises no
			// Changed event.
			Assert.IsFalse(receivedChangedEvent);
		}

		/// <summary>
		/// removeTaskList returns true once, sets the list's TaskListManager back to null and
		/// raises Changed; a second removal of the same list returns false and raises nothing.
		/// </summary>
		[Test]
		public void RemoveTaskList() {
			TaskList taskList1 = new TaskList();
			taskList1.Name = "Name1";

			Assert.IsTrue(tlm.addTaskList(taskList1));
			Assert.AreEqual(taskList1.TaskListManager, tlm);
			Assert.IsTrue(receivedChangedEvent);
			receivedChangedEvent = false;

			Assert.IsTrue(tlm.removeTaskList(taskList1));

			Assert.IsNull(taskList1.TaskListManager);
			Assert.IsTrue(receivedChangedEvent);
			receivedChangedEvent = false;

			// test that we can't remove a tasklist twice
			Assert.IsFalse(tlm.removeTaskList(taskList1));
			Assert.IsFalse(receivedChangedEvent);
		}

		/// <summary>
		/// The name is set after the list is added and lookup still finds it, so getTaskList
		/// matches the current Name; AreSame checks that the very instance is returned.
		/// </summary>
		[Test]
		public void GetTaskListByName_Exists() {
			TaskList taskList1 = new TaskList();
			tlm.addTaskList(taskList1);
			taskList1.Name = "Name1";

			TaskList actual = tlm.getTaskList("Name1");
			Assert.AreSame(taskList1, actual);
		}

		/// <summary>
		/// An unknown name yields null, not an exception.
		/// </summary>
		[Test]
		public void GetTaskListByName_DoesntExist() {
			Assert.IsNull(tlm.getTaskList("this name should never exist"));
		}

		/// <summary>
		/// TaskLists exposes the managed lists as an ArrayList indexed from 0.
		/// </summary>
		[Test]
		public void GetTaskList() {
			TaskList taskList1 = new TaskList();
			taskList1.Name = "Name1";

			Assert.IsTrue(tlm.addTaskList(taskList1));
			ArrayList taskLists = tlm.TaskLists;
			TaskList firstTaskList = (TaskList) taskLists[0];
			Assert.IsNotNull(firstTaskList);
		}

		/// <summary>
		/// Replacing a list with another of the same name returns true, raises Changed, gives the
		/// new list the manager and keeps that name at index 0.
		/// </summary>
		[Test]
		public void ReplaceTaskList_Exists() {
			TaskList taskList1 = new TaskList();
			TaskList taskList2 = new TaskList();
			taskList1.Name = "samename";
			taskList2.Name = "samename";

			tlm.addTaskList(taskList1);
			Assert.IsTrue(receivedChangedEvent);
			receivedChangedEvent = false;

			Assert.IsTrue(tlm.replaceTaskList(taskList1, taskList2));
			Assert.IsTrue(receivedChangedEvent);
			Assert.IsFalse(taskList2.TaskListManager == null);
			Assert.AreEqual("samename", ((TaskList) tlm.TaskLists[0]).Name);
		}

		/// <summary>
		/// Neither list belongs to tlm, so replaceTaskList returns false and raises no Changed
		/// event.
		/// </summary>
		[Test]
		public void ReplaceTaskList_DoesntExist() {
			TaskList taskList1 = new TaskList();
			TaskList taskList2 = new TaskList();
			
			Assert.IsFalse(tlm.replaceTaskList(taskList1, taskList2));

			Assert.IsFalse(receivedChangedEvent);
		}

		/// <summary>
		/// No lists give ""; names are joined with "," and no trailing separator, e.g. "Name1",
		/// then "Name1,Name2".
		/// </summary>
		[Test]
		public void GetTaskListNamesCommaSeperated() {
			Assert.AreEqual("", tlm.getTaskListNamesCommaSeperated());
			TaskList taskList1 = new TaskList();
			taskList1.Name = "Name1";
			tlm.addTaskList(taskList1);
			Assert.AreEqual("Name1", tlm.getTaskListNamesCommaSeperated());
			TaskList taskList2 = new TaskList();
			taskList2.Name = "Name2";
			tlm.addTaskList(taskList2);
			Assert.AreEqual("Name1,Name2", tlm.getTaskListNamesCommaSeperated());
		}

		/// <summary>
		/// Creates tempRoot/TaskList because the persistence tests point PersistenceFilename into
		/// that folder, and opening a file for writing needs its directory to exist.
		/// </summary>
		[SetUp]
		public override void SetUp() {
			base.SetUp();
			this.tlm = new TaskListManager();

			this.taskList = new TaskList();
			this.receivedChangedEvent = false;
			this.tlm.Changed += new TaskListManager.ChangedEventHandler(Changed);
			Directory.CreateDirectory(Path.Combine(tempRoot, "TaskList"));
		}
	}

	/// <summary>
	/// Summary description for TaskListTest.
	/// </summary>
	[TestFixture]
	public class TaskListTest : AutomateTestWithWord {
		/// <summary>
		/// A fresh manager for each test; SetUp adds taskList to it so runs are counted in its
		/// NumberInProgress.
		/// </summary>
		private TaskListManager tlm = null;
		private TaskList taskList = null;
		private ExportTask exportTask = null;
		private MacroTask macroTask = null;
		private PrintTask printTask = null;
		private TestTask testTask = null;
		/// <summary>
		/// Used only by Run_Email as the success recipient.
		/// </summary>
		private string testEmailAddress = "test.user@example.com";

		/// <summary>
		/// Set by the matching handlers below when taskList raises each event; SetUp clears all of
		/// them before each test.
		/// </summary>
		private bool receivedStartedEvent;
		private bool receivedCompletedEvent;
		private bool receivedCancelledEvent;
		private bool receivedFailedEvent;
		private bool receivedSortCompletedEvent;
		private bool receivedPrintCoverSheetStartedEvent;
		private bool receivedPrintSummarySheetStartedEvent;

		protected void Started(Object sender, TaskListEventArgs e) {
			receivedStartedEvent = true;
		}
		protected void Completed(Object sender, TaskListEventArgs e) {
			receivedCompletedEvent = true;
		}
		protected void Cancelled(Object sender, TaskListEventArgs e) {
			receivedCancelledEvent = true;
		}
		protected void Failed(Object sender, TaskListEventArgs e) {
			receivedFailedEvent = true;
		}
		protected void SortCompleted(Object sender, TaskListEventArgs e) {
			receivedSortCompletedEvent = true;
		}
		protected void PrintCoverSheetStarted(Object sender, TaskListEventArgs e) {
			receivedPrintCoverSheetStartedEvent = true;
		}
		protected void PrintSummarySheetStarted(Object sender, TaskListEventArgs e) {
			receivedPrintSummarySheetStartedEvent = true;
		}

		/// <summary>
		/// Two new lists get different UniqueId values; ICloneable shows that a clone keeps its
		/// original's UniqueId.
		/// </summary>
		[Test]
		public void UniqueId() {
			TaskList t1 = new TaskList();
			TaskList t2 = new TaskList();

			Assert.IsFalse(t1.UniqueId == t2.UniqueId);
		}
		
		/// <summary>
		/// Explicit keeps NUnit from running this test unless it is chosen by name; it deselects
		/// the first batch entry and asserts nothing.
		/// </summary>
		[Test] [Explicit] 
		public void RunOnSelected_NotAllAreSelected() {
			((BatchEntry) batch.BatchEntries[0]).Selected = false;
			taskList.runOnSelected(batch, null);
		}

		/// <summary>
		/// Without SortCriteria the run must fail, raising Failed and not Completed.
		/// </summary>
		[Test] 
		public void RunOnSelected_FailedEvent() {
			taskList.SortCriteria = null;
			taskList.runOnSelected(batch, null);
			Assert.IsFalse(receivedCompletedEvent);
			Assert.IsTrue(receivedFailedEvent);
		}

		/// <summary>
		/// With a sort field set, the run raises SortCompleted, whereas RunOnSelected with default
		/// criteria expects none; NumberInProgress must be back to 0 afterwards.
		/// </summary>
		[Test]
		public void RunOnSelected_SortStartedEvent() {
			taskList.SortCriteria.SortField1 = SortCriteria.SortFields.Patient_MRN;
			taskList.runOnSelected(batch, null);
			Assert.AreEqual(0, tlm.NumberInProgress);
			Assert.IsTrue(receivedSortCompletedEvent);
		}

		/// <summary>
		/// Before a run everything reads zero and State is Idle; after a full run Progress is 1,
		/// every batch entry counts as completed, both the cover-sheet and summary-sheet events
		/// have fired although the list holds no tasks, and NumberInProgress is back to 0.
		/// </summary>
		[Test]
		public void RunOnSelected() {
			Assert.AreEqual(0, taskList.Progress);
			Assert.AreEqual(0, taskList.BatchEntriesCompleted);
			Assert.AreEqual(0, taskList.BatchEntriesFailed);
			Assert.AreEqual(0, tlm.NumberInProgress);
			Assert.AreEqual(TaskList.States.Idle, taskList.State);	
					
			taskList.runOnSelected(batch, null);

			Assert.AreEqual(1, taskList.Progress);
			Assert.AreEqual(batch.BatchEntries.Count, taskList.BatchEntriesCompleted);
			Assert.AreEqual(0, taskList.BatchEntriesFailed);
			Assert.IsTrue(receivedStartedEvent);
			Assert.IsTrue(receivedCompletedEvent);
			Assert.IsFalse(receivedCancelledEvent);
			Assert.IsFalse(receivedSortCompletedEvent);
			Assert.IsTrue(receivedPrintCoverSheetStartedEvent);
			Assert.IsTrue(receivedPrintSummarySheetStartedEvent);
			Assert.AreEqual(0, tlm.NumberInProgress);					
			Assert.AreEqual(TaskList.States.Idle, taskList.State);	
		}

		/// <summary>
		/// The DownloadJob passed to runOnSelected is kept by reference as
		/// DownloadJobThatTriggeredRun; passing null leaves it null.
		/// </summary>
		[Test]
		public void RunOnSelected_WithDownloadJob() {
			DownloadJob dj = new DownloadJob();
			taskList.runOnSelected(batch, dj);
			Assert.AreSame(dj, taskList.DownloadJobThatTriggeredRun);
		}

		[Test]
		public void RunOnSelected_WithoutDownloadJob() {
			taskList.runOnSelected(batch, null);
			Assert.IsNull(taskList.DownloadJobThatTriggeredRun);
		}

		/// <summary>
		/// Timeline: the canceller wakes at about 250 ms while the first entry's 500 ms TestTask is
		/// still sleeping, records NumberInProgress, expected to be 1 mid-run, and calls cancel.
		/// The run stops before every entry completes, raises Cancelled instead of Completed, and
		/// still ends with Progress 1, NumberInProgress 0 and State Idle.
		/// </summary>
		[Test]
		public void RunOnSelected_Cancelled() {
			Assert.AreEqual(0, taskList.Progress, "Progress before");
			Assert.AreEqual(0, taskList.BatchEntriesCompleted, "BatchEntriesCompleted before");
			Assert.AreEqual(0, taskList.BatchEntriesFailed);
			Assert.AreEqual(TaskList.States.Idle, taskList.State);	
			Assert.AreEqual(0, tlm.NumberInProgress, "NumberInProgress before");

			// start another thread that requests a cancel at 250ms from now
			Thread workerThread = new Thread(new ThreadStart(delayedCancelRequest));
			workerThread.Start();

			// the task sleeps 500 ms, so the second batchEntry won't have been executed
			testTask.SleepMillis = 500;
			taskList.addTask(testTask);

			taskList.runOnSelected(batch, null);
			// Join before reading numberInProgressAtCancel, so the canceller's write has happened.
			workerThread.Join();
			Assert.AreEqual(1, numberInProgressAtCancel, "NumberInProgress at cancel");

			Assert.AreEqual(1, taskList.Progress, "Progress after");
			Assert.IsTrue(batch.BatchEntries.Count > taskList.BatchEntriesCompleted);
			Assert.AreEqual(0, taskList.BatchEntriesFailed);
			Assert.IsTrue(receivedStartedEvent);
			Assert.IsFalse(receivedCompletedEvent);
			Assert.IsTrue(receivedCancelledEvent);
			Assert.IsFalse(receivedSortCompletedEvent);
			Assert.AreEqual(0, tlm.NumberInProgress, "NumberInProgress after");					
			Assert.AreEqual(TaskList.States.Idle, taskList.State);	
		}
		
		/// <summary>
		/// Runs on its own thread; the 250 ms sleep puts the cancel inside the first 500 ms entry
		/// of RunOnSelected_Cancelled.
		/// </summary>
		private void delayedCancelRequest() {
			Thread.CurrentThread.Name = "Delayed canceller";
			Thread.Sleep(250);
			numberInProgressAtCancel = tlm.NumberInProgress;
			taskList.cancel();
		}

		// Recorded by the canceller thread and asserted on the test thread.
		private int numberInProgressAtCancel = -1;

		/// <summary>
		/// FailTask makes every entry fail: all of them count as failed and none as completed.
		/// </summary>
		[Test] 
		public void RunOnSelected_Failure() {
			taskList.addTask(new FailTask());
			taskList.runOnSelected(batch, null);
			Assert.AreEqual(batch.BatchEntries.Count, taskList.BatchEntriesFailed);
			Assert.AreEqual(0, taskList.BatchEntriesCompleted);
		}

		/// <summary>
		/// clearTasks empties the list whether it holds zero, one or two tasks.
		/// </summary>
		[Test]
		public void Clear() {
			taskList.clearTasks();
			Assert.AreEqual(0, taskList.Tasks.Count);
		
			taskList.addTask(printTask);
			taskList.clearTasks();
			Assert.AreEqual(0, taskList.Tasks.Count);
		
			taskList.addTask(printTask);
			taskList.addTask(macroTask);
			taskList.clearTasks();
			Assert.AreEqual(0, taskList.Tasks.Count);
		}

		[Test]
		public void ReturnsNameInToString() {
			taskList.Name = "arse";
			Assert.AreEqual("arse", taskList.ToString());
		}
		
		/// <summary>
		/// addTask and removeTask report whether the list changed: adding a task already present,
		/// or removing one already gone, returns false.
		/// </summary>
		[Test]
		public void AddAndRemoveTask() {
			Assert.IsTrue(taskList.addTask(testTask));
			Assert.IsFalse(taskList.addTask(testTask));

			Assert.IsTrue(taskList.addTask(exportTask));
			Assert.IsFalse(taskList.addTask(exportTask));

			Assert.IsTrue(taskList.removeTask(testTask));
			Assert.IsFalse(taskList.removeTask(testTask));

			Assert.IsTrue(taskList.removeTask(exportTask));
			Assert.IsFalse(taskList.removeTask(exportTask));
		}
		
		/// <summary>
		/// getNumSelectedEntries counts the batch entries that are selected: all of them after
		/// selectAll, none after deselectAll.
		/// </summary>
		[Test]
		public void GetNumSelectedEntries() {
			batch.selectAll();
			Assert.AreEqual(batch.BatchEntries.Count, taskList.getNumSelectedEntries(batch));

			batch.deselectAll();
			Assert.AreEqual(0, taskList.getNumSelectedEntries(batch));
		}

		/// <summary>
		/// A comma in the name makes the Name setter throw; names are written comma-joined under
		/// Names in the persistence file, as SaveToPersistence checks.
		/// </summary>
		[Test, ExpectedException(typeof(Exception))]
		public void EditTaskListNameToAnotherTaskListsName_CommaInTaskListName() {
			taskList.Name = "fasf,";
		}

		/// <summary>
		/// Renaming a managed list to the name of another list in the same manager throws on
		/// assignment; a local manager here hides the field.
		/// </summary>
		[Test, ExpectedException(typeof(Exception))]
		public void EditTaskListNameToAnotherTaskListsName_NameAlreadyExists() {
			TaskListManager tlm = new TaskListManager();
			TaskList tl1 = new TaskList();
			TaskList tl2 = new TaskList();
			tl1.Name = "abbott";
			tl2.Name = "abbott2";
			tlm.addTaskList(tl1);
			tlm.addTaskList(tl2);
			tl2.Name = "abbott";
		}

		/// <summary>
		/// The HardwareTest category lets runners exclude it; it runs with EmailAddressOnSuccess
		/// set and passes unless the run throws.
		/// </summary>
		[Test] [Category("HardwareTest")] 
		public void Run_Email() {
			taskList.EmailAddressOnSuccess = testEmailAddress;
			taskList.runOnSelected(batch, null);
		}

		/// <summary>
		/// Handlers are attached to a fresh taskList each time, so events from earlier tests cannot
		/// set these flags.
		/// </summary>
		[SetUp]
		public override void SetUp() {
			base.SetUp();
			this.taskList = new TaskList();
			this.taskList.Name = "TaskList 1";
			this.tlm = new TaskListManager();
			tlm.addTaskList(taskList);
		
			this.exportTask = new ExportTask();
			this.macroTask = new MacroTask();
			this.printTask = new PrintTask();
			this.testTask = new TestTask();

			this.receivedStartedEvent = false;
			this.receivedCompletedEvent = false;
			this.receivedCancelledEvent = false;
			this.receivedFailedEvent = false;
			this.receivedSortCompletedEvent = false;
			this.receivedPrintCoverSheetStartedEvent = false;
			this.receivedPrintSummarySheetStartedEvent = false;
			this.taskList.Started += new TaskList.StartedEventHandler(Started);
			this.taskList.Completed += new TaskList.CompletedEventHandler(Completed);
			this.taskList.Cancelled += new TaskList.CancelledEventHandler(Cancelled);
			this.taskList.Failed += new TaskList.FailedEventHandler(Failed);
			this.taskList.SortCompleted += new TaskList.SortCompletedEventHandler(SortCompleted);
			this.taskList.PrintCoverSheetStarted += new TaskList.PrintCoverSheetStartedEventHandler(PrintCoverSheetStarted);
			this.taskList.PrintSummarySheetStarted += new TaskList.PrintSummarySheetStartedEventHandler(PrintSummarySheetStarted);
		}
		
		/// <summary>
		/// Clone keeps UniqueId but not the manager link, gets its own SortCriteria and copies the
		/// name, addresses and tasks, so later edits to the original, including to its PrintTask,
		/// do not reach the clone.
		/// </summary>
		[Test]
		public void ICloneable() {
			TaskList orig = new TaskList();
			PrintTask printTask = new PrintTask();
			MacroTask macroTask = new MacroTask();
			orig.addTask(printTask);
			orig.addTask(macroTask);

			TaskList clone = (TaskList) orig.Clone();
			Assert.AreEqual(orig.UniqueId, clone.UniqueId);
			Assert.IsNull(clone.TaskListManager);
			Assert.IsFalse(clone.SortCriteria.Equals(orig.SortCriteria));

			// change the orig...make sure the clone doesn't change
			orig.EmailAddressOnFailure = "junk";
			orig.EmailAddressOnSuccess = "junk";
			orig.Name = "junk";
			printTask.PrintCoverSheet = true;

			Assert.IsFalse(orig.EmailAddressOnFailure == clone.EmailAddressOnFailure);
			Assert.IsFalse(orig.EmailAddressOnSuccess == clone.EmailAddressOnSuccess);
			Assert.IsFalse(orig.Name.Equals(clone.Name));
			Assert.IsFalse(((PrintTask) clone.Tasks[0]).PrintCoverSheet);
		}
	}
}
