// Replacement of the shared library's application framework (IxneLiaApplication).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IxneLia.SharedCode;

namespace IxneLia.SharedCodeCS.Util
{
  /// <summary>
  /// The base of the program: holds the running application and the shared services
  /// (report server client, Word, update agent), its state, and runs the main form.
  /// </summary>
  public abstract class IxneLiaApplication
  {
    public enum ApplicationState { IDLE, BUSY, CONFIGURING, PROCESSING, EXITING }

    public delegate void ChangedEventHandler(EventArgs e);

    /// <summary>Raised whenever State is set.</summary>
    public static event ChangedEventHandler Changed;

    private static IxneLiaApplication instance;
    private static volatile ApplicationState state = ApplicationState.IDLE;
    private static IxneLia.SharedCodeCS.WebService.TransWrapper transWrapper;
    private static IxneLia.WordController.WordController wordController;
    private static IxneLia.SharedCodeCS.UpdateAgentLib.UpdateAgent updateAgent;
    private static PersistenceManager persistenceManager;

    /// <summary>
    /// In test mode InitializeApplication does not run the main form, and the report server
    /// client is created only when InitializeTransWrapper is set.
    /// </summary>
    public static bool TestMode { get; set; }
    public static bool InitializeWord { get; set; }
    public static bool InitializeTransWrapper { get; set; }

    /// <summary>
    /// The IxneLia folder under the common application data folder, for data shared by the
    /// IxneLia programs (such as the Config settings).
    /// </summary>
    public static string SharedDataDirectory
    {
      get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IxneLia"); }
    }

    public static void createIxneLiaDirInComAppData()
    {
      Directory.CreateDirectory(SharedDataDirectory);
    }

    /// <summary>
    /// Sets up the application and its services, calls app.Initialize() and, outside test mode,
    /// runs the main form until it closes and then calls app.Destroy(). It may be called again
    /// after Destroy().
    /// </summary>
    public static void InitializeApplication(IxneLiaApplication app)
    {
      instance = app;
      State = ApplicationState.IDLE;
      Log.logEvent("Starting " + app.getAppTitle() + " " + AppVersion);
      transWrapper = (InitializeTransWrapper || !TestMode) ? new IxneLia.SharedCodeCS.WebService.TransWrapper() : null;
      wordController = new IxneLia.WordController.WordController();
      updateAgent = new IxneLia.SharedCodeCS.UpdateAgentLib.UpdateAgent();
      persistenceManager = app.CreatePersistenceManager();
      app.Initialize();
      if (!TestMode)
      {
        Application.Run(app.getMainForm());
        app.Destroy();
      }
    }

    public static IxneLiaApplication IxneLiaApplicationInstance
    {
      get { return instance; }
    }

    public static ApplicationState State
    {
      get { return state; }
      set
      {
        state = value;
        if (Changed != null)
        {
          Changed(EventArgs.Empty);
        }
      }
    }

    /// <summary>The program's arguments, without the program itself; none in test mode, where the
    /// process is the test runner's.</summary>
    public static string[] CommandLineArguments
    {
      get
      {
        string[] all = TestMode ? new string[1] : Environment.GetCommandLineArgs();
        string[] arguments = new string[Math.Max(all.Length - 1, 0)];
        Array.Copy(all, 1, arguments, 0, arguments.Length);
        return arguments;
      }
    }

    public static IxneLia.SharedCodeCS.WebService.TransWrapper TransWrapper
    {
      get { return transWrapper; }
    }

    public static IxneLia.WordController.WordController WordController
    {
      get { return wordController; }
    }

    public static IxneLia.SharedCodeCS.UpdateAgentLib.UpdateAgent UpdateAgent
    {
      get { return updateAgent; }
    }

    /// <summary>The mail server for notices: the SmtpServer setting.</summary>
    public static string SmtpServer
    {
      get { return StubSettings.Get("SmtpServer", "localhost"); }
    }

    /// <summary>The address of the server cluster: the JezebelClusterURL setting.</summary>
    public static string JezebelClusterURL
    {
      get { return StubSettings.Get("JezebelClusterURL", ""); }
    }

    public static string AppVersion
    {
      get { return instance.AppVersionImpl; }
    }

    public virtual PersistenceManager CreatePersistenceManager()
    {
      return new PersistenceManager();
    }

    public abstract string getAppTitle();

    public abstract string getAppName();

    public abstract Icon getAppIcon();

    public abstract string AppVersionImpl { get; }

    public abstract Form getMainForm();

    /// <summary>Called by InitializeApplication once the services exist.</summary>
    public virtual void Initialize()
    {
    }

    /// <summary>Called when the application ends.</summary>
    public virtual void Destroy()
    {
      Log.logEvent("Stopping " + getAppTitle());
      // The run's listeners end with it; a later InitializeApplication starts without them.
      Changed = null;
    }
  }
}
