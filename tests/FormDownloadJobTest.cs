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
      helper.Reset();
      helper.Accounts.Add("northside");
      helper.DownloadPhysiciansAndWorkTypes();

      // The store has two worktypes of northside: History and Physical, Discharge Summary.
      ArrayList worktypes = helper.GetAllWorktypes();
      Assert.AreEqual(2, worktypes.Count);
      foreach (FormDownloadJobHelper.SuperWorktype worktype in worktypes)
        CollectionAssert.AreEqual(new string[] { "northside" }, worktype.TransAccounts);
    }
  }
}
