using System;
using System.Windows.Forms;
using NUnit.Framework;
using Automate.Model;
using Automate.Model.Tests;
using Automate.UI;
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
  }
}
