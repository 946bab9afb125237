/*
 * Runs the main window, its batch windows and the manager and editor dialogs end to end on the
 * sample report store, driving them through ProgramJobs. Private handlers are invoked by name and
 * private fields are read by name. A dialog that a call opens modally is answered by a WhenShown
 * timer registered before that call. Background work such as task list runs, downloads, searches
 * and authentication is awaited with PumpUntil, which keeps the message loop running so updates
 * from other threads reach the forms. FormMainTest opens a fresh FormMain for each test and in
 * TearDown stops the scheduler and update agent before disposing it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using Automate.Model;
using Automate.Model.Tests;
using Automate.UI;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Tests
{
  /// <summary>
  /// The jobs of the main window and its batch windows, on the sample report store.
  /// </summary>
  [TestFixture]
  public class FormMainTest : AutomateTestWithWordAndTW
  {
    private FormMain form = null;

    [SetUp]
    public override void SetUp()
    {
      base.SetUp();
      // Shown so the window is live when its private handlers are invoked; TearDown disposes it.
      form = new FormMain();
      form.Show();
    }

    [TearDown]
    public override void TearDown()
    {
      // As File > Exit does: the scheduler's Stopped event reaches the form before it goes.
      AutomateClient.Scheduler.Stop(false);
      IxneLiaApplication.UpdateAgent.Stop();
      // Waits up to 5 seconds for the scheduler to reach Stopped. It then pumps one more second
      // with a condition that never holds, so messages posted during the stop are handled before
      // the form is disposed.
      ProgramJobs.PumpUntil(() => AutomateClient.Scheduler.State == States.Stopped, 5);
      ProgramJobs.PumpUntil(() => false, 1);
      form.Dispose();
      base.TearDown();
    }

    [Test]
    public void OpenBatchAndRunTaskList_FailedReportsStayFailed()
    {
      // The run saves the batch, so it works on a copy.
      string copy = Path.Combine(tempRoot, "FormMainTest.rcf");
      Directory.CreateDirectory(tempRoot);
      // Overwrite is true, so a copy left by an earlier run is replaced.
      File.Copy(batch.Filename, copy, true);
      TaskList taskList = new TaskList();
      taskList.Name = "Fails";
      // FailTask makes the entries fail, which the wait below counts.
      taskList.addTask(new FailTask());
      AutomateClient.TaskListManager.addTaskList(taskList);

      ProgramJobs.Invoke(form, "OpenFile", copy);
      FormDocument document = (FormDocument)form.MdiChildren[0];
      // Gives the new batch window one second of message processing before a task list is selected
      // in it.
      ProgramJobs.PumpUntil(() => false, 1);
      document.SelectTaskList(taskList, true, null);
      Batch opened = document.Batch;
      // The run counts as done when every entry is counted as failed, the list is back to Idle and
      // the manager has nothing in progress. At 30 seconds the wait gives up, and the assertions
      // below report whatever state was reached.
      ProgramJobs.PumpUntil(() => taskList.BatchEntriesFailed == opened.BatchEntries.Count
        && taskList.State == TaskList.States.Idle && AutomateClient.TaskListManager.NumberInProgress == 0, 30);

      // Re-reading the copy from disk checks what the run saved, not the entries held in memory.
      batch.openBatch(copy);
      foreach (BatchEntry entry in batch.BatchEntries)
        Assert.AreEqual(BatchEntry.TaskListSuccessfullAnswer.No, entry.TaskListSuccessfull);
    }

    [Test]
    public void CloseOneBatchWindow_TaskListRunInTheOtherCompletes()
    {
      Directory.CreateDirectory(tempRoot);
      string closed = Path.Combine(tempRoot, "Closed.rcf"), open = Path.Combine(tempRoot, "Open.rcf");
      // Two copies of the same batch, so closing one window leaves a second window on identical
      // entries.
      File.Copy(batch.Filename, closed, true);
      File.Copy(batch.Filename, open, true);
      Automate.Model.ExportTask export = new Automate.Model.ExportTask();
      export.DestinationDirectory = Path.Combine(tempRoot, "Exports");
      TaskList taskList = new TaskList();
      taskList.Name = "Export";
      taskList.addTask(export);
      AutomateClient.TaskListManager.addTaskList(taskList);

      ProgramJobs.Invoke(form, "OpenFile", closed);
      ProgramJobs.Invoke(form, "OpenFile", open);
      ProgramJobs.PumpUntil(() => false, 1);
      // Only the window on Closed.rcf is closed; the pump below then waits until a single MDI
      // child is left.
      foreach (FormDocument window in form.MdiChildren)
        if (window.Batch.Filename == closed)
          window.Close();
      ProgramJobs.PumpUntil(() => form.MdiChildren.Length == 1, 5);
      FormDocument document = (FormDocument)form.MdiChildren[0];
      document.SelectTaskList(taskList, true, null);
      // The completion test mirrors the failing test above, but counts completed entries instead
      // of failed ones.
      ProgramJobs.PumpUntil(() => taskList.BatchEntriesCompleted == document.Batch.BatchEntries.Count
        && taskList.State == TaskList.States.Idle && AutomateClient.TaskListManager.NumberInProgress == 0, 30);

      foreach (BatchEntry entry in document.Batch.BatchEntries)
        Assert.AreEqual(BatchEntry.TaskListSuccessfullAnswer.Yes, entry.TaskListSuccessfull);
      // One exported file per batch entry is expected in the destination folder.
      Assert.AreEqual(document.Batch.BatchEntries.Count, Directory.GetFiles(export.DestinationDirectory).Length);
    }

    private DownloadJob NewJob(string name)
    {
      // Registers with the manager a job for signed, unsigned and incomplete reports from a fixed
      // begin date on; callers add their own filters.
      DownloadJob job = new DownloadJob();
      job.Name = name;
      job.ReportStatusFilter.Add("signed");
      job.ReportStatusFilter.Add("unsigned");
      job.ReportStatusFilter.Add("incomplete");
      job.DateToBeginDownload = new DateTime(2005, 1, 1);
      AutomateClient.DownloadJobManager.addDownloadJob(job);
      return job;
    }

    [Test]
    public void DownloadNowAndRunTaskList_JobWithoutTaskList_WritesHistoryAndBatch()
    {
      DownloadJob job = NewJob("No task list");
      job.WorktypeFilter.Add("2");
      // The history count is taken before the run, so growth by exactly one shows a single run.
      int historyBefore = AutomateClient.DownloadJobHistoryManager.Count;

      SelectJob(job);
      ProgramJobs.Invoke(form, "mnuDownloadAndExecute_Click", null, EventArgs.Empty);
      // The wait needs both a new history record and a batch window, because either can arrive
      // first.
      ProgramJobs.PumpUntil(() => AutomateClient.DownloadJobHistoryManager.Count > historyBefore
        && form.MdiChildren.Length > 0, 30);

      // The store holds two reports of worktype 2 ("Discharge Summary").
      Assert.AreEqual(historyBefore + 1, AutomateClient.DownloadJobHistoryManager.Count);
      FormDocument document = (FormDocument)form.MdiChildren[0];
      Assert.AreEqual(2, document.Batch.BatchEntries.Count);
      foreach (BatchEntry entry in document.Batch.BatchEntries)
        Assert.AreEqual("Discharge Summary", entry.Report.reportWorktype.name);
      Assert.IsTrue(File.Exists(document.Batch.Filename));

      // A second run fetches only reports newer than the last one downloaded.
      job.run(false);
      // After the first run, the job holds the highest report id it fetched. The newest .rcf in
      // the batch folder is taken as the second run's batch and must be empty.
      Assert.Greater(job.GreatestGReportId, 0);
      Batch second = new Batch();
      second.openBatch(LatestBatchFile());
      Assert.AreEqual(0, second.BatchEntries.Count);
    }

    [Test]
    public void DownloadNow_RefusedWhileBusy_LeavesTheNextRunSingle()
    {
      DownloadJob job = NewJob("Refused once");
      SelectJob(job);
      // Download Now is clicked while the application is BUSY; the timer closes the visible
      // MessageBoxForm that this click brings up.
      IxneLiaApplication.State = IxneLiaApplication.ApplicationState.BUSY;
      ProgramJobs.WhenShown(f => f.GetType().Name == "MessageBoxForm", f => f.Close());
      ProgramJobs.Invoke(form, "mnuDownloadNow_Click", null, EventArgs.Empty);
      IxneLiaApplication.State = IxneLiaApplication.ApplicationState.IDLE;
      int historyBefore = AutomateClient.DownloadJobHistoryManager.Count;

      ProgramJobs.Invoke(form, "mnuDownloadNow_Click", null, EventArgs.Empty);
      // This wait is expected to time out. The assertions then check that the second click gave
      // only one window and one history record, so the refused click left no extra run behind.
      ProgramJobs.PumpUntil(() => form.MdiChildren.Length > 1, 5);

      Assert.AreEqual(1, form.MdiChildren.Length);
      Assert.AreEqual(historyBefore + 1, AutomateClient.DownloadJobHistoryManager.Count);
    }

    [Test]
    public void ReferringSearch_SearchButtonCancelsTheRunningSearch()
    {
      IxneLiaApplication.TransWrapper.Authenticate(AutomateClient.Username, AutomateClient.Password, "");
      Automate.UI.Forms.FormReferringSearch search = new Automate.UI.Forms.FormReferringSearch();
      search.SearchAccounts = new System.Collections.ArrayList(new string[] { "aamt", "demo" });
      search.JobHelper = new Automate.UI.Forms.FormDownloadJobHelper();
      bool cancelled = false;
      search.SearchCanceled += delegate { cancelled = true; };
      search.Show();

      // The Search button reads Cancel while a search runs.
      ProgramJobs.Invoke(search, "cmdSearch_Click", null, EventArgs.Empty);
      // The second click is made only once the web request is Active, so it lands on a running
      // search and the button acts as Cancel.
      ProgramJobs.PumpUntil(() => IxneLiaApplication.TransWrapper.StateOfRequest == IxneLia.SharedCodeCS.WebService.TransWrapper.RequestState.Active, 5);
      ProgramJobs.Invoke(search, "cmdSearch_Click", null, EventArgs.Empty);
      ProgramJobs.PumpUntil(() => cancelled, 5);
      search.Dispose();

      Assert.IsTrue(cancelled);
    }

    [Test]
    public void UpdateWhileBusy_DeclinedOnIdle_IsNotShownAgain()
    {
      // _updateAction is a private static field of Options. Its value is saved here and restored
      // in finally, so later tests see the setting they had.
      FieldInfo action = typeof(Options).GetField("_updateAction", BindingFlags.Static | BindingFlags.NonPublic);
      object before = action.GetValue(null);
      action.SetValue(null, Options.UPDATE_ACTION.INSTALL_AUTOMATICALLY);
      int notices = 0;
      // A Forms timer with the default 100 ms interval ticks on the UI thread, so it also fires
      // inside a message box's modal loop. On each tick it answers No to the first visible
      // MessageBoxForm and counts it as a notice.
      Timer decline = new Timer();
      decline.Tick += delegate
      {
        foreach (Form f in Application.OpenForms)
          if (f.GetType().Name == "MessageBoxForm" && f.Visible) { notices++; f.DialogResult = DialogResult.No; break; }
      };
      decline.Start();
      try
      {
        IxneLiaApplication.State = IxneLiaApplication.ApplicationState.BUSY;
        // UpdateIsAvailable arrives while BUSY, then the state goes IDLE, BUSY and IDLE again. The
        // count below expects the notice to appear once, be declined, and not come back on the
        // second IDLE.
        ProgramJobs.Invoke(form, "UpdateIsAvailable", null, new System.ComponentModel.CancelEventArgs());
        IxneLiaApplication.State = IxneLiaApplication.ApplicationState.IDLE;
        IxneLiaApplication.State = IxneLiaApplication.ApplicationState.BUSY;
        IxneLiaApplication.State = IxneLiaApplication.ApplicationState.IDLE;
      }
      finally
      {
        decline.Dispose();
        action.SetValue(null, before);
      }

      Assert.AreEqual(1, notices);
    }

    /// <summary>Selects the job's row in the main window's job list, as a click does.</summary>
    private void SelectJob(DownloadJob job)
    {
      // downloadJobsList1 is the main window's private list control; the job's row is found by
      // name and selected directly in its grid.
      DownloadJobsList list = (DownloadJobsList)ProgramJobs.Field(form, "downloadJobsList1");
      ProgramJobs.SelectRow(list, "gridDownloadJobs", list.GetDownloadJobRow(job.Name).Row);
    }

    private static string LatestBatchFile()
    {
      string latest = null;
      // With >=, a later-listed file with the same write time replaces the earlier one; with no
      // .rcf files the result is null.
      foreach (string file in Directory.GetFiles(AutomateClient.DownloadJobManager.BatchDirectory, "*.rcf"))
        if (latest == null || File.GetLastWriteTime(file) >= File.GetLastWriteTime(latest))
          latest = file;
      return latest;
    }
  }

  /// <summary>
  /// Tools > Configure Download Jobs and Tools > Manage Task Lists.
  /// </summary>
  [TestFixture]
  public class ManagerDialogsTest : AutomateTestWithTW
  {
    [Test]
    public void ConfigureDownloadJobs_New_AddsAndSavesTheJob()
    {
      FormJobManager manager = new FormJobManager();
      manager.Show();
      // The timer is armed before cmdNew_Click, because that call shows FormDownloadJob modally;
      // the timer's handler fills in the name and presses OK from inside that dialog.
      ProgramJobs.WhenShown(f => f is FormDownloadJob, f =>
      {
        ((TextBox)ProgramJobs.Field(f, "txtJobName")).Text = "Nightly";
        ProgramJobs.Invoke(f, "cmdOK_Click", null, EventArgs.Empty);
      });
      ProgramJobs.Invoke(manager, "cmdNew_Click", null, EventArgs.Empty);
      manager.Dispose();

      Assert.IsNotNull(AutomateClient.DownloadJobManager.getDownloadJob("Nightly"));
      // Finding the name in the persistence file shows that adding the job also wrote the job list
      // to disk.
      StringAssert.Contains("Nightly", File.ReadAllText(AutomateClient.DownloadJobManager.PersistenceFilename));
    }

    [Test]
    public void ManageTaskLists_EditAndDelete()
    {
      // Starts from no task lists, whatever TaskLists.ini an earlier run left.
      foreach (TaskList existing in new System.Collections.ArrayList(AutomateClient.TaskListManager.TaskLists))
        AutomateClient.TaskListManager.removeTaskList(existing);
      TaskList taskList = new TaskList();
      taskList.Name = "Daily";
      taskList.addTask(new MacroTask());
      AutomateClient.TaskListManager.addTaskList(taskList);
      DownloadJob job = new DownloadJob();
      job.Name = "Uses Daily";
      job.TaskList = taskList;
      AutomateClient.DownloadJobManager.addDownloadJob(job);
      FormTaskListManager manager = new FormTaskListManager();
      manager.Show();
      TaskListListing listing = (TaskListListing)ProgramJobs.Field(manager, "taskListListing1");

      // OK on the list as it is: the managed list would refuse its own name as taken.
      ProgramJobs.SelectRow(listing, "gridTaskLists", listing.GetTaskListRow("Daily").Row);
      // The editor is answered with OK inside cmdEdit_Click's modal loop. The edit stores a new
      // TaskList object, and the job that used the old one must now point to the new one.
      ProgramJobs.WhenShown(f => f is FormTaskList, f => ProgramJobs.Invoke(f, "cmdOK_Click", null, EventArgs.Empty));
      ProgramJobs.Invoke(manager, "cmdEdit_Click", null, EventArgs.Empty);
      TaskList edited = AutomateClient.TaskListManager.getTaskList("Daily");
      Assert.AreNotSame(taskList, edited);
      Assert.AreSame(edited, job.TaskList);

      // A list that a download job uses is not deleted, whatever the user answers.
      ProgramJobs.SelectRow(listing, "gridTaskLists", listing.GetTaskListRow("Daily").Row);
      // Yes is the answer that would delete. getTaskList still returning the same edited object
      // shows that nothing was removed or replaced.
      ProgramJobs.WhenShown(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = DialogResult.Yes);
      ProgramJobs.Invoke(manager, "cmdDelete_Click", null, EventArgs.Empty);
      manager.Dispose();
      Assert.AreSame(edited, AutomateClient.TaskListManager.getTaskList("Daily"));
    }

    /// <summary>Shows the task editor in a form, which runs its Load.</summary>
    private static T Shown<T>(T editor) where T : Control
    {
      // The host form is never closed here; each test disposes it through FindForm when done.
      Form host = new Form();
      host.Controls.Add(editor);
      host.Show();
      Application.DoEvents();
      return editor;
    }

    [Test]
    public void TaskEditors_SaveWithNothingChosen_ReturnsFalse()
    {
      Directory.CreateDirectory(tempRoot);
      Automate.UI.ExportTask export = Shown(new Automate.UI.ExportTask());
      ((TextBox)ProgramJobs.Field(export, "txtFolderPath")).Text = tempRoot;
      PrintingTask print = Shown(new PrintingTask());

      foreach (Func<bool> save in new Func<bool>[] { export.Save, print.Save })
      {
        // A fresh timer for each Save closes the warning that Save shows. Disposing it in finally
        // stops it from closing some later box if no warning appeared.
        Timer warning = ProgramJobs.WhenShown(f => f.GetType().Name == "MessageBoxForm", f => f.Close());
        try { Assert.IsFalse(save()); }
        finally { warning.Dispose(); }
      }
      Assert.IsNull(export.Task);
      Assert.IsNull(print.Task);
      // Load is still expected to have filled the format combo even though Save refused.
      Assert.Greater(((ComboBox)ProgramJobs.Field(export, "comboFormat")).Items.Count, 0);
      export.FindForm().Dispose();
      print.FindForm().Dispose();
    }

    [Test]
    public void PrintTaskEditor_NoPrinters_Loads()
    {
      // A machine with no printers: under Mono the settings the program reads are those of the
      // config system's Configuration, which lists none while the editor loads.
      object system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
      // The config system's private Configuration property gives the Configuration whose
      // AppSettings hold the Printers value changed below.
      System.Configuration.Configuration config = (System.Configuration.Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
      System.Configuration.KeyValueConfigurationElement printers = config.AppSettings.Settings["Printers"];
      string before = printers.Value;
      // The task names a printer and asks for a summary, so Load has stored settings to apply
      // after finding the printer list empty.
      PrintTask task = new PrintTask();
      task.PrinterName = "Office Printer";
      task.PrintSummary = true;
      PrintingTask print = new PrintingTask();
      print.Task = task;
      // Printers is emptied only around Shown and restored in finally, so the editor's Load sees
      // no printers while later tests see the old value.
      printers.Value = "";
      try { Shown(print); }
      finally { printers.Value = before; }

      // Load goes on past the printers to the task's other settings.
      Assert.IsTrue(((CheckBox)ProgramJobs.Field(print, "checkBoxSummary")).Checked);
      print.FindForm().Dispose();
    }

    [Test]
    public void Options_CloseDuringAuthenticationTest_WaitsForTheTest()
    {
      FormOptions options = new FormOptions();
      string stateAtClose = null;
      // The Closed handler records the form's private State at the moment the form closes.
      options.Closed += delegate { stateAtClose = ProgramJobs.Field(options, "State").ToString(); };
      // Inside ShowDialog's loop, the timer fills the three boxes and starts the authentication
      // test. It waits until the request is Active, then closes the form while the test is still
      // running.
      ProgramJobs.WhenShown(f => f is FormOptions, f =>
      {
        foreach (string box in new string[] { "txtUsername", "txtPassword", "txtPasswordConfirm" })
          ((TextBox)ProgramJobs.Field(f, box)).Text = "automate";
        ProgramJobs.Invoke(f, "cmdTestAuth_Click", null, EventArgs.Empty);
        ProgramJobs.PumpUntil(() => IxneLiaApplication.TransWrapper.StateOfRequest == IxneLia.SharedCodeCS.WebService.TransWrapper.RequestState.Active, 5);
        f.Close();
      });
      // A second timer closes the message box that the finished authentication test shows, so
      // ShowDialog can come back.
      Timer result = ProgramJobs.WhenShown(f => f.GetType().Name == "MessageBoxForm", f => f.Close());
      options.ShowDialog();
      System.Threading.Thread worker = (System.Threading.Thread)ProgramJobs.Field(options, "authenticationThread");
      // The worker thread is awaited for up to 5 seconds after the dialog returns, so it does not
      // outlive the test.
      ProgramJobs.PumpUntil(() => !worker.IsAlive, 5);
      result.Dispose();
      options.Dispose();

      // The close waits until the test reports back.
      Assert.AreEqual("Closed", stateAtClose);
    }
  }

  /// <summary>
  /// Test helper: drives the program's forms the way their event handlers are reached.
  /// </summary>
  internal static class ProgramJobs
  {
    /// <summary>Processes window messages until the condition holds, for the given seconds at the most.</summary>
    public static void PumpUntil(Func<bool> condition, int seconds)
    {
      // The condition is checked before each pass, and each pass handles pending messages, then
      // sleeps 20 ms. With a condition that never holds, as in PumpUntil(() => false, 1), this
      // simply pumps for about one second.
      DateTime end = DateTime.Now.AddSeconds(seconds);
      while (!condition() && DateTime.Now < end)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(20);
      }
      // One last pass handles messages posted after the final check. It runs even when the
      // condition already held at the start or seconds is 0.
      Application.DoEvents();
    }

    /// <summary>Runs act on the first open form that matches, once it shows, from inside the
    /// modal loop of the dialog that the next call opens. Disposing the returned timer stops the wait.</summary>
    public static Timer WhenShown(Func<Form, bool> match, Action<Form> act)
    {
      // A Forms timer ticks on the thread running the message loop, so it keeps firing inside a
      // modal dialog's loop and act runs on the UI thread.
      Timer timer = new Timer();
      timer.Interval = 100;
      timer.Tick += delegate
      {
        foreach (Form form in Application.OpenForms)
        {
          if (match(form) && form.Visible)
          {
            // The timer is disposed before act, so a modal dialog that act opens is not matched
            // again; only the first visible matching form is acted on.
            timer.Dispose();
            act(form);
            return;
          }
        }
      };
      timer.Start();
      // If no form ever matches, the caller must dispose the returned timer, or it keeps polling
      // every 100 ms.
      return timer;
    }

    /// <summary>Makes row the only selected row of the list control's grid.</summary>
    public static void SelectRow(object listControl, string gridField, Xceed.Grid.DataRow row)
    {
      Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)Field(listControl, gridField);
      // Clearing first leaves row as the only selection.
      grid.SelectedRows.Clear();
      grid.SelectedRows.Add((Xceed.Grid.CellRow)row);
    }

    public static object Field(object target, string name)
    {
      // Only non-public instance fields are searched, and private fields of base classes are not
      // found. A name that is not found makes GetField return null, so GetValue throws
      // NullReferenceException.
      return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    public static void Invoke(object target, string method, params object[] arguments)
    {
      // The method is looked up by name alone, so an overloaded name throws
      // AmbiguousMatchException. Exceptions thrown by the handler reach the caller wrapped in
      // TargetInvocationException.
      target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
    }
  }
}
