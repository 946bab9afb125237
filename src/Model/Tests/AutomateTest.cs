/*
 * Provides the base NUnit fixture for Automate model tests. SetUp turns on test mode, passes the
 * Word and TransWrapper flags to IxneLiaApplication, initializes a new AutomateClient, removes
 * every download job loaded from persistence, and then opens test.rcf from the test data directory
 * with all entries selected. TearDown destroys the application instance. The subclass sets both
 * flags to true before the base SetUp reads them.
 */
using System;
using NUnit.Framework;
using IxneLia.SharedCode;
using Automate.Model;
using IxneLia.SharedCodeCS.Util;
using IxneLia.WordController;

namespace Automate.Model.Tests
{
  public class AutomateTest : IxneLiaTest
  {
    protected String testRoot = null;
    protected String tempRoot = null;
    /// <summary>
    /// Read by SetUp; a subclass must set these before calling base.SetUp.
    /// </summary>
    protected bool initWord = false;
    protected bool initTW = false;
    protected Batch batch = null;

    #region Housekeeping
    //Setup & Tear Down

    [SetUp]
    public virtual void SetUp()
    {
      IxneLiaApplication.TestMode = true;
      
      IxneLiaApplication.InitializeWord = initWord;
      IxneLiaApplication.InitializeTransWrapper = initTW;
      IxneLiaApplication.InitializeApplication(new AutomateClient());

      //  Removes all download jobs loaded during initialization
      while (AutomateClient.DownloadJobManager.DownloadJobs.Count > 0)
      {
        // Always removes index 0, so the list shrinks until the loop ends with no jobs left.
        DownloadJob downloadJob = (DownloadJob)AutomateClient.DownloadJobManager.DownloadJobs[0];
        AutomateClient.DownloadJobManager.removeDownloadJob(downloadJob);
      }
      Assert.AreEqual(0, AutomateClient.DownloadJobManager.DownloadJobs.Count);

      testRoot = TestDataDirectory;
      testRoot += @"/Automate/";
      tempRoot = TemporaryDirectory;
      tempRoot += @"/Automate/";
      // Each test gets a freshly opened batch.
      batch = new Batch();
      batch.openBatch(testRoot + @"test.rcf");
      batch.selectAll();
    }

    [TearDown]
    public virtual void TearDown()
    {
      Log.logEvent("destroying");
      IxneLiaApplication.IxneLiaApplicationInstance.Destroy();
    }
    #endregion
  }

  public class AutomateTestWithWordAndTW : AutomateTest
  {
    [SetUp]
    public override void SetUp()
    {
      // The flags are set before base.SetUp so it can use them.
      initTW = true;
      initWord = true;
      base.SetUp();
    }
  }
}
