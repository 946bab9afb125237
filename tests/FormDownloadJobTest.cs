/*
 * Drives the download job form, its helper and the referring search form against the sample report
 * store, calling private handlers and reading private fields through ProgramJobs. Two tests close
 * a form while a background load or search runs, and check that disposal waits until that work
 * ends. The OK tests go through OkOnNewJob, which opens the form on a new job, lets the test
 * change controls and presses OK. The helper test checks that Reset drops what an earlier download
 * gathered.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using NUnit.Framework;
using Automate.Model;
using Automate.Model.Tests;
using Automate.UI;
using Automate.UI.Forms;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Tests
{
  /// <summary>
  /// The download job form and its helper, on the sample report store.
  /// </summary>
  [TestFixture]
  public class FormDownloadJobTest : AutomateTestWithTW
  {
    [Test]
    public void CloseWhileCriteriaLoad_FormStaysUntilTheLoadStops()
    {
      FormDownloadJob dialog = new FormDownloadJob();
      dialog.JobToEdit = null;
      dialog.Show();
      // Opening the Report Criteria tab starts the load.
      ((TabControl)ProgramJobs.Field(dialog, "tabJob")).SelectedIndex = 1;
      dialog.Close();

      // Close must not dispose the form while the criteria load runs; the pump below gives the
      // load up to 10 seconds to stop and let the form go.
      Assert.IsFalse(dialog.IsDisposed);
      ProgramJobs.PumpUntil(() => dialog.IsDisposed, 10);
      Assert.IsTrue(dialog.IsDisposed);
    }

    [Test]
    public void HelperReset_NextLoadListsOnlyItsAccountsWorktypes()
    {
      IxneLiaApplication.TransWrapper.Authenticate(AutomateClient.Username, AutomateClient.Password, "");
      FormDownloadJobHelper helper = new FormDownloadJobHelper();
      helper.Accounts.Add("aamt");
      helper.DownloadPhysiciansAndWorkTypes();
      // Reset must drop the aamt worktypes gathered by the first download, or the count below
      // would include them and TransAccounts would hold more than northside.
      helper.Reset();
      helper.Accounts.Add("northside");
      helper.DownloadPhysiciansAndWorkTypes();

      // The store has two worktypes of northside: History and Physical, Discharge Summary.
      ArrayList worktypes = helper.GetAllWorktypes();
      Assert.AreEqual(2, worktypes.Count);
      foreach (FormDownloadJobHelper.SuperWorktype worktype in worktypes)
        CollectionAssert.AreEqual(new string[] { "northside" }, worktype.TransAccounts);
    }

    [Test]
    public void Ok_EmailOptionsUnticked_SavesNoAddress()
    {
      DownloadJob job = OkOnNewJob(dialog =>
      {
        ((TextBox)ProgramJobs.Field(dialog, "txtEmailOnSuccess")).Text = "ops@example.org";
        ((TextBox)ProgramJobs.Field(dialog, "txtEmailOnFailure")).Text = "ops@example.org";
      });

      // With the e-mail check boxes left unticked, the typed addresses are expected to be saved as
      // empty strings.
      Assert.AreEqual("", job.EmailAddressOnSuccess);
      Assert.AreEqual("", job.EmailAddressOnFailure);
    }

    [Test]
    public void Ok_RunTaskListTickedWithNoTaskLists_SavesTheJobWithoutOne()
    {
      // Copied into a new ArrayList first, because removing from TaskLists while enumerating it
      // directly would change the collection under the loop.
      foreach (TaskList existing in new ArrayList(AutomateClient.TaskListManager.TaskLists))
        AutomateClient.TaskListManager.removeTaskList(existing);

      // With no task list to choose, ticking Run Task List is expected not to block OK, and the
      // job is saved with TaskList null.
      DownloadJob job = OkOnNewJob(dialog => ((CheckBox)ProgramJobs.Field(dialog, "checkRunTaskList")).Checked = true);

      Assert.IsNull(job.TaskList);
    }

    [Test]
    public void ReferringSearch_CloseWhileSearching_StaysUntilTheSearchEnds()
    {
      IxneLiaApplication.TransWrapper.Authenticate(AutomateClient.Username, AutomateClient.Password, "");
      FormReferringSearch search = new FormReferringSearch();
      search.SearchAccounts = new ArrayList(new string[] { "aamt" });
      search.JobHelper = new FormDownloadJobHelper();
      search.Show();
      ProgramJobs.Invoke(search, "cmdSearch_Click", null, EventArgs.Empty);
      // The search thread is read before Close, so the test can wait on it after the form has
      // refused to go.
      System.Threading.Thread thread = (System.Threading.Thread)ProgramJobs.Field(search, "searchT");
      search.Close();

      Assert.IsFalse(search.IsDisposed);
      // The first Close leaves the form open while searchT is alive; once the thread has ended, a
      // second Close disposes it.
      ProgramJobs.PumpUntil(() => !thread.IsAlive, 5);
      search.Close();
      Assert.IsTrue(search.IsDisposed);
    }

    /// <summary>Opens the form on a new job, sets it up and presses OK; returns the job.</summary>
    private static DownloadJob OkOnNewJob(Action<FormDownloadJob> setUp)
    {
      FormDownloadJob dialog = new FormDownloadJob();
      dialog.JobToEdit = null;
      dialog.Show();
      setUp(dialog);
      // cmdOK_Click is private, so it is called by name with the sender and arguments a button
      // click would pass.
      ProgramJobs.Invoke(dialog, "cmdOK_Click", null, EventArgs.Empty);
      // DialogResult OK shows that the form accepted the input; JobToEdit, set to null on entry,
      // then holds the job the form built.
      Assert.AreEqual(DialogResult.OK, dialog.DialogResult);
      return dialog.JobToEdit;
    }
  }
}
