/*
 * Starts the application and builds the shared managers it exposes through static properties. Main
 * prepares the app data directory and then passes a new AutomateClient to
 * IxneLiaApplication.InitializeApplication. Initialize creates the task list manager, then the
 * download job manager (which is given the task list manager), then the job history manager, the
 * batch directory cleaner and the scheduler, and stores each in a static field. Changed events
 * from both managers go to DjmTlmChanged, which switches the application state between IDLE and
 * BUSY using the summed in-progress count. Destroy stops the cleaner.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;
using IxneLia.WordController;
using Automate.Model;
using Automate.UI;

#region Using Declarations
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace Automate
{
	/// <summary>
	/// This is the main Automate Client class.
	/// </summary>
	public class AutomateClient : IxneLiaApplication
	{
		#region Class Functions

		[STAThread]
		public static void Main()
		{
      IxneLiaApplication.createIxneLiaDirInComAppData();
			IxneLiaApplication.InitializeApplication(new AutomateClient());
		}

		#endregion

    #region Variables
    /// <summary>
    /// The main UI form for the application.
    /// </summary>
    private Form mainForm = null;

    /// <summary>
    /// Set in Initialize to BaseDirectory\Batch, the same path given to the download job manager
    /// and the cleaner.
    /// </summary>
    private static string batchDirectory = null;
    private static TaskListManager taskListManager = null;
    private static DownloadJobManager downloadJobManager = null;
    private static DownloadJobHistoryManager downloadJobHistoryManager = null;
    /// <summary>
    /// Public and static; null until Initialize has run.
    /// </summary>
    public static DirectoryCleaner batchDirectoryCleaner = null;

    private static Scheduler scheduler = null;
    #endregion

    #region DJM,TLM State Machine

    /*   This static method ('DjmTlmChanged') implements a state machine between the TaskListManager and the DownloadJobManager.
    * 
    *   The IxneLiaApplication.State variable is changed to 'Busy' if a DownloadJob or a TaskList is in progress.  If there
    *   are no DownloadJobs or TaskLists in progress, then the IxneLiaApplication.State variable is changed to 'Idle'.
    * 
    *   The triggering event is the 'Changed' event of the DJM and the TLM.
    */
    protected static void DjmTlmChanged(object sender, EventArgs e)
    {   

        // Only two transitions exist, IDLE to BUSY when the count is above zero and BUSY to IDLE
        // when it is zero; any other state is left alone. For example, with one job running the
        // state becomes BUSY, a second job (count 2) keeps it BUSY, and it returns to IDLE only
        // when both counts reach 0.
        if (IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE && (Automate.AutomateClient.NumberInProgress > 0))
        {
                IxneLiaApplication.State = IxneLiaApplication.ApplicationState.BUSY;
        }
        else
            if ((IxneLiaApplication.State == IxneLiaApplication.ApplicationState.BUSY) && (Automate.AutomateClient.NumberInProgress == 0))
            {
                IxneLiaApplication.State = IxneLiaApplication.ApplicationState.IDLE;
            }
    }
    #endregion

    public override PersistenceManager CreatePersistenceManager()
    {
      return new PersistenceManager();
    }

    public override string getAppTitle()
		{
			return "Automate 2";
		}

		public override string getAppName()
		{
			return "Automate2";
		}

		public override Icon getAppIcon()
		{
      // A temporary FormMain is created only to read its Icon; the using block disposes that form
      // after the icon reference is taken.
      using (FormMain form = new FormMain())
        return form.Icon;
		}

    public override string AppVersionImpl
    {
      get
      {
        return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileMajorPart + "." +
          FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileMinorPart + "." +
          FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileBuildPart;
      }
    }

    public override Form getMainForm()
		{
      // The form is created on the first call, and every later call returns that same instance.
      if (mainForm == null)
      {
        mainForm = new FormMain();
      }
      return mainForm;
		}

    public override void Initialize()
    {
      base.Initialize();
      taskListManager = new TaskListManager();
      TaskListManager.BatchTempDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BatchTemp");
      taskListManager.PersistenceFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TaskLists.ini");
      // The handler is attached after loading, so any Changed raised while loading does not reach
      // DjmTlmChanged.
      taskListManager.loadFromPersistence();
      taskListManager.Changed += new TaskListManager.ChangedEventHandler(Automate.AutomateClient.DjmTlmChanged);

      downloadJobManager = new DownloadJobManager();
      // The download job manager receives the task list manager before it loads its persisted
      // jobs.
      downloadJobManager.TaskListManager = taskListManager;
      downloadJobManager.BatchDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Batch");
      downloadJobManager.PersistenceFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DownloadJobs.ini");
      downloadJobManager.loadFromPersistence();
      downloadJobManager.Changed += new DownloadJobManager.ChangedEventHandler(Automate.AutomateClient.DjmTlmChanged);

      downloadJobHistoryManager = new DownloadJobHistoryManager();
      downloadJobHistoryManager.PersistantFileName = System.AppDomain.CurrentDomain.BaseDirectory + "logs\\jobhistory.csv";
      downloadJobHistoryManager.loadFromDisk();

      batchDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Batch");
      batchDirectoryCleaner = new DirectoryCleaner();
      batchDirectoryCleaner.MaxAgeDays = Options.AutomaticDeleteDays;
      // CreateDirectory does nothing if the folder exists; it makes sure the Batch folder is
      // present before the cleaner is pointed at it and possibly started.
      Directory.CreateDirectory(batchDirectory);
      batchDirectoryCleaner.Directory = batchDirectory;
       
      // The cleaner runs only when the option is on. Destroy still calls stop either way.
      if (Automate.Model.Options.AutomaticDeleteArchiveFiles)
      {
        batchDirectoryCleaner.start();
      }

      scheduler = new Automate.Model.Scheduler();
    }

    public override void Destroy()
    {
      base.Destroy();
      // Any exception from stop is swallowed, including a NullReferenceException if Initialize
      // never created the cleaner.
      try
      {
        batchDirectoryCleaner.stop();
      }
      catch (Exception)
      {
      }
    }
    #region Statics
    
    //Static properties/methods

    public static String Username
    {
      // Username and Password keep no state of their own; they read and write Options directly.
      get { return Options.UserName; }
      set { Options.UserName = value; }
    }
    
    public static String Password {
    get { return Options.Password; }
    set { Options.Password = value; }
    }

    public static int NumberInProgress
    {
        get
        {
            // Needs Initialize to have run first, since both managers are null before that.
            return AutomateClient.TaskListManager.NumberInProgress + AutomateClient.DownloadJobManager.NumberInProgress;
        }
    }

    public static string BatchDirectory
    {
      get { return batchDirectory; }
    }

    public static TaskListManager TaskListManager
    {
      get { return taskListManager; }
    }
    
    public static DownloadJobManager DownloadJobManager {
      get { return downloadJobManager; }
    }

    public static DownloadJobHistoryManager DownloadJobHistoryManager
    {
      get { return downloadJobHistoryManager; }
    }

    public static Scheduler Scheduler
    {
      get { return scheduler; }
    }
  }
  #endregion
}
