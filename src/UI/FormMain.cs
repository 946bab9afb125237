using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using Xceed.SmartUI.Controls.ToolBar;

using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.WebService;
using IxneLia.SharedCodeCS.Util;
using IxneLia.SharedCodeCS.UpdateAgentLib;

using Automate.Model;

namespace Automate.UI
{
	/// <summary>
	/// Summary description for FormMain.
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		//delegates for GUI thread
		delegate void DownloadJobManager_ChangedDel(object sender, EventArgs e);
		/// <summary>
		/// Each delegate type matches the signature of the method of the same name, so that method
		/// can pass itself to Control.Invoke when InvokeRequired is true; Invoke is synchronous, so
		/// the calling worker thread blocks until the GUI thread has run the method.
		/// </summary>
		delegate void OutputToConsoleDel(string text);
		delegate void UpdateAppStatusInStatusBarDel();
		delegate void AutomateStateIdleDel();
		delegate void AutomateStateBusyDel();
		delegate void AutomateStateConfiguringDel();
		delegate void OpenDocumentFormDel(object sender, OpenDocumentFormEventArgs e);
		delegate void UpdateJobInJobListDel(DownloadJob job);
		delegate void UpdateAppDel();
		delegate void UpdateIsAvailableDel(object sender, CancelEventArgs e); 
		delegate void JobStartedUiUpdateDel();
		delegate void JobFinishedUiUpdateDel();
		delegate void TransWrapper_ConnectionToServerEstablishedDel(object sender, TransWrapper.ConnectionToServerEstablishedArgs e);
		delegate void EnableDownloadCancelDel();
		delegate void DisableDownloadCancelDel();
		delegate void EnableJobsContextMenuDel();
		delegate void DisableJobsContextMenuDel();
		delegate void RefreshDownloadJobHistoryDel();
		delegate void RunJobStartDel(bool runAssociatedTasklist);

		//inner classes
		private class OpenDocumentFormEventArgs
		{
			/// <summary>
			/// The batch is always shown; the task list is started only when runAssociatedTaskList
			/// is true and taskList is not null, and downloadJobThatTriggeredTaskList is handed on
			/// to FormDocument.SelectTaskList.
			/// </summary>
			public Batch batch=null;
			public TaskList taskList=null;
			public bool runAssociatedTaskList=false;
			public bool closeWhenTasklistFinishes=false;
			public DownloadJob downloadJobThatTriggeredTaskList=null;
		}

		//private properties
		private const int WM_SYSCOMMAND = 0x112;
		/// <summary>
		/// Matched in WndProc: SC_CLOSE is the WParam of a WM_SYSCOMMAND close request, and
		/// WM_QUERYENDSESSION is the message Windows sends when the session is ending.
		/// </summary>
		private const int SC_CLOSE = 0xF060;       
		private const int WM_QUERYENDSESSION = 0x11;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuTools;
		private System.Windows.Forms.MenuItem mnuHistory;
		private System.Windows.Forms.MenuItem mnuView;

		private bool closingForm = false;
		/// <summary>
		/// True only while the manual update check dialog in mnuUpdates_Click is open, so
		/// UpdateIsAvailable does nothing meanwhile; the finally block there always clears it
		/// again.
		/// </summary>
		private bool supressAutoUpdateNotification = false;

		private System.ComponentModel.IContainer components;
		private StatusBar statusBar1;

		public bool ClosingForm
		{
			set{
				closingForm = value;
			}
			get{return closingForm;}
		}

		/// <summary>
		/// Progresses Open, then Closing once ExitApplication has begun, then Closed once it has
		/// finished waiting; FormMain_Closing switches on it to decide whether a close request may
		/// go through.
		/// </summary>
		public enum FormMainState : int { Open, Closing, Closed };
		/// <summary>
		/// Open is the enum's zero value, so the field already reads Open before FormMain_Load
		/// assigns it.
		/// </summary>
		public FormMainState formState;
		private StatusBarPanel statusBarPanelStatus;
		private StatusBarPanel statusBarPanelRightSpacer;
		private Panel panelBottomContent;
		private Splitter splitterBottomContent;
		/// <summary>
		/// The job last started from a menu or handed over by the scheduler; the task list handlers
		/// update this job's status, and the RunJob worker thread reads it when it begins running.
		/// </summary>
		private DownloadJob selectedDownloadJob = null;
		/// <summary>
		/// Built in job_Completed and held here while the job's task list runs, so the task list
		/// handlers can add the task list name before FlushCurrentHistoryEntry stores it and sets
		/// this back to null.
		/// </summary>
		private DownloadJobHistory currentHistoryEntry = null;
		/// <summary>
		/// Set by UpdateApp; FormMain_Closing then launches the external update agent as the window
		/// closes.
		/// </summary>
		private bool updateAppOnExit = false;
		/// <summary>
		/// Set when an automatic update arrives while the application is BUSY; AutomateStateIdle
		/// clears it and shows the deferred update notice.
		/// </summary>
		private bool updateAppWhenStateIsIdle = false;
		private Xceed.SmartUI.Controls.TabStrip.SmartTabStrip smartTabStripBottom;
		private Xceed.SmartUI.Controls.TabStrip.Tab tabStripItemJobList;
		private Xceed.SmartUI.Controls.TabStrip.Tab tabStripItemJobHistory;
		private Xceed.SmartUI.Controls.TabStrip.Tab tabStripItemConsole;
		private Panel panelJobHistoryContainer;
		private Panel panelJobListContainer;
		private Panel panelConsoleContainer;
		private DownloadJobsList downloadJobsList1;
		private DownloadJobsHistory downloadJobsHistory1;
		private OutputConsole console1;
		/// <summary>
		/// Overwritten by each BeginRunDownloadJob call; the thread object is only held here.
		/// </summary>
		private Thread runJobThread;
		private Xceed.SmartUI.Controls.ToolBar.LabelTool labelTool1;
		private MenuItem mnuWindow;
		private MenuItem menuItem16;
		private MenuItem menuItem17;
		private MenuItem menuItem19;
		private MenuItem mnuOpen;
		private MenuItem mnuEdit;
		private MenuItem mnuCopy;
		private MenuItem mnuSelectAll;
		private MenuItem mnuList;
		private MenuItem mnuStatusBar;
		private MenuItem mnuConfigureJobs;
		private MenuItem mnuOptions;
		private MenuItem mnuHelp;
		private MenuItem menuItem2;
		private MenuItem mnuContents;
		private MenuItem mnuLogFile;
		private MenuItem menuItem3;
		private MenuItem mnuUpdates;
		private MenuItem menuItem4;
		private MenuItem mnuAbout;
		private SeparatorTool separatorTool1;
		private SeparatorTool separatorTool2;
		private MenuItem mnuTaskManager;
		private MainMenu mainMenu;
		private OpenFileDialog openFileDialogRCF;
		private SmartToolBar smartToolBarMain;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolbttnOpen;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolbttnClose;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolbttnCopy;
		private MenuItem mnuWCascade;
		private MenuItem mnuWHorizontal;
		private MenuItem mnuWVertical;
		private MenuItem mnuWArrange;

		private Automate.UI.Forms.FormMainSettings formSettings;

		private System.Windows.Forms.FormWindowState lastWindowState;
		private MenuItem mnuOpenMRU;
		private MenuItem menuItem1;
		private ContextMenu cmenuJobs;
		private MenuItem mnuDownloadNow;
		private MenuItem mnuDownloadAndExecute;
		private MenuItem menuItem5;
		private MenuItem mnuJobEdit;
		private MenuItem mnuJobRemove;
		private MenuItem menuItem9;
		private MenuItem mnuCancelJob;
		private MenuItem mnuCancelJobSeparator;
		private MenuItem mnuConsole;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolbttnStart;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolbttnPause;
		private StatusBarPanel statusBarPanelAppState;
		private System.Windows.Forms.Timer timerStartDelayedProcs;
		private ContextMenu cmenuHistory;
		private MenuItem mnuOpenArchivedBatch;
		private ImageList imageListTabs;
		private ImageList imageListToolbar;
		private Panel panelMainToolbarSepBttm;
		private NotifyIcon notifyIconMain;
		private ContextMenu cmNotifyIcon;
		private MenuItem mnuShowAutomate;
		private MenuItem menuItem6;
		private MenuItem mnuExitFromNotifyIcon;
		private MenuItem menuItem7;
		private MenuItem mnuRefreshHistory;
		private HelpProvider helpProvider1;
		private StatusBarPanel statusBarPanelServerURL;
		private StatusBarPanel statusBarPanelVersion;
		public FormMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Created before the Move and SizeChanged handlers are attached, because those
			// handlers write the current bounds into it.
			formSettings = new Automate.UI.Forms.FormMainSettings();

			this.Move += new EventHandler(this.FormMain_Move);
			this.SizeChanged += new System.EventHandler(this.FormMain_SizeChanged);
			this.Closing += new CancelEventHandler(this.FormMain_Closing); 

			// The popup handlers recompute which context menu items are enabled each time a menu
			// opens, from the row count or the application state at that moment.
			this.cmenuHistory.Popup += new EventHandler(cmenuHistory_Popup);
			this.cmenuJobs.Popup += new EventHandler(cmenuJobs_Popup);
			this.notifyIconMain.DoubleClick += new EventHandler(notifyIconMain_DoubleClick);
		}

		#region Client Hooks

		/// <summary>
		/// Raised by the shared TransWrapper; it replaces the server URL shown by FormMain_Load
		/// with the fully qualified name of the server actually reached.
		/// </summary>
		private void TransWrapper_ConnectionToServerEstablished(object sender, TransWrapper.ConnectionToServerEstablishedArgs e)
		{
			if(this.InvokeRequired){
				TransWrapper_ConnectionToServerEstablishedDel del = new TransWrapper_ConnectionToServerEstablishedDel(TransWrapper_ConnectionToServerEstablished);
				Invoke(del, new object[]{sender, e});
			}else{
				this.statusBarPanelServerURL.Text = e.serverFQDN;
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuOpen = new System.Windows.Forms.MenuItem();
            this.mnuOpenMRU = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.mnuEdit = new System.Windows.Forms.MenuItem();
            this.mnuCopy = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.mnuSelectAll = new System.Windows.Forms.MenuItem();
            this.mnuView = new System.Windows.Forms.MenuItem();
            this.mnuHistory = new System.Windows.Forms.MenuItem();
            this.mnuList = new System.Windows.Forms.MenuItem();
            this.mnuConsole = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.mnuStatusBar = new System.Windows.Forms.MenuItem();
            this.mnuTools = new System.Windows.Forms.MenuItem();
            this.mnuConfigureJobs = new System.Windows.Forms.MenuItem();
            this.mnuTaskManager = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mnuOptions = new System.Windows.Forms.MenuItem();
            this.mnuWindow = new System.Windows.Forms.MenuItem();
            this.mnuWCascade = new System.Windows.Forms.MenuItem();
            this.mnuWHorizontal = new System.Windows.Forms.MenuItem();
            this.mnuWVertical = new System.Windows.Forms.MenuItem();
            this.mnuWArrange = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.mnuContents = new System.Windows.Forms.MenuItem();
            this.mnuLogFile = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.mnuUpdates = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarPanelStatus = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanelServerURL = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanelAppState = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanelVersion = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanelRightSpacer = new System.Windows.Forms.StatusBarPanel();
            this.panelBottomContent = new System.Windows.Forms.Panel();
            this.panelConsoleContainer = new System.Windows.Forms.Panel();
            this.panelJobListContainer = new System.Windows.Forms.Panel();
            this.cmenuJobs = new System.Windows.Forms.ContextMenu();
            this.mnuDownloadNow = new System.Windows.Forms.MenuItem();
            this.mnuDownloadAndExecute = new System.Windows.Forms.MenuItem();
            this.mnuCancelJobSeparator = new System.Windows.Forms.MenuItem();
            this.mnuCancelJob = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.mnuJobEdit = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.mnuJobRemove = new System.Windows.Forms.MenuItem();
            this.panelJobHistoryContainer = new System.Windows.Forms.Panel();
            this.cmenuHistory = new System.Windows.Forms.ContextMenu();
            this.mnuOpenArchivedBatch = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.mnuRefreshHistory = new System.Windows.Forms.MenuItem();
            this.smartTabStripBottom = new Xceed.SmartUI.Controls.TabStrip.SmartTabStrip(this.components);
            this.tabStripItemJobList = new Xceed.SmartUI.Controls.TabStrip.Tab("Download Job List", 0);
            this.tabStripItemJobHistory = new Xceed.SmartUI.Controls.TabStrip.Tab("Download Job History", 1);
            this.tabStripItemConsole = new Xceed.SmartUI.Controls.TabStrip.Tab("Console", 2);
            this.imageListTabs = new System.Windows.Forms.ImageList(this.components);
            this.splitterBottomContent = new System.Windows.Forms.Splitter();
            this.smartToolBarMain = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
            this.toolbttnOpen = new Xceed.SmartUI.Controls.ToolBar.Tool(1);
            this.toolbttnClose = new Xceed.SmartUI.Controls.ToolBar.Tool("CLS");
            this.separatorTool1 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this.toolbttnCopy = new Xceed.SmartUI.Controls.ToolBar.Tool("CPY", 0);
            this.separatorTool2 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this.labelTool1 = new Xceed.SmartUI.Controls.ToolBar.LabelTool("Scheduler:");
            this.toolbttnStart = new Xceed.SmartUI.Controls.ToolBar.Tool(2);
            this.toolbttnPause = new Xceed.SmartUI.Controls.ToolBar.Tool(3);
            this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialogRCF = new System.Windows.Forms.OpenFileDialog();
            this.timerStartDelayedProcs = new System.Windows.Forms.Timer(this.components);
            this.panelMainToolbarSepBttm = new System.Windows.Forms.Panel();
            this.notifyIconMain = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmNotifyIcon = new System.Windows.Forms.ContextMenu();
            this.mnuShowAutomate = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.mnuExitFromNotifyIcon = new System.Windows.Forms.MenuItem();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.console1 = new Automate.UI.OutputConsole();
            this.downloadJobsList1 = new Automate.UI.DownloadJobsList();
            this.downloadJobsHistory1 = new Automate.UI.DownloadJobsHistory();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelServerURL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelAppState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelRightSpacer)).BeginInit();
            this.panelBottomContent.SuspendLayout();
            this.panelConsoleContainer.SuspendLayout();
            this.panelJobListContainer.SuspendLayout();
            this.panelJobHistoryContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.smartTabStripBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.smartToolBarMain)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuView,
            this.mnuTools,
            this.mnuWindow,
            this.mnuHelp});
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuOpen,
            this.mnuOpenMRU,
            this.menuItem19,
            this.mnuExit});
            this.mnuFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.mnuFile.Text = "&File";
            // 
            // mnuOpen
            // 
            this.mnuOpen.Index = 0;
            this.mnuOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.mnuOpen.Text = "&Open...";
            this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
            // 
            // mnuOpenMRU
            // 
            this.mnuOpenMRU.Index = 1;
            this.mnuOpenMRU.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
            this.mnuOpenMRU.Text = "&Open Recent";
            this.mnuOpenMRU.Visible = false;
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "dsf";
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 2;
            this.menuItem19.MergeOrder = 10;
            this.menuItem19.Text = "-";
            // 
            // mnuExit
            // 
            this.mnuExit.Index = 3;
            this.mnuExit.MergeOrder = 10;
            this.mnuExit.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftX;
            this.mnuExit.Text = "E&xit...";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Index = 1;
            this.mnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuCopy,
            this.menuItem16,
            this.mnuSelectAll});
            this.mnuEdit.MergeOrder = 1;
            this.mnuEdit.Text = "&Edit";
            this.mnuEdit.Visible = false;
            // 
            // mnuCopy
            // 
            this.mnuCopy.Index = 0;
            this.mnuCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.mnuCopy.Text = "&Copy";
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 1;
            this.menuItem16.Text = "-";
            // 
            // mnuSelectAll
            // 
            this.mnuSelectAll.Index = 2;
            this.mnuSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            this.mnuSelectAll.Text = "Select &All";
            // 
            // mnuView
            // 
            this.mnuView.Index = 2;
            this.mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuHistory,
            this.mnuList,
            this.mnuConsole,
            this.menuItem17,
            this.mnuStatusBar});
            this.mnuView.MergeOrder = 2;
            this.mnuView.Text = "&View";
            this.mnuView.Popup += new System.EventHandler(this.mnuView_Popup);
            // 
            // mnuHistory
            // 
            this.mnuHistory.Checked = true;
            this.mnuHistory.Index = 0;
            this.mnuHistory.Text = "Download Jobs &History";
            this.mnuHistory.Click += new System.EventHandler(this.mnuHistory_Click);
            // 
            // mnuList
            // 
            this.mnuList.Checked = true;
            this.mnuList.Index = 1;
            this.mnuList.Text = "Download Jobs &List";
            this.mnuList.Click += new System.EventHandler(this.mnuList_Click);
            // 
            // mnuConsole
            // 
            this.mnuConsole.Checked = true;
            this.mnuConsole.Index = 2;
            this.mnuConsole.Text = "&Console";
            this.mnuConsole.Click += new System.EventHandler(this.mnuConsole_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 3;
            this.menuItem17.Text = "-";
            // 
            // mnuStatusBar
            // 
            this.mnuStatusBar.Checked = true;
            this.mnuStatusBar.Index = 4;
            this.mnuStatusBar.Text = "Status &Bar";
            this.mnuStatusBar.Click += new System.EventHandler(this.mnuStatusBar_Click);
            // 
            // mnuTools
            // 
            this.mnuTools.Index = 3;
            this.mnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuConfigureJobs,
            this.mnuTaskManager,
            this.menuItem2,
            this.mnuOptions});
            this.mnuTools.MergeOrder = 3;
            this.mnuTools.Text = "&Tools";
            // 
            // mnuConfigureJobs
            // 
            this.mnuConfigureJobs.Index = 0;
            this.mnuConfigureJobs.Text = "&Configure Download Jobs...";
            this.mnuConfigureJobs.Click += new System.EventHandler(this.mnuConfigureJobs_Click);
            // 
            // mnuTaskManager
            // 
            this.mnuTaskManager.Index = 1;
            this.mnuTaskManager.Text = "&Manage Task Lists...";
            this.mnuTaskManager.Click += new System.EventHandler(this.mnuTaskManager_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "-";
            // 
            // mnuOptions
            // 
            this.mnuOptions.Index = 3;
            this.mnuOptions.Text = "&Options...";
            this.mnuOptions.Click += new System.EventHandler(this.mnuOptions_Click);
            // 
            // mnuWindow
            // 
            this.mnuWindow.Index = 4;
            this.mnuWindow.MdiList = true;
            this.mnuWindow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuWCascade,
            this.mnuWHorizontal,
            this.mnuWVertical,
            this.mnuWArrange});
            this.mnuWindow.MergeOrder = 4;
            this.mnuWindow.Text = "&Window";
            // 
            // mnuWCascade
            // 
            this.mnuWCascade.Index = 0;
            this.mnuWCascade.RadioCheck = true;
            this.mnuWCascade.Text = "&Cascade";
            this.mnuWCascade.Click += new System.EventHandler(this.mnuWCascade_Click);
            // 
            // mnuWHorizontal
            // 
            this.mnuWHorizontal.Index = 1;
            this.mnuWHorizontal.RadioCheck = true;
            this.mnuWHorizontal.Text = "Tile &Horizontal";
            this.mnuWHorizontal.Click += new System.EventHandler(this.mnuWHorizontal_Click);
            // 
            // mnuWVertical
            // 
            this.mnuWVertical.Index = 2;
            this.mnuWVertical.RadioCheck = true;
            this.mnuWVertical.Text = "Tile &Vertical";
            this.mnuWVertical.Click += new System.EventHandler(this.mnuWVertical_Click);
            // 
            // mnuWArrange
            // 
            this.mnuWArrange.Index = 3;
            this.mnuWArrange.RadioCheck = true;
            this.mnuWArrange.Text = "&Arrange Icons";
            this.mnuWArrange.Click += new System.EventHandler(this.mnuWArrange_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.Index = 5;
            this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuContents,
            this.mnuLogFile,
            this.menuItem3,
            this.mnuUpdates,
            this.menuItem4,
            this.mnuAbout});
            this.mnuHelp.MergeOrder = 5;
            this.mnuHelp.Text = "&Help";
            // 
            // mnuContents
            // 
            this.mnuContents.Index = 0;
            this.mnuContents.Text = "&Contents";
            this.mnuContents.Click += new System.EventHandler(this.mnuContents_Click);
            // 
            // mnuLogFile
            // 
            this.mnuLogFile.Index = 1;
            this.mnuLogFile.Text = "Show &Log File";
            this.mnuLogFile.Click += new System.EventHandler(this.mnuLogFile_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "-";
            // 
            // mnuUpdates
            // 
            this.mnuUpdates.Index = 3;
            this.mnuUpdates.Text = "Check for &Updates";
            this.mnuUpdates.Click += new System.EventHandler(this.mnuUpdates_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 4;
            this.menuItem4.Text = "-";
            // 
            // mnuAbout
            // 
            this.mnuAbout.Index = 5;
            this.mnuAbout.Text = "&About...";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 55);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanelStatus,
            this.statusBarPanelServerURL,
            this.statusBarPanelAppState,
            this.statusBarPanelVersion,
            this.statusBarPanelRightSpacer});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(802, 22);
            this.statusBar1.TabIndex = 5;
            this.statusBar1.Text = "statusBarMain";
            // 
            // statusBarPanelStatus
            // 
            this.statusBarPanelStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanelStatus.Name = "statusBarPanelStatus";
            this.statusBarPanelStatus.Text = "Ready";
            this.statusBarPanelStatus.Width = 386;
            // 
            // statusBarPanelServerURL
            // 
            this.statusBarPanelServerURL.Name = "statusBarPanelServerURL";
            this.statusBarPanelServerURL.Width = 300;
            // 
            // statusBarPanelAppState
            // 
            this.statusBarPanelAppState.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.statusBarPanelAppState.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.statusBarPanelAppState.MinWidth = 40;
            this.statusBarPanelAppState.Name = "statusBarPanelAppState";
            this.statusBarPanelAppState.Text = "Idle";
            this.statusBarPanelAppState.Width = 40;
            // 
            // statusBarPanelVersion
            // 
            this.statusBarPanelVersion.MinWidth = 50;
            this.statusBarPanelVersion.Name = "statusBarPanelVersion";
            this.statusBarPanelVersion.Width = 50;
            // 
            // statusBarPanelRightSpacer
            // 
            this.statusBarPanelRightSpacer.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.statusBarPanelRightSpacer.Name = "statusBarPanelRightSpacer";
            this.statusBarPanelRightSpacer.Width = 10;
            // 
            // panelBottomContent
            // 
            this.panelBottomContent.Controls.Add(this.panelConsoleContainer);
            this.panelBottomContent.Controls.Add(this.panelJobListContainer);
            this.panelBottomContent.Controls.Add(this.panelJobHistoryContainer);
            this.panelBottomContent.Controls.Add(this.smartTabStripBottom);
            this.panelBottomContent.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottomContent.Location = new System.Drawing.Point(0, -116);
            this.panelBottomContent.Name = "panelBottomContent";
            this.panelBottomContent.Size = new System.Drawing.Size(802, 171);
            this.panelBottomContent.TabIndex = 6;
            // 
            // panelConsoleContainer
            // 
            this.panelConsoleContainer.Controls.Add(this.console1);
            this.panelConsoleContainer.Location = new System.Drawing.Point(402, 9);
            this.panelConsoleContainer.Name = "panelConsoleContainer";
            this.panelConsoleContainer.Size = new System.Drawing.Size(174, 100);
            this.panelConsoleContainer.TabIndex = 3;
            // 
            // panelJobListContainer
            // 
            this.panelJobListContainer.Controls.Add(this.downloadJobsList1);
            this.panelJobListContainer.Location = new System.Drawing.Point(12, 9);
            this.panelJobListContainer.Name = "panelJobListContainer";
            this.panelJobListContainer.Size = new System.Drawing.Size(180, 100);
            this.panelJobListContainer.TabIndex = 2;
            // 
            // cmenuJobs
            // 
            this.cmenuJobs.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuDownloadNow,
            this.mnuDownloadAndExecute,
            this.mnuCancelJobSeparator,
            this.mnuCancelJob,
            this.menuItem5,
            this.mnuJobEdit,
            this.menuItem9,
            this.mnuJobRemove});
            // 
            // mnuDownloadNow
            // 
            this.mnuDownloadNow.Index = 0;
            this.mnuDownloadNow.Text = "Download Now";
            this.mnuDownloadNow.Click += new System.EventHandler(this.mnuDownloadNow_Click);
            // 
            // mnuDownloadAndExecute
            // 
            this.mnuDownloadAndExecute.Index = 1;
            this.mnuDownloadAndExecute.Text = "Download Now and Run Task List";
            this.mnuDownloadAndExecute.Click += new System.EventHandler(this.mnuDownloadAndExecute_Click);
            // 
            // mnuCancelJobSeparator
            // 
            this.mnuCancelJobSeparator.Index = 2;
            this.mnuCancelJobSeparator.Text = "-";
            this.mnuCancelJobSeparator.Visible = false;
            // 
            // mnuCancelJob
            // 
            this.mnuCancelJob.Index = 3;
            this.mnuCancelJob.Text = "Cancel Download";
            this.mnuCancelJob.Visible = false;
            this.mnuCancelJob.Click += new System.EventHandler(this.mnuCancelJob_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "-";
            // 
            // mnuJobEdit
            // 
            this.mnuJobEdit.Index = 5;
            this.mnuJobEdit.Text = "Edit";
            this.mnuJobEdit.Click += new System.EventHandler(this.mnuJobEdit_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 6;
            this.menuItem9.Text = "-";
            // 
            // mnuJobRemove
            // 
            this.mnuJobRemove.Index = 7;
            this.mnuJobRemove.Text = "Delete";
            this.mnuJobRemove.Click += new System.EventHandler(this.mnuJobRemove_Click);
            // 
            // panelJobHistoryContainer
            // 
            this.panelJobHistoryContainer.Controls.Add(this.downloadJobsHistory1);
            this.panelJobHistoryContainer.Location = new System.Drawing.Point(210, 9);
            this.panelJobHistoryContainer.Name = "panelJobHistoryContainer";
            this.panelJobHistoryContainer.Size = new System.Drawing.Size(180, 100);
            this.panelJobHistoryContainer.TabIndex = 1;
            // 
            // cmenuHistory
            // 
            this.cmenuHistory.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuOpenArchivedBatch,
            this.menuItem7,
            this.mnuRefreshHistory});
            // 
            // mnuOpenArchivedBatch
            // 
            this.mnuOpenArchivedBatch.Index = 0;
            this.mnuOpenArchivedBatch.Text = "Open Archived Batch";
            this.mnuOpenArchivedBatch.Click += new System.EventHandler(this.mnuOpenArchivedBatch_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 1;
            this.menuItem7.Text = "-";
            // 
            // mnuRefreshHistory
            // 
            this.mnuRefreshHistory.Index = 2;
            this.mnuRefreshHistory.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.mnuRefreshHistory.Text = "Refresh";
            this.mnuRefreshHistory.Click += new System.EventHandler(this.mnuRefreshHistory_Click);
            // 
            // smartTabStripBottom
            // 
            this.helpProvider1.SetHelpKeyword(this.smartTabStripBottom, "Main Menu Tabs");
            this.helpProvider1.SetHelpNavigator(this.smartTabStripBottom, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.smartTabStripBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.smartTabStripBottom.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.tabStripItemJobList,
            this.tabStripItemJobHistory,
            this.tabStripItemConsole});
            this.smartTabStripBottom.ItemsImageList = this.imageListTabs;
            this.smartTabStripBottom.Location = new System.Drawing.Point(0, 150);
            this.smartTabStripBottom.Name = "smartTabStripBottom";
            this.helpProvider1.SetShowHelp(this.smartTabStripBottom, true);
            this.smartTabStripBottom.Size = new System.Drawing.Size(802, 21);
            this.smartTabStripBottom.TabIndex = 0;
            this.smartTabStripBottom.Text = "smartTabStripBottom";
            // 
            // tabStripItemJobList
            // 
            this.tabStripItemJobList.ImageIndex = 0;
            this.tabStripItemJobList.Name = "tabStripItemJobList";
            this.tabStripItemJobList.Text = "Download Job List";
            this.tabStripItemJobList.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.tabStripItemJobList_Click);
            // 
            // tabStripItemJobHistory
            // 
            this.tabStripItemJobHistory.ImageIndex = 1;
            this.tabStripItemJobHistory.Name = "tabStripItemJobHistory";
            this.tabStripItemJobHistory.Text = "Download Job History";
            this.tabStripItemJobHistory.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.tabStripItemJobHistory_Click);
            // 
            // tabStripItemConsole
            // 
            this.tabStripItemConsole.ImageIndex = 2;
            this.tabStripItemConsole.Name = "tabStripItemConsole";
            this.tabStripItemConsole.Text = "Console";
            this.tabStripItemConsole.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.tabStripItemConsole_Click);
            // 
            // imageListTabs
            // 
            this.imageListTabs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTabs.ImageStream")));
            this.imageListTabs.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTabs.Images.SetKeyName(0, "");
            this.imageListTabs.Images.SetKeyName(1, "");
            this.imageListTabs.Images.SetKeyName(2, "");
            // 
            // splitterBottomContent
            // 
            this.splitterBottomContent.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitterBottomContent.Location = new System.Drawing.Point(0, -119);
            this.splitterBottomContent.Name = "splitterBottomContent";
            this.splitterBottomContent.Size = new System.Drawing.Size(802, 3);
            this.splitterBottomContent.TabIndex = 7;
            this.splitterBottomContent.TabStop = false;
            // 
            // smartToolBarMain
            // 
            this.smartToolBarMain.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.toolbttnOpen,
            this.toolbttnClose,
            this.separatorTool1,
            this.toolbttnCopy,
            this.separatorTool2,
            this.labelTool1,
            this.toolbttnStart,
            this.toolbttnPause});
            this.smartToolBarMain.ItemsImageList = this.imageListToolbar;
            this.smartToolBarMain.Location = new System.Drawing.Point(0, 0);
            this.smartToolBarMain.Name = "smartToolBarMain";
            this.smartToolBarMain.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.smartToolBarMain.Size = new System.Drawing.Size(802, 26);
            this.smartToolBarMain.TabIndex = 9;
            this.smartToolBarMain.Text = "smartToolBarMain";
            this.smartToolBarMain.UIStyle = Xceed.SmartUI.UIStyle.UIStyle.WindowsXP;
            // 
            // toolbttnOpen
            // 
            this.toolbttnOpen.ImageIndex = 1;
            this.toolbttnOpen.Name = "toolbttnOpen";
            this.toolbttnOpen.ToolTipText = "Open Batch File";
            this.toolbttnOpen.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolbttnOpen_Click);
            // 
            // toolbttnClose
            // 
            this.toolbttnClose.Enabled = false;
            this.toolbttnClose.Name = "toolbttnClose";
            this.toolbttnClose.Text = "CLS";
            this.toolbttnClose.ToolTipText = "Close";
            this.toolbttnClose.Visible = false;
            // 
            // separatorTool1
            // 
            this.separatorTool1.Name = "separatorTool1";
            this.separatorTool1.Visible = false;
            // 
            // toolbttnCopy
            // 
            this.toolbttnCopy.ImageIndex = 0;
            this.toolbttnCopy.Name = "toolbttnCopy";
            this.toolbttnCopy.Text = "CPY";
            this.toolbttnCopy.ToolTipText = "Copy";
            this.toolbttnCopy.Visible = false;
            // 
            // separatorTool2
            // 
            this.separatorTool2.Name = "separatorTool2";
            // 
            // labelTool1
            // 
            this.labelTool1.Name = "labelTool1";
            this.labelTool1.Text = "Scheduler:";
            // 
            // toolbttnStart
            // 
            this.toolbttnStart.ImageIndex = 2;
            this.toolbttnStart.Name = "toolbttnStart";
            this.toolbttnStart.ToolTipText = "Start Scheduler";
            this.toolbttnStart.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolbttnStart_Click);
            // 
            // toolbttnPause
            // 
            this.toolbttnPause.Enabled = false;
            this.toolbttnPause.ImageIndex = 3;
            this.toolbttnPause.Name = "toolbttnPause";
            this.toolbttnPause.ToolTipText = "Pause Scheduler";
            this.toolbttnPause.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolbttnPause_Click);
            // 
            // imageListToolbar
            // 
            this.imageListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
            this.imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListToolbar.Images.SetKeyName(0, "");
            this.imageListToolbar.Images.SetKeyName(1, "");
            this.imageListToolbar.Images.SetKeyName(2, "");
            this.imageListToolbar.Images.SetKeyName(3, "");
            // 
            // timerStartDelayedProcs
            // 
            this.timerStartDelayedProcs.Interval = 500;
            // 
            // panelMainToolbarSepBttm
            // 
            this.panelMainToolbarSepBttm.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMainToolbarSepBttm.Location = new System.Drawing.Point(0, 26);
            this.panelMainToolbarSepBttm.Name = "panelMainToolbarSepBttm";
            this.panelMainToolbarSepBttm.Size = new System.Drawing.Size(802, 4);
            this.panelMainToolbarSepBttm.TabIndex = 11;
            // 
            // notifyIconMain
            // 
            this.notifyIconMain.ContextMenu = this.cmNotifyIcon;
            this.notifyIconMain.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIconMain.Icon")));
            this.notifyIconMain.Text = "IxneLia Automate";
            // 
            // cmNotifyIcon
            // 
            this.cmNotifyIcon.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuShowAutomate,
            this.menuItem6,
            this.mnuExitFromNotifyIcon});
            // 
            // mnuShowAutomate
            // 
            this.mnuShowAutomate.DefaultItem = true;
            this.mnuShowAutomate.Index = 0;
            this.mnuShowAutomate.Text = "Show Automate";
            this.mnuShowAutomate.Click += new System.EventHandler(this.mnuShowAutomate_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 1;
            this.menuItem6.Text = "-";
            // 
            // mnuExitFromNotifyIcon
            // 
            this.mnuExitFromNotifyIcon.Index = 2;
            this.mnuExitFromNotifyIcon.Text = "Exit Automate...";
            this.mnuExitFromNotifyIcon.Click += new System.EventHandler(this.mnuExitFromNotifyIcon_Click);
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "Automate.chm";
            // 
            // console1
            // 
            this.console1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.console1.IncludeDateTime = true;
            this.console1.Location = new System.Drawing.Point(0, 0);
            this.console1.Name = "console1";
            this.console1.Size = new System.Drawing.Size(174, 100);
            this.console1.TabIndex = 0;
            // 
            // downloadJobsList1
            // 
            this.downloadJobsList1.ContextMenu = this.cmenuJobs;
            this.downloadJobsList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.downloadJobsList1.Location = new System.Drawing.Point(0, 0);
            this.downloadJobsList1.Name = "downloadJobsList1";
            this.downloadJobsList1.Size = new System.Drawing.Size(180, 100);
            this.downloadJobsList1.TabIndex = 0;
            // 
            // downloadJobsHistory1
            // 
            this.downloadJobsHistory1.ContextMenu = this.cmenuHistory;
            this.downloadJobsHistory1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.downloadJobsHistory1.Location = new System.Drawing.Point(0, 0);
            this.downloadJobsHistory1.Name = "downloadJobsHistory1";
            this.downloadJobsHistory1.Size = new System.Drawing.Size(180, 100);
            this.downloadJobsHistory1.TabIndex = 0;
            // 
            // FormMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(802, 77);
            this.Controls.Add(this.panelMainToolbarSepBttm);
            this.Controls.Add(this.smartToolBarMain);
            this.Controls.Add(this.splitterBottomContent);
            this.Controls.Add(this.panelBottomContent);
            this.Controls.Add(this.statusBar1);
            this.helpProvider1.SetHelpKeyword(this, "Automate Menu");
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Menu = this.mainMenu;
            this.Name = "FormMain";
            this.helpProvider1.SetShowHelp(this, true);
            this.Text = "FormMain";
            this.Load += new System.EventHandler(this.FormMain_Load);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelServerURL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelAppState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelRightSpacer)).EndInit();
            this.panelBottomContent.ResumeLayout(false);
            this.panelConsoleContainer.ResumeLayout(false);
            this.panelJobListContainer.ResumeLayout(false);
            this.panelJobHistoryContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.smartTabStripBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.smartToolBarMain)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Startup order matters: settings are read before StartMinimized is applied, so the option
		/// overrides the restored window state, and scheduler handlers are attached before the
		/// scheduler starts.
		/// </summary>
		private void FormMain_Load(object sender, System.EventArgs e)
		{
			lastWindowState = this.WindowState;
			this.Text=Application.ProductName;
			statusBarPanelServerURL.Text=IxneLiaApplication.TransWrapper.ServerUrl;
			statusBarPanelVersion.Text=Application.ProductVersion;
			// Paints the title and status bar text before the slower steps below run.
			this.Refresh();

			// The designer lays the three containers side by side for editing; at run time all of
			// them fill the bottom panel and the Focus methods keep just one visible.
			panelConsoleContainer.Dock=DockStyle.Fill;
			panelJobHistoryContainer.Dock=DockStyle.Fill;
			panelJobListContainer.Dock=DockStyle.Fill;

			FocusJobList();
			ReadFormSettings();

			LoadCommandLineFilenames();

			SubscribeToEvents();

			// Starting the update agent here means UpdateIsAvailable can fire before formState is
			// set to Open, but it only reads options and application state.
			StartUpdateAgent();
			SubscribeToScheduler();
			StartScheduler();

			// With no jobs, the Download, Edit and Delete items have no selected job to work on,
			// so they are disabled; DownloadJobManager_Changed repeats this check after every
			// change.
			if(downloadJobsList1.TotalRows == 0)
			{
				DisableJobsContextMenu();
			}
			else
			{
				EnableJobsContextMenu();
			}

			if(Automate.Model.Options.StartMinimized)
			{
				WindowState=FormWindowState.Minimized;
			}

			formState = FormMainState.Open;
		}

		/// <summary>
		/// Each command line argument is treated as a batch file path and opened in its own
		/// document window; with no arguments (null) nothing is opened, and OpenFile has no try, so
		/// an exception from Batch.openBatch reaches FormMain_Load.
		/// </summary>
		private void LoadCommandLineFilenames()
		{
			if(IxneLiaApplication.CommandLineArguments != null)
			{
				foreach(string filePath in IxneLiaApplication.CommandLineArguments)
				{
					OpenFile(filePath);
				}
			}
		}

		/// <summary>
		/// Hooks the close buttons of the three bottom tool windows, then the job manager,
		/// application state and server connection events whose handlers marshal to the GUI thread
		/// themselves.
		/// </summary>
		private void SubscribeToEvents()
		{
			SubscribeToToolWindowsEvents();
			AutomateClient.DownloadJobManager.Changed += new DownloadJobManager.ChangedEventHandler(DownloadJobManager_Changed);
			IxneLiaApplication.Changed += new IxneLiaApplication.ChangedEventHandler(AutomateClient_Changed);
			IxneLiaApplication.TransWrapper.ConnectionToServerEstablished += new IxneLia.SharedCodeCS.WebService.TransWrapper.ConnectionToServerEstablishedHandler(TransWrapper_ConnectionToServerEstablished);
		}

		/// <summary>
		/// Enables the four job actions of the jobs context menu; DisableJobsContextMenu below is
		/// its exact inverse, and both can be called from any thread.
		/// </summary>
		private void EnableJobsContextMenu()
		{
			if(this.InvokeRequired)
			{
				EnableJobsContextMenuDel del = new EnableJobsContextMenuDel(EnableJobsContextMenu);
				Invoke(del);
			}
			else
			{
				mnuDownloadAndExecute.Enabled = true;
				mnuDownloadNow.Enabled = true;
				mnuJobRemove.Enabled = true;
				mnuJobEdit.Enabled = true;
			}
		}

		private void DisableJobsContextMenu()
		{
			if(this.InvokeRequired)
			{
				DisableJobsContextMenuDel del = new DisableJobsContextMenuDel(DisableJobsContextMenu);
				Invoke(del);
			}
			else
			{
				mnuDownloadAndExecute.Enabled = false;
				mnuDownloadNow.Enabled = false;
				mnuJobRemove.Enabled = false;
				mnuJobEdit.Enabled = false;
			}
		}

		#region Download Job Manager event handlers
		/// <summary>
		/// Reloads every row of the job list rather than one row, then re-evaluates the context
		/// menu; for example, deleting the last job leaves TotalRows at 0 and disables the job
		/// actions.
		/// </summary>
		private void DownloadJobManager_Changed(object sender, EventArgs e)
		{
			if(this.InvokeRequired)
			{
				DownloadJobManager_ChangedDel del = new DownloadJobManager_ChangedDel(DownloadJobManager_Changed);
				Invoke(del, new object[]{sender,e});
			}
			else
			{
				downloadJobsList1.LoadDownloadJobs();

				if(downloadJobsList1.TotalRows == 0)
				{
					DisableJobsContextMenu();
				}
				else
				{
					EnableJobsContextMenu();
				}
			}
		}

		private void TaskListManager_Changed(object sender, EventArgs e)
		{
		}
		#endregion

		#region Automate state change event handlers
		/// <summary>
		/// While a job runs, every action that could start, edit, remove or reconfigure jobs, task
		/// lists or options is disabled; AutomateStateIdle re-enables exactly the same set.
		/// </summary>
		private void AutomateStateBusy()
		{
			if(this.InvokeRequired)
			{
				AutomateStateBusyDel del = new AutomateStateBusyDel(AutomateStateBusy);
				Invoke(del);
			}
			else
			{
				Log.logEvent("Automate State has been set to Busy.");
				mnuDownloadNow.Enabled=false;
				mnuDownloadAndExecute.Enabled=false;
				mnuJobEdit.Enabled=false;
				mnuJobRemove.Enabled=false;
				toolbttnOpen.Enabled=false;
				toolbttnCopy.Enabled=false;
				mnuConfigureJobs.Enabled=false;
				mnuTaskManager.Enabled=false;
				mnuOptions.Enabled=false;

			}
		}

		/// <summary>
		/// Configuring leaves the menus as they are; the configuration dialogs are modal, so the
		/// user cannot reach them while the state holds.
		/// </summary>
		private void AutomateStateConfiguring()
		{
			if(this.InvokeRequired)
			{
				AutomateStateConfiguringDel del = new AutomateStateConfiguringDel(AutomateStateConfiguring);
				Invoke(del);
			}
			else
			{
				Log.logEvent("Automate State has been set to Configuring.");
			}
		}

		private void AutomateStateIdle()
		{
			if(this.InvokeRequired)
			{
				AutomateStateIdleDel del = new AutomateStateIdleDel(AutomateStateIdle);
				Invoke(del);
			}
			else
			{
				Log.logEvent("Automate State has been set to Idle.");
				mnuDownloadNow.Enabled=true;
				mnuDownloadAndExecute.Enabled=true;
				mnuJobEdit.Enabled=true;
				mnuJobRemove.Enabled=true;
				toolbttnOpen.Enabled=true;
				toolbttnCopy.Enabled=true;
				mnuConfigureJobs.Enabled=true;
				mnuTaskManager.Enabled=true;
				mnuOptions.Enabled=true;

				// The flag is cleared before the notice is shown, so a later Idle transition does
				// not show the same deferred notice again.
				if(updateAppWhenStateIsIdle)
				{
					updateAppWhenStateIsIdle = false;
					bool cancelUpdateBecauseUpdatesHaveBeenPaused = false;
					bool updateAppNow = UpdateAgentUtil.ShowUpdateNotice("Automate", true, true, this, out cancelUpdateBecauseUpdatesHaveBeenPaused);
					// The out flag reports that the user paused updates, so the agent is stopped
					// here; mnuUpdates_Click restarts it later when it finds the agent Stopped.
					if(cancelUpdateBecauseUpdatesHaveBeenPaused)
					{
						StopUpdateAgent();
					}

					if(updateAppNow)
					{
						UpdateApp();
					}
				}
			}
		}

		/// <summary>
		/// The status bar is refreshed for every state, while only IDLE, BUSY and CONFIGURING
		/// change menus; EXITING, set by ExitApplication, only changes the status bar text.
		/// </summary>
		private void AutomateClient_Changed(System.EventArgs e)
		{
			UpdateAppStatusInStatusBar();

			switch(IxneLiaApplication.State)
			{
				case IxneLiaApplication.ApplicationState.IDLE:
					AutomateStateIdle();
					break;
				case IxneLiaApplication.ApplicationState.BUSY:
					AutomateStateBusy();
					break;
				case IxneLiaApplication.ApplicationState.CONFIGURING:
					AutomateStateConfiguring();
					break;
			}		
		}
		#endregion

		/// <summary>
		/// Bounds are recorded only in the Normal state, so the saved size is the last normal size
		/// even when the window is later maximized or minimized.
		/// </summary>
		private void FormMain_SizeChanged(object sender, EventArgs e)
		{
			// Update form settings if form is not minimized
			if(WindowState == FormWindowState.Normal && formSettings != null)
				formSettings.Size = ClientSize;

			if(WindowState == FormWindowState.Minimized)
			{
				// With HideOnMinimized set, minimizing behaves like HideToSysTray: no taskbar
				// button, just the notification icon, which RestoreFromSysTray reverses.
				if(Automate.Model.Options.HideOnMinimized)
				{
					ShowInTaskbar = false;
					notifyIconMain.Visible = true;
				}
			}
		}

		/// <summary>
		/// Like the size, the location is recorded only while Normal, so a minimized or maximized
		/// position is never saved.
		/// </summary>
		private void FormMain_Move(object sender, EventArgs e)
		{
			// Update form settings if form is not minimized
			if(WindowState == FormWindowState.Normal && formSettings != null)
				formSettings.Location = Location;
		}

		#region Form settings
		/*
		 * Fallback method in case there are no saved form settings or
		 * we cannot read them for some unknown reason.
		 */
		private void SetDefaultFormSettings()
		{
			// Used when the settings file is missing or unreadable; the size stays whatever the
			// designer set.
			CenterToScreen();
		}

		/*
		 * Save current form settings
		 */
		private void SaveFormSettings()
		{
			// Update form state
			FileStream fs = null;

			// The file holds five Int32 values in this order: width, height, X, Y, window state;
			// ReadFormSettings must read them back in the same order, e.g. 802, 500, 100, 50 and
			// the numeric value of Normal.
			try{
				formSettings.State=this.WindowState;
				// FileMode.Create truncates any previous file, so a shorter write never leaves
				// stale trailing bytes.
				fs = new FileStream(formSettings.File, FileMode.Create, FileAccess.Write, FileShare.None);
				BinaryWriter writer = new BinaryWriter(fs);
				writer.Write(formSettings.Size.Width);
				writer.Write(formSettings.Size.Height);
				writer.Write(formSettings.Location.X);
				writer.Write(formSettings.Location.Y);
				writer.Write((int)formSettings.State);
				writer.Flush();
			}catch(Exception e){
				// Failures only reach the log, so exiting continues even when the settings file
				// cannot be written.
				Log.logEvent("Error while saving FormMain settings: " + e.ToString());
			}finally{
				if(fs!=null)fs.Close();
			}
		}

		/*
		 * Read the form settings from the user profile
		 */
		private void ReadFormSettings()
		{
			FileStream fs = null;
			try{
				// Opened with FileMode.Open, so a missing file throws and the catch falls back to
				// centering the window.
				fs = new FileStream(formSettings.File, FileMode.Open, FileAccess.Read, FileShare.Read);	
				BinaryReader reader = new BinaryReader(fs);
				// C# evaluates arguments left to right, so the first Int32 becomes the width and
				// the second the height, matching the write order in SaveFormSettings.
				formSettings.Size = new Size(reader.ReadInt32(), reader.ReadInt32());
				formSettings.Location = new Point(reader.ReadInt32(), reader.ReadInt32());
				formSettings.State = (FormWindowState)reader.ReadInt32();
				ClientSize = formSettings.Size;
				StartPosition = FormStartPosition.Manual;
				Location = formSettings.Location;
				// A saved Minimized state is restored as Normal so the window does not reopen
				// minimized; FormMain_Load applies Options.StartMinimized separately afterwards.
				if(formSettings.State == FormWindowState.Minimized)
				{
					WindowState = FormWindowState.Normal;
				}
				else
				{
					WindowState = formSettings.State;
				}
			}catch(Exception){
				// Fallback method
				SetDefaultFormSettings();
			}finally{
				if(fs!=null)fs.Close();
			}
		}
		#endregion

		#region Update Agent methods
		/// <summary>
		/// The handler is attached before Start so an update found immediately is not missed; calls
		/// must pair with StopUpdateAgent, since attaching twice would deliver each notice twice.
		/// </summary>
		private void StartUpdateAgent()
		{
			IxneLiaApplication.UpdateAgent.UpdateAvailable += new UpdateAgent.UpdateAvailableEventHandler(UpdateIsAvailable);
			IxneLiaApplication.UpdateAgent.Start();
		}

		private void StopUpdateAgent()
		{
			IxneLiaApplication.UpdateAgent.Stop();
			// Removing a new delegate works because delegates compare equal when they share the
			// same target and method.
			IxneLiaApplication.UpdateAgent.UpdateAvailable -= new UpdateAgent.UpdateAvailableEventHandler(UpdateIsAvailable);
		}

		/// <summary>
		/// The CancelEventArgs object is handed to the GUI thread by reference and Invoke waits for
		/// it, so a Cancel set there is seen by the agent that raised the event.
		/// </summary>
		private void UpdateIsAvailable(object sender, CancelEventArgs e)
		{
			if(this.InvokeRequired)
			{
				UpdateIsAvailableDel del = new UpdateIsAvailableDel(UpdateIsAvailable);
				Invoke(del,new object[]{sender,e});
			}
			else
			{
				Log.logEvent("Update is Available.");

				if(!supressAutoUpdateNotification)
				{
					// With INSTALL_AUTOMATICALLY, an IDLE application shows the notice with its
					// third argument true, a BUSY one defers it to AutomateStateIdle, and any
					// other state shows it with false; every other UpdateAction always shows it
					// with false.
					switch(Automate.Model.Options.UpdateAction)
					{
						case Automate.Model.Options.UPDATE_ACTION.INSTALL_AUTOMATICALLY:
							if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
							{
								bool cancelUpdateBecauseUpdatesHaveBeenPaused=false;
								bool updateAppNow = UpdateAgentUtil.ShowUpdateNotice("Automate", true, true, this, out cancelUpdateBecauseUpdatesHaveBeenPaused);
								// Cancel is true when the user chose to pause updates.
								e.Cancel=cancelUpdateBecauseUpdatesHaveBeenPaused;

								if(updateAppNow)
								{
									UpdateApp();
								}
							}
							else if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.BUSY)
							{
								// Nothing is shown now and e.Cancel is left unchanged; the notice
								// appears on the next transition to IDLE.
								updateAppWhenStateIsIdle=true;
							}
							else
							{
								bool cancelUpdateBecauseUpdatesHaveBeenPaused=false;
								bool updateAppNow = UpdateAgentUtil.ShowUpdateNotice("Automate", true, false, this, out cancelUpdateBecauseUpdatesHaveBeenPaused);
								e.Cancel=cancelUpdateBecauseUpdatesHaveBeenPaused;
								if(updateAppNow)
								{
									UpdateApp();
								}
							}
							break;
						default:
						{
							bool cancelUpdateBecauseUpdatesHaveBeenPaused=false;
							bool updateAppNow = UpdateAgentUtil.ShowUpdateNotice("Automate", true, false, this, out cancelUpdateBecauseUpdatesHaveBeenPaused);
							e.Cancel=cancelUpdateBecauseUpdatesHaveBeenPaused;
							if(updateAppNow)
							{
								UpdateApp();
							}
							break;
						}
					}
				}
			}
		}

		#endregion

		#region Output Console
		/// <summary>
		/// Writes each line to the log and to the on-screen console; any exception, including one
		/// rethrown by Invoke from the GUI thread, is only logged, so console output never fails a
		/// job thread.
		/// </summary>
		private void OutputToConsole(string text)
		{
			try{
				if(this.InvokeRequired)
				{
					OutputToConsoleDel del = new OutputToConsoleDel(OutputToConsole);
					Invoke(del,new object[]{text});
				}
				else
				{
					Log.logEvent(text);
					console1.AddLine(text);
				}
			}catch(Exception e){
				Log.logEvent("Error while outputing to console: " + e.ToString());
			}
		}
		#endregion

		#region Open Batch and Task List
		/*
		 * Creates a new MDIChild window and displays batch results in it.
		 * Used for Archiving as well.
		 */
		private void OpenFile(string filePath)
		{
			// Also used to reopen archived batches from the history; each call creates a new
			// document window, so opening the same file twice gives two windows.
			Batch batch = new Batch();
			batch.openBatch(filePath);
			OpenDocumentFormEventArgs args = new OpenDocumentFormEventArgs();
			args.batch=batch;
			OpenDocumentForm(this, args);
		}
		#endregion

		#region FormDocument Event Handlers

		/// <summary>
		/// Closes the main form when a document reports that its MDI parent may close, which goes
		/// through FormMain_Closing and its formState rules.
		/// </summary>
		private void document_Closed(object sender, EventArgs e)
		{
			FormDocument doc = (FormDocument)sender;
			if(doc.MdiParentCanClose)
				Close();
		}
		#endregion

		#region Hooking into Windows END SESSION Messages
		/// <summary>
		/// Marks the messages that precede a close so FormMain_Closing can tell a session end from
		/// a user close.
		/// </summary>
		protected override void WndProc (ref System.Windows.Forms.Message m) 
		{
			if ((m.Msg == WM_SYSCOMMAND) && (m.WParam == (IntPtr)SC_CLOSE)) 
			{
				//This happens when someone (us, Windows) initiates closing the form.
				ClosingEventFromParent = true;
			}

			// Any other message clears the flag, so it is true only while base.WndProc is handling
			// WM_QUERYENDSESSION, which is when the Closing event for a session end is raised.
			if ( m.Msg == WM_QUERYENDSESSION ) 
			{
				SystemShutdown = true; 
			}
			else 
			{
				SystemShutdown = false; 
			} 

			base.WndProc (ref m);
		}

		public bool ClosingEventFromParent = false;
		public  bool SystemShutdown=false;
		#endregion

		#region Main form event handlers
		/// <summary>
		/// In the Open state a user close is cancelled and the window hides to the notification
		/// area, while a session end runs ExitApplication; in Closing every close is refused while
		/// the shutdown waits, and in Closed the close goes through.
		/// </summary>
		private void FormMain_Closing(object sender, CancelEventArgs e)
		{
			Log.logEvent("CLOSING MAIN:: " + e.Cancel.ToString());
			switch(formState)
			{
				case FormMainState.Open:
					if(SystemShutdown)
					{
						// ExitApplication ends with its own Close call, which re-enters this
						// handler with formState Closed.
						ExitApplication();
					}
					else
					{
						e.Cancel=true;
						this.HideToSysTray();
					}
					break;
				case FormMainState.Closing:
					e.Cancel = true;
					break;
				case FormMainState.Closed:
					e.Cancel = false;
					break;
			}


			if(ClosingEventFromParent)
			{
				ClosingEventFromParent = false;
			}

			// Runs on each call while the flag is set; when the update agent cannot be launched
			// the user is told, but the close is not stopped.
			if(updateAppOnExit)
			{
				bool appToUpdateAgentLaunched = UpdateAgentUtil.LaunchUpdateAgent();
				if(!appToUpdateAgentLaunched)
				{
					MessageBox.Show("Update Agent was not found in this computer. You must install Update Agent before you can apply any updates.");
				}
			}
		}

		/// <summary>
		/// Pairs with RestoreFromSysTray; the application keeps running with only the notification
		/// icon shown.
		/// </summary>
		private void HideToSysTray()
		{
			this.WindowState = FormWindowState.Minimized;
			notifyIconMain.Visible=true;
			ShowInTaskbar=false;
		}

		private void RestoreFromSysTray()
		{
			WindowState = FormWindowState.Normal;
			notifyIconMain.Visible=false;
			ShowInTaskbar=true;
		}

		/// <summary>
		/// Reached from both Exit menus, UpdateApp and a session end; it pumps messages while
		/// waiting, so handlers raised by stopping jobs still reach the GUI thread.
		/// </summary>
		private void ExitApplication()
		{
			// Only an IDLE application switches to EXITING; a BUSY state is left alone so running
			// work keeps its state while it is cancelled.
			if(IxneLiaApplication.State==IxneLiaApplication.ApplicationState.IDLE)
			{
				IxneLiaApplication.State=IxneLiaApplication.ApplicationState.EXITING;
			}

			this.formState = FormMainState.Closing;
			this.SaveFormSettings();

			// Disabled so the user cannot start new work through the menus while shutdown waits.
			this.Enabled = false;

			FormSimpleMsg frm = new FormSimpleMsg();
			frm.Owner = this;
			frm.Title="Closing Automate...";
			frm.Message = "Please wait while Automate exits...";
			frm.Show();
			// Lets the wait message paint before the stopping work below blocks the GUI thread.
			Application.DoEvents();
			this.StopScheduler();
			this.StopUpdateAgent();

			// MdiChildren returns an array, so closing children while looping is fine; every child
			// created in this form is a FormDocument, which the cast relies on.
			foreach(Form doc in MdiChildren)
			{
				FormDocument fDoc = (FormDocument)doc;
				fDoc.Close();
			}

			/*wait until all done*/
			while(!OkToExit())
			{
				// The loop sleeps 500 ms and then pumps messages, because job and task list
				// threads that call Invoke block until the GUI thread processes their request;
				// without DoEvents they could never finish.
				System.Console.WriteLine("wating for processes to stop...");
				System.Threading.Thread.Sleep(500);
				Application.DoEvents();
			}

			// Setting Closed first makes FormMain_Closing let the following Close through.
			this.formState = FormMainState.Closed;
			// Mono ignores Close on a disabled form.
			this.Enabled = true;
			this.Close();
		}

		/// <summary>
		/// Returns true only when no task list or download job is in progress and the scheduler is
		/// not running; each failing check also requests a cancel or stop, so repeated calls
		/// converge, e.g. a running task list is cancelled on the first pass and the next pass can
		/// succeed.
		/// </summary>
		private bool OkToExit()
		{
			bool okToExit = true;
			if(AutomateClient.TaskListManager.NumberInProgress > 0)
			{
				okToExit = false;
				foreach(TaskList tl in AutomateClient.TaskListManager.TaskLists)
				{
					if(tl.State == TaskList.States.Running)
					{
						Log.logEvent("Stopping TaskList '" + tl.Name + "' (" + tl.State.ToString() + ")...");
						tl.cancel();
					}
				}
			}

			if(AutomateClient.DownloadJobManager.NumberInProgress > 0)
			{
				if(AutomateClient.DownloadJobManager.NumberInProgress > 0)
				{
					okToExit = false;
					// Every job in the manager is asked to cancel, not only those in progress.
					foreach(DownloadJob dj in AutomateClient.DownloadJobManager.DownloadJobs)
					{
						Log.logEvent("Attempting to stop DownloadJob '" + dj.Name + "' (" + IxneLiaApplication.TransWrapper.StateOfRequest.ToString() + ")...");
						dj.cancel();
					}
				}
			}


			if(AutomateClient.Scheduler.State == IxneLia.SharedCodeCS.Util.States.Running)
			{
				okToExit = false;
				Log.logEvent("Attempting to Stop the Scheduler (" + AutomateClient.Scheduler.State.ToString() + ").");
				AutomateClient.Scheduler.Stop(false);
			}

			return okToExit;
		}
		#endregion

		#region Menu event handlers
		/*
		 * Exit mnemonic.
		 */
		private void mnuExit_Click(object sender, EventArgs e)
		{
			ExitApplication();
		}

		/// <summary>
		/// Works only from IDLE; in any other state the click does nothing. The state change to
		/// CONFIGURING and back to IDLE raises the application Changed event, which updates the
		/// status bar and menus.
		/// </summary>
		private void mnuTaskManager_Click(object sender, System.EventArgs e)
		{
			if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
			{
				IxneLiaApplication.State = IxneLiaApplication.ApplicationState.CONFIGURING;
				FormTaskListManager taskListManagerForm = new FormTaskListManager();
				taskListManagerForm.ShowDialog();
				IxneLiaApplication.State = IxneLiaApplication.ApplicationState.IDLE;
			}
		}

		private void mnuConfigureJobs_Click(object sender, EventArgs e)
		{
			if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
			{
				IxneLiaApplication.State = IxneLiaApplication.ApplicationState.CONFIGURING;
				FormJobManager jobManagerForm = new FormJobManager();
				jobManagerForm.ShowDialog();
				IxneLiaApplication.State = IxneLiaApplication.ApplicationState.IDLE;
			}
		}

		/// <summary>
		/// Only an OK result opens a file; Cancel or closing the dialog opens nothing.
		/// </summary>
		private void OpenOpenFileDialog()
		{
			DialogResult dr = openFileDialogRCF.ShowDialog();
			if(dr == DialogResult.OK)
			{
				OpenFile(openFileDialogRCF.FileName);
			}
		}

		private void mnuOpen_Click(object sender, EventArgs e)
		{
			OpenOpenFileDialog();
		}

		private void toolbttnOpen_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			OpenOpenFileDialog();
		}
		#endregion

		#region Window MenuItem handlers
		private void mnuWCascade_Click(object sender, EventArgs e)
		{
			this.LayoutMdi(MdiLayout.Cascade);
			RadioCheckWindowMenu(sender);
		}

		private void mnuWHorizontal_Click(object sender, EventArgs e)
		{
			this.LayoutMdi(MdiLayout.TileHorizontal);
			RadioCheckWindowMenu(sender);
		}

		private void mnuWVertical_Click(object sender, EventArgs e)
		{
			this.LayoutMdi(MdiLayout.TileVertical);
			RadioCheckWindowMenu(sender);
		}

		private void mnuWArrange_Click(object sender, EventArgs e)
		{
			this.LayoutMdi(MdiLayout.ArrangeIcons);
			RadioCheckWindowMenu(sender);
		}

		/// <summary>
		/// Clears all four layout items and checks the clicked one, so exactly one shows as the
		/// current layout; the sender must be a MenuItem or the cast throws.
		/// </summary>
		private void RadioCheckWindowMenu(object mnuItem)
		{
			this.mnuWArrange.Checked=false;
			this.mnuWCascade.Checked=false;
			this.mnuWHorizontal.Checked=false;
			this.mnuWVertical.Checked=false;
			MenuItem from = (MenuItem)mnuItem;
			from.Checked=true;
		}
		#endregion

		#region Download Job methods
		/// <summary>
		/// Does nothing when no job has been selected yet; the outcome arrives later through the
		/// job's Cancelled event.
		/// </summary>
		private void CancelSelectedJob()
		{
			if(selectedDownloadJob!=null)
			{
				Log.logEvent("Canceling Job '" + selectedDownloadJob.ToString() + "'.");
				selectedDownloadJob.cancel();
			}
		}
		#region Run Job methods

		/// <summary>
		/// ThreadStart takes no arguments, so the flag and the target method ride in this object
		/// and StartRunning forwards them on the new thread.
		/// </summary>
		private class RunJobThreadArgs
		{
			public bool runAssociatedTasklist = false;
			public RunJobStartDel startDelegate=null;
			public void StartRunning()
			{
				startDelegate(runAssociatedTasklist);
			}
		}

		/// <summary>
		/// A new thread is created for each run; the calling menu handler has already subscribed to
		/// the job's events, so progress comes back through those handlers.
		/// </summary>
		private void BeginRunDownloadJob(bool runAssociatedTasklist)
		{
			Log.logEvent("Preparing to Run Download Job: " + selectedDownloadJob.ToString());
			RunJobThreadArgs args = new RunJobThreadArgs();
			args.runAssociatedTasklist = runAssociatedTasklist;
			RunJobStartDel del = new RunJobStartDel(RunDownloadJob);
			args.startDelegate=del;
			runJobThread = new Thread(new ThreadStart(args.StartRunning));
			runJobThread.Name="RunJob";
			runJobThread.Start();
		}

		/// <summary>
		/// Runs on the RunJob thread and uses selectedDownloadJob as it is when the thread starts;
		/// an exception is only logged, so the user sees results only through the job's events.
		/// </summary>
		private void RunDownloadJob(bool runAssociatedTasklist)
		{
			try{
				selectedDownloadJob.run(runAssociatedTasklist);
			}catch(Exception e){
				Log.logEvent("Unexpected Error while running Download Job:: " + e.ToString());
			}
		}
		#endregion

		#region DownloadJob event handlers
		/// <summary>
		/// Subscribed per run; the Completed, Cancelled and Failed handlers unsubscribe, so the
		/// next run does not deliver each event twice.
		/// </summary>
		private void SubscribeToJobEvents(DownloadJob job)
		{
			job.Started += new DownloadJob.StartedEventHandler(job_Started);
			job.Completed += new DownloadJob.CompletedEventHandler(job_Completed);
			job.Cancelled += new DownloadJob.CancelledEventHandler(job_Cancelled);
			job.Failed += new DownloadJob.FailedEventHandler(job_Failed);
		}

		private void UnsubscribeToJobEvents(DownloadJob job)
		{
			job.Started -= new DownloadJob.StartedEventHandler(job_Started);
			job.Completed -= new DownloadJob.CompletedEventHandler(job_Completed);
			job.Cancelled -= new DownloadJob.CancelledEventHandler(job_Cancelled);
			job.Failed -= new DownloadJob.FailedEventHandler(job_Failed);
		}

		/// <summary>
		/// Can run on the job's thread; OutputToConsole, UpdateJobInJobList and JobStartedUiUpdate
		/// each marshal to the GUI thread themselves.
		/// </summary>
		private void job_Started(object sender, DownloadJobEventArgs e)
		{
			DownloadJob job = (DownloadJob)sender;
			OutputToConsole("Download Job '" + job.Name + "' started.");
			job.JobStatus="Downloading...";
			// NotSet clears the outcome of any previous run while this one is in progress.
			job.Outcome=DownloadJob.DownloadJobOutcome.NotSet;
			UpdateJobInJobList(job);

			JobStartedUiUpdate();
		}

		private void EnableDownloadCancel()
		{
			if(this.InvokeRequired)
			{
				EnableDownloadCancelDel del = new EnableDownloadCancelDel(EnableDownloadCancel);
				Invoke(del);
			}
			else
			{
				// Shows and enables the Cancel Download item and its separator in the jobs context
				// menu; DisableDownloadCancel hides them again.
				this.mnuCancelJob.Visible=true;
				this.mnuCancelJob.Enabled=true;
				this.mnuCancelJobSeparator.Visible=true;
			}
		}

		private void DisableDownloadCancel()
		{
			if(this.InvokeRequired)
			{
				DisableDownloadCancelDel del = new DisableDownloadCancelDel(DisableDownloadCancel);
				Invoke(del);
			}
			else
			{
				this.mnuCancelJob.Visible=false;
				this.mnuCancelJob.Enabled=false;
				this.mnuCancelJobSeparator.Visible=false;
			}
		}

		/// <summary>
		/// Shows the cancel option while a download runs; JobFinishedUiUpdate hides it on
		/// completion, cancellation or failure.
		/// </summary>
		private void JobStartedUiUpdate()
		{
			if(this.InvokeRequired)
			{
				JobStartedUiUpdateDel del = new JobStartedUiUpdateDel(JobStartedUiUpdate);
				Invoke(del);
			}
			else
			{
				EnableDownloadCancel();
			}
		}

		private void JobFinishedUiUpdate()
		{
			if(this.InvokeRequired)
			{
				JobFinishedUiUpdateDel del = new JobFinishedUiUpdateDel(JobFinishedUiUpdate);
				Invoke(del);
			}
			else
			{
				DisableDownloadCancel();
			}
		}


		/// <summary>
		/// Creates and shows one FormDocument child for a batch, then optionally hands it the task
		/// list to run.
		/// </summary>
		private void OpenDocumentForm(object sender, OpenDocumentFormEventArgs e)
		{
			if(this.InvokeRequired)
			{
				OpenDocumentFormDel del = new OpenDocumentFormDel(OpenDocumentForm);
				Invoke(del,new object[]{sender,e});
			}
			else
			{
				FormDocument document = new FormDocument();
				document.MdiParent = this;
				document.Batch=e.batch;
				document.ShowProgressPanel=false;
				document.Text = "";

				// selectedDownloadJob keeps the last job started, so any document opened
				// afterwards, including one from Open, gets that job's name as a prefix, e.g. job
				// Daily with batch file C:\data\b.rcf gives the title "(Daily) b.rcf".
				if(selectedDownloadJob != null)
				{
					document.Text = "(" + selectedDownloadJob.Name + ") ";
				}
				document.Text += Path.GetFileName(e.batch.Filename);
				document.CloseWhenTasklistFinishes = e.closeWhenTasklistFinishes;

				document.Show();
				document.SelectAllReports();

				// Task list events are subscribed before SelectTaskList starts the list, so its
				// Started event is not missed.
				if(e.runAssociatedTaskList && e.taskList != null)
				{
					SubscribeToTaskListEvents(e.taskList);
					document.CloseWhenTasklistFinishes = e.closeWhenTasklistFinishes;
					document.SelectTaskList(e.taskList, true, e.downloadJobThatTriggeredTaskList);
				}
			}

		}

		/// <summary>
		/// Completion either flushes the history entry at once or, when the job's task list will
		/// run, leaves it in currentHistoryEntry for the task list handlers to finish.
		/// </summary>
		private void job_Completed(object sender, DownloadJobEventArgs e)
		{
			DownloadJob job = (DownloadJob)sender;
			OutputToConsole("Download Job '" + job.Name + "' completed. Run Task List? " + e.runAssociatedTaskList.ToString());
			UnsubscribeToJobEvents(job);
			job.JobStatus="Download Complete.";
			job.Outcome=DownloadJob.DownloadJobOutcome.Success;
			UpdateJobInJobList(job);

			JobFinishedUiUpdate();

			OpenDocumentFormEventArgs args = new OpenDocumentFormEventArgs();
			args.batch=e.batch;
			// Documents of scheduled runs close once their task list finishes; those started from
			// the menu stay open.
			args.closeWhenTasklistFinishes = job.StartedByScheduler;
			currentHistoryEntry = CreateDownloadJobHistoryEntry(job, e.batch);
			if(e.runAssociatedTaskList && job.TaskList != null)
			{
				args.downloadJobThatTriggeredTaskList = job;
			}
			else
			{
				//we don't need to subscribe to the taskList events 
				//because we're not running a self archiving taskList.
				FlushCurrentHistoryEntry();
			}

			// These repeat the values that follow from the job; OpenDocumentForm then starts the
			// task list only when both runAssociatedTaskList and taskList are set.
			args.runAssociatedTaskList=e.runAssociatedTaskList;
			args.taskList = job.TaskList;
			args.closeWhenTasklistFinishes = job.StartedByScheduler;

			OpenDocumentForm(this, args);
		}

		/// <summary>
		/// Adds the pending entry to the history manager, clears it and refreshes the grid, which
		/// also saves the history to disk.
		/// </summary>
		private void FlushCurrentHistoryEntry()
		{
			AutomateClient.DownloadJobHistoryManager.addDownloadJobHistory(currentHistoryEntry);
			currentHistoryEntry=null;
			RefreshDownloadJobHistory();
		}

		/// <summary>
		/// A null batch yields a count of 0 and an empty path; otherwise, e.g. a batch with 12
		/// entries, the count is 12 and BatchFileDirectory holds batch.Filename, the path the
		/// history context menu later checks and reopens.
		/// </summary>
		private DownloadJobHistory CreateDownloadJobHistoryEntry(DownloadJob job, Batch batch)
		{
			DownloadJobHistory dh = new DownloadJobHistory();
			dh.Name = job.Name;
			dh.DateTimeStarted = job.DateLastStarted;
			dh.DateTimeFinished = job.DateLastCompleted;
			dh.QuantityDownloaded = batch == null ? 0 : batch.BatchEntries.Count;
			dh.BatchFileDirectory = batch == null ? "" : batch.Filename;
			dh.CalledFromScheduler = job.StartedByScheduler;

			return dh;
		}

		/// <summary>
		/// Reloads the history grid from the manager, repaints it and saves the history to disk,
		/// all on the GUI thread.
		/// </summary>
		private void RefreshDownloadJobHistory()
		{
			if(this.InvokeRequired)
			{
				RefreshDownloadJobHistoryDel del = new RefreshDownloadJobHistoryDel(RefreshDownloadJobHistory);
				Invoke(del);
			}
			else
			{
				downloadJobsHistory1.LoadHistoryEntries();
				downloadJobsHistory1.Refresh();
				AutomateClient.DownloadJobHistoryManager.saveToDisk();
			}
		}

		/// <summary>
		/// A cancelled run records no history entry and resets StartedByScheduler, so the flag does
		/// not carry into a later manual run.
		/// </summary>
		private void job_Cancelled(object sender, DownloadJobEventArgs e)
		{
			DownloadJob job = (DownloadJob)sender;
			OutputToConsole("Download Job '" + job.Name + "' Cancelled.");

			UnsubscribeToJobEvents(job);
			job.JobStatus="Download Cancelled.";
			job.Outcome=DownloadJob.DownloadJobOutcome.NotSet;
			UpdateJobInJobList(job);

			JobFinishedUiUpdate();
			job.StartedByScheduler=false;
		}

		/// <summary>
		/// The exception message is appended to the status, e.g. "Download Failed (timeout)." for a
		/// message "timeout"; as with cancellation, no history entry is written.
		/// </summary>
		private void job_Failed(object sender, DownloadJobEventArgs e)
		{
			DownloadJob job = (DownloadJob)sender;
			OutputToConsole("Job '" + job.Name + "' Failed." );
			UnsubscribeToJobEvents(job);
			job.JobStatus = "Download Failed (" + e.exception.Message + ").";
			job.Outcome = DownloadJob.DownloadJobOutcome.Failure;
			UpdateJobInJobList(job);

			JobFinishedUiUpdate();
			job.StartedByScheduler=false;
		}
		#endregion

		/// <summary>
		/// Saving happens before the thread check, so a call from a worker thread saves once there
		/// and again when the marshalled call re-enters; the list refreshes the row whose name
		/// matches job.Name.
		/// </summary>
		private void UpdateJobInJobList(DownloadJob job)
		{
			try{
				AutomateClient.DownloadJobManager.saveToPersistence();
			}catch(Exception e){
				Log.logEvent("Unable to Save DJ State:: " + e.ToString());
			}

			if(this.InvokeRequired)
			{
				UpdateJobInJobListDel del = new UpdateJobInJobListDel(this.UpdateJobInJobList);
				Invoke(del,new object[]{job});
			}
			else
			{
				Log.logEvent("Updating Job '" + job.ToString() + "' in Download Job List.");
				downloadJobsList1.RefreshDownloadJob(job.Name);
			}
		}
		#endregion

		#region TaskList event handlers
		/// <summary>
		/// Public so other forms can hook a task list into the same status and history handling;
		/// each subscribed list is unsubscribed by whichever of Completed, Cancelled or Failed ends
		/// it.
		/// </summary>
		public void SubscribeToTaskListEvents(TaskList taskList)
		{
			taskList.Started+=new TaskList.StartedEventHandler(taskList_taskListStarted);
			taskList.Completed+=new TaskList.CompletedEventHandler(taskList_taskListCompleted);
			taskList.Cancelled+=new TaskList.CancelledEventHandler(taskList_TaskListCancelled);
			taskList.Failed+=new TaskList.FailedEventHandler(taskList_TaskListFailed);
		}

		public void UnsubscribeFromTaskListEvents(TaskList taskList)
		{
			taskList.Started-=new TaskList.StartedEventHandler(taskList_taskListStarted);
			taskList.Completed-=new TaskList.CompletedEventHandler(taskList_taskListCompleted);
			taskList.Cancelled-=new TaskList.CancelledEventHandler(taskList_TaskListCancelled);
			taskList.Failed-=new TaskList.FailedEventHandler(taskList_TaskListFailed);
		}

		/// <summary>
		/// Status changes go to selectedDownloadJob, not to the job stored on the task list.
		/// </summary>
		private void taskList_taskListStarted(object sender, TaskListEventArgs e)
		{
			TaskList tl = (TaskList)sender;
			OutputToConsole("Task List '" + tl.Name + "' started.");

			if(selectedDownloadJob!=null)
			{
				selectedDownloadJob.JobStatus="Running Task List '" + tl.Name + "'...";
				UpdateJobInJobList(selectedDownloadJob);
			}
		}

		/// <summary>
		/// The history entry is flushed only when a download job triggered the list and a job is
		/// selected; a manually run task list only updates the status.
		/// </summary>
		private void taskList_taskListCompleted(object sender, TaskListEventArgs e)
		{
			TaskList tl = (TaskList)sender;
			OutputToConsole("Task List '" + tl.Name + "' completed.");

			if(selectedDownloadJob!=null)
			{
				selectedDownloadJob.JobStatus = "Task List '" + tl.Name + "' completed.";
				selectedDownloadJob.Outcome = DownloadJob.DownloadJobOutcome.Success;
				UpdateJobInJobList(selectedDownloadJob);

				if(tl.DownloadJobThatTriggeredRun != null)
				{
					// Gives the held history entry the plain task list name; the cancelled and
					// failed handlers add a suffix instead, e.g. "Archive (cancelled)" or "Archive
					// (failed)".
					currentHistoryEntry.TaskListName=tl.Name;
					FlushCurrentHistoryEntry();
				}
			}

			// Unsubscribed whether or not a job was selected, so this list's events reach these
			// handlers once per run.
			UnsubscribeFromTaskListEvents(tl);
		}

		private void taskList_TaskListCancelled(object sender, TaskListEventArgs e)
		{
			TaskList tl = (TaskList)sender;
			OutputToConsole("Task List '" + tl.Name + "' cancelled.");

			if(selectedDownloadJob!=null)
			{
				// A cancelled task list changes only the status text and keeps the job's Outcome
				// as it was.
				selectedDownloadJob.JobStatus = "Task List '" + tl.Name + "' cancelled.";
				UpdateJobInJobList(selectedDownloadJob);

				if(tl.DownloadJobThatTriggeredRun != null)
				{
					currentHistoryEntry.TaskListName=tl.Name + " (cancelled)";
					FlushCurrentHistoryEntry();
				}
			}

			UnsubscribeFromTaskListEvents(tl);
		}

		private void taskList_TaskListFailed(object sender, TaskListEventArgs e)
		{
			TaskList tl = (TaskList)sender;
			OutputToConsole("Task List '" + tl.Name + "' failed." + e.exception.Message);
			
			if(selectedDownloadJob!=null)
			{
				selectedDownloadJob.JobStatus = "Task List '" + tl.Name + "' failed. " + e.exception.Message;
				selectedDownloadJob.Outcome = DownloadJob.DownloadJobOutcome.Failure;
				UpdateJobInJobList(selectedDownloadJob);

				if(tl.DownloadJobThatTriggeredRun != null)
				{
					currentHistoryEntry.TaskListName=tl.Name + " (failed)";
					FlushCurrentHistoryEntry();
				}
			}

			UnsubscribeFromTaskListEvents(tl);
		}
		#endregion

		/// <summary>
		/// The selected job becomes selectedDownloadJob and is marked as manual even when the
		/// application is not IDLE; only the run itself is refused, with a message.
		/// </summary>
		private void mnuDownloadNow_Click(object sender, System.EventArgs e)
		{
			DownloadJob job = downloadJobsList1.SelectedDownloadJob;
			job.StartedByScheduler=false;
			selectedDownloadJob = job;

			if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
			{
				SubscribeToJobEvents(job);
				BeginRunDownloadJob(false);
			}
			else
			{
				MessageBox.Show("Unable to run the Download Job now because Automate is in a busy state.",
					"Automate is Busy",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Same as mnuDownloadNow_Click except that the run is asked to also run the job's
		/// associated task list.
		/// </summary>
		private void mnuDownloadAndExecute_Click(object sender, EventArgs e)
		{
			DownloadJob job = downloadJobsList1.SelectedDownloadJob;
			job.StartedByScheduler=false;
			selectedDownloadJob = job;

			if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
			{
				SubscribeToJobEvents(job);
				BeginRunDownloadJob(true);
			}
			else
			{
				MessageBox.Show("Unable to run the Download Job now because Automate is in a busy state.",
					"Automate is Busy",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		private void mnuCancelJob_Click(object sender, EventArgs e)
		{
			CancelSelectedJob();
		}


		/// <summary>
		/// Automatic update notices are suppressed while the manual check dialog is open; answering
		/// Yes exits the application for the update, any other answer restarts the agent if an
		/// earlier pause stopped it.
		/// </summary>
		private void mnuUpdates_Click(object sender, System.EventArgs e)
		{
			try{
				supressAutoUpdateNotification=true;
				FormCheckUpdates frmCheckUpdates = new FormCheckUpdates();
				DialogResult dr = frmCheckUpdates.ShowDialog(Application.ProductName,
					IxneLiaApplication.AppVersion,
					IxneLiaApplication.JezebelClusterURL);
				if(dr == DialogResult.Yes)
				{
					this.UpdateApp();
				}
				else
				{
					//if update agent was stopped by StopUpdateAgent()
					if(IxneLiaApplication.UpdateAgent.State == UpdateAgent.UpdateAgentState.Stopped)
					{
						//this will start it
						StartUpdateAgent();
					}
				}	

			}catch(Exception ex){
				IxneLia.SharedCode.ErrorHandling.DisplayError.ShowError("Automate",
					IxneLiaApplication.AppVersion,
					"Unexpected Error while Checking for Updates",
					ex.Message,
					ex,
					this);
			}finally{
				supressAutoUpdateNotification=false;
			}
		}

		/// <summary>
		/// Sets updateAppOnExit before exiting so FormMain_Closing launches the update agent when
		/// the window finally closes.
		/// </summary>
		private void UpdateApp()
		{
			if(this.InvokeRequired)
			{
				UpdateAppDel del = new UpdateAppDel(UpdateApp);
				Invoke(del);
			}
			else
			{
				Log.logEvent("Application is Exiting for Update Agent.");
				updateAppOnExit=true;
				ExitApplication();
			}
		}

		/// <summary>
		/// Same IDLE gate as the other configuration dialogs: CONFIGURING while the options dialog
		/// is open, IDLE afterwards, nothing in other states.
		/// </summary>
		private void mnuOptions_Click(object sender, System.EventArgs e)
		{
			if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
			{
				IxneLiaApplication.State=IxneLiaApplication.ApplicationState.CONFIGURING;
				FormOptions options = new FormOptions();
				options.ShowDialog();

				IxneLiaApplication.State=IxneLiaApplication.ApplicationState.IDLE;
			}
		}

		#region Tool Windows Handlers
		/// <summary>
		/// Each tool window's close button routes to the ShowHide method for that window, which
		/// moves focus to another window or collapses the bottom area.
		/// </summary>
		private void SubscribeToToolWindowsEvents()
		{
			downloadJobsList1.CloseBttnClicked+=new UI.DownloadJobsList.CloseBttnClickedEventHandler(downloadJobsList1_CloseBttnClicked);
			downloadJobsHistory1.CloseBttnClicked+=new UI.DownloadJobsHistory.CloseBttnClickedEventHandler(downloadJobsHistory1_CloseBttnClicked);
			console1.CloseBttnClicked+=new UI.OutputConsole.CloseBttnClickedEventHandler(console1_CloseBttnClicked);
		}

		private void FocusJobList()
		{
			// The bottom area is shown first, since it may have been collapsed when every tool
			// window was closed.
			ShowHideBottomPanels(true);

			panelConsoleContainer.Visible=false;
			panelJobHistoryContainer.Visible=false;
			panelJobListContainer.Visible=true;

			tabStripItemJobList.Select();
		}

		private void FocusJobHistory()
		{
			ShowHideBottomPanels(true);

			panelConsoleContainer.Visible=false;
			panelJobHistoryContainer.Visible=true;
			panelJobListContainer.Visible=false;

			tabStripItemJobHistory.Select();
		}

		private void FocusConsole()
		{
			ShowHideBottomPanels(true);

			panelConsoleContainer.Visible=true;
			panelJobHistoryContainer.Visible=false;
			panelJobListContainer.Visible=false;

			tabStripItemConsole.Select();
		}

		/// <summary>
		/// A tool window counts as open when its tab is visible; the ShowHide methods keep tab,
		/// container and View menu check in step.
		/// </summary>
		private bool JobListVisible()
		{return tabStripItemJobList.Visible;}

		private bool JobHistoryVisible()
		{return tabStripItemJobHistory.Visible;}

		private bool ConsoleVisible()
		{return tabStripItemConsole.Visible;}

		/*
		 * if all our panels are invisible then
		 * we need to hide the entire bottom.
		 */
		private void ShowHideBottomPanels(bool visible)
		{
			// Tab strip, content panel and splitter are shown or hidden together so no empty strip
			// or splitter is left behind.
			smartTabStripBottom.Visible=visible;
			panelBottomContent.Visible=visible;
			splitterBottomContent.Visible=visible;
		}

		/// <summary>
		/// Hiding the list focuses the history first, then the console, and collapses the bottom
		/// area when neither is open; e.g. with the history closed and the console open, closing
		/// the list focuses the console.
		/// </summary>
		private void ShowHideJobList(bool visible)
		{
			panelJobListContainer.Visible=visible;
			tabStripItemJobList.Visible=visible;
			mnuList.Checked=visible;

			if(visible)
			{
				FocusJobList();
			}else	//hiding
			{
				if(JobHistoryVisible())
				{
					FocusJobHistory();
				}
				else if(ConsoleVisible())
				{
					FocusConsole();
				}
				else
				{
					this.ShowHideBottomPanels(false);
				}
			}
			smartTabStripBottom.Refresh();
		}

		/// <summary>
		/// Hiding the history falls back to the console, then the list, and collapses the bottom
		/// area when neither is open.
		/// </summary>
		private void ShowHideJobHistory(bool visible)
		{
			panelJobHistoryContainer.Visible=visible;
			tabStripItemJobHistory.Visible=visible;
			mnuHistory.Checked=visible;

			if(visible)
			{
				FocusJobHistory();
			}else	//hiding
			{
				if(ConsoleVisible())
				{
					FocusConsole();
				}
				else if(JobListVisible())
				{
					FocusJobList();
				}
				else
				{
					this.ShowHideBottomPanels(false);
				}
			}
			smartTabStripBottom.Refresh();
		}

		/// <summary>
		/// Hiding the console falls back to the history, then the list, and collapses the bottom
		/// area when neither is open.
		/// </summary>
		private void ShowHideConsole(bool visible)
		{
			panelConsoleContainer.Visible=visible;
			tabStripItemConsole.Visible=visible;
			mnuConsole.Checked=visible;

			if(visible)
			{
				FocusConsole();
			}else	//hiding
			{
				if(JobHistoryVisible())
				{
					FocusJobHistory();
				}
				else if(JobListVisible())
				{
					FocusJobList();
				}
				else
				{
					this.ShowHideBottomPanels(false);
				}
			}
			smartTabStripBottom.Refresh();
		}

		private void tabStripItemJobList_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{FocusJobList();}

		private void tabStripItemJobHistory_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{FocusJobHistory();}

		private void tabStripItemConsole_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{FocusConsole();}


		private void downloadJobsList1_CloseBttnClicked(object sender, EventArgs e)
		{ShowHideJobList(false);}

		private void downloadJobsHistory1_CloseBttnClicked(object sender, EventArgs e)
		{ShowHideJobHistory(false);}

		private void console1_CloseBttnClicked(object sender, EventArgs e)
		{this.ShowHideConsole(false);}

		/// <summary>
		/// Toggles from the tab's current visibility rather than the menu check, so the result
		/// stays right even if the two disagree.
		/// </summary>
		private void mnuHistory_Click(object sender, EventArgs e)
		{
			if(JobHistoryVisible())
			{
				ShowHideJobHistory(false);
			}
			else
			{
				ShowHideJobHistory(true);
			}
		}

		private void mnuList_Click(object sender, EventArgs e)
		{
			if(JobListVisible())
			{
				ShowHideJobList(false);
			}
			else
			{
				ShowHideJobList(true);
			}
		}

		private void mnuConsole_Click(object sender, EventArgs e)
		{
			if(ConsoleVisible())
			{
				ShowHideConsole(false);
			}
			else
			{
				ShowHideConsole(true);
			}
		}

		/// <summary>
		/// Syncs the check mark with the status bar just before the View menu opens, so
		/// mnuStatusBar_Click can invert it: visible gives Checked true, and the click then hides
		/// the bar.
		/// </summary>
		private void mnuView_Popup(object sender, EventArgs e)
		{
			mnuStatusBar.Checked=statusBar1.Visible;
		}

		private void mnuStatusBar_Click(object sender, EventArgs e)
		{statusBar1.Visible=!mnuStatusBar.Checked;}
		#endregion

		/// <summary>
		/// Shows the state's enum name, e.g. BUSY, replacing the designer's initial text Idle.
		/// </summary>
		private void UpdateAppStatusInStatusBar()
		{
			if(this.InvokeRequired)
			{
				UpdateAppStatusInStatusBarDel del = new UpdateAppStatusInStatusBarDel(UpdateAppStatusInStatusBar);
				Invoke(del);
			}
			else
			{
				this.statusBarPanelAppState.Text=IxneLiaApplication.State.ToString();
			}
		}

		#region Scheduler eventHandlers
		/// <summary>
		/// Attached before StartScheduler runs, so the Started event of the first start reaches
		/// Scheduler_Started.
		/// </summary>
		private void SubscribeToScheduler()
		{
			AutomateClient.Scheduler.Started+=new IxneLia.SharedCodeCS.Util.LoopingThread.StartedEventHandler(Scheduler_Started);
			AutomateClient.Scheduler.Stopped+=new IxneLia.SharedCodeCS.Util.LoopingThread.StoppedEventHandler(Scheduler_Stopped);
			AutomateClient.Scheduler.DownloadJobTriggered+=new Scheduler.DownloadJobTriggeredEventHandler(Scheduler_DownloadJobTriggered);
		}

		/// <summary>
		/// StartScheduler disables Start and this enables Pause; StopScheduler disables Pause and
		/// Scheduler_Stopped enables Start, so the two buttons alternate.
		/// </summary>
		private void Scheduler_Started(object sender, EventArgs e)
		{
			toolbttnPause.Enabled=true;
		}

		private void Scheduler_Stopped(object sender, EventArgs e)
		{
			toolbttnStart.Enabled=true;
		}

		/// <summary>
		/// Only prepares for a scheduled run: the job is marked as scheduled, made the selected job
		/// and subscribed, so job_Completed and the task list handlers treat it like a manual run;
		/// nothing here calls run.
		/// </summary>
		private void Scheduler_DownloadJobTriggered(object sender, SchedulerEventArgs e)
		{
			e.downloadJob.StartedByScheduler=true;
			selectedDownloadJob = e.downloadJob;
			SubscribeToJobEvents(e.downloadJob);
		}

		/// <summary>
		/// Acts only from the Stopped state; the Start button is disabled at once and Pause is
		/// enabled by the Started event.
		/// </summary>
		private void StartScheduler()
		{
			if(AutomateClient.Scheduler.State == IxneLia.SharedCodeCS.Util.States.Stopped)
			{
				toolbttnStart.Enabled = false;
				AutomateClient.Scheduler.Start();
			}
		}

		/// <summary>
		/// Acts only while Running; Pause is disabled at once and Start is enabled by the Stopped
		/// event.
		/// </summary>
		private void StopScheduler()
		{
			if(AutomateClient.Scheduler.State == IxneLia.SharedCodeCS.Util.States.Running)
			{
				toolbttnPause.Enabled = false;
				AutomateClient.Scheduler.Stop(false);
			}
		}

		/// <summary>
		/// The state is checked again here even though StartScheduler repeats the check, so a click
		/// in any other state does nothing.
		/// </summary>
		private void toolbttnStart_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			if(AutomateClient.Scheduler.State == IxneLia.SharedCodeCS.Util.States.Stopped)
				StartScheduler();
		}

		private void toolbttnPause_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			if(AutomateClient.Scheduler.State == IxneLia.SharedCodeCS.Util.States.Running)
				StopScheduler();
		}
		#endregion

		/// <summary>
		/// Edits a clone, so cancelling the dialog leaves the stored job untouched; only OK
		/// replaces the original in the manager and persists the change, and the state returns to
		/// IDLE either way.
		/// </summary>
		private void mnuJobEdit_Click(object sender, EventArgs e)
		{
			if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
			{
				IxneLiaApplication.State = IxneLiaApplication.ApplicationState.CONFIGURING;

				DownloadJob oldDownloadJob = downloadJobsList1.SelectedDownloadJob;
				FormDownloadJob frmDownloadJob = new FormDownloadJob();

				//clone it so we can edit a copy of it
				frmDownloadJob.JobToEdit = (DownloadJob)oldDownloadJob.Clone();

				//show it
				DialogResult dr = frmDownloadJob.ShowDialog();
				if(dr == DialogResult.OK)
				{

					//replace the old version with the new one
					AutomateClient.DownloadJobManager.replaceDownloadJob(oldDownloadJob, frmDownloadJob.JobToEdit);

					AutomateClient.DownloadJobManager.saveToPersistence();
				}

				IxneLiaApplication.State = IxneLiaApplication.ApplicationState.IDLE;
			}
		}

		#region About methods
		private void mnuAbout_Click(object sender, EventArgs e)
		{
			Automate.UI.Forms.FormAbout frmAbout = new Forms.FormAbout();
			frmAbout.ShowDialog();
		}
		#endregion

		/// <summary>
		/// Opens the log file at Log.FilePath in an external editor process; the form does not wait
		/// for that process.
		/// </summary>
		private void mnuLogFile_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process notepadProcess = new System.Diagnostics.Process();
			System.Diagnostics.ProcessStartInfo notepadInfo = new System.Diagnostics.ProcessStartInfo("notepad", Log.FilePath);
			notepadProcess.StartInfo=notepadInfo;
			notepadProcess.Start();
		}

		/// <summary>
		/// Opening an archived batch is offered only when the history has rows and the selected
		/// entry's batch file still exists on disk.
		/// </summary>
		private void cmenuHistory_Popup(object sender, EventArgs e)
		{
			if(downloadJobsHistory1.TotalRows == 0)
			{
				mnuOpenArchivedBatch.Enabled=false;
			}
			else
			{
				DownloadJobHistory selected = downloadJobsHistory1.GetSelected();
				mnuOpenArchivedBatch.Enabled=System.IO.File.Exists(selected.BatchFileDirectory);
			}
		}

		/// <summary>
		/// Only disables items; leaving BUSY does not re-enable them here, that is left to
		/// AutomateStateIdle and the row count checks.
		/// </summary>
		private void cmenuJobs_Popup(object sender, EventArgs e)
		{
			if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.BUSY)
			{
				mnuDownloadNow.Enabled=false;
				mnuDownloadAndExecute.Enabled=false;
				mnuJobEdit.Enabled=false;
				mnuJobRemove.Enabled=false;
			}
		}

		/// <summary>
		/// Reopens the selected entry's batch through OpenFile, the same path used for files chosen
		/// in the Open dialog.
		/// </summary>
		private void mnuOpenArchivedBatch_Click(object sender, EventArgs e)
		{
			DownloadJobHistory historyEntry = downloadJobsHistory1.GetSelected();
			OpenFile(historyEntry.BatchFileDirectory);
		}

		/// <summary>
		/// CONFIGURING is held while the confirmation is open; the default button is No, and the
		/// finally block returns the state to IDLE even when deleting or saving throws.
		/// </summary>
		private void mnuJobRemove_Click(object sender, System.EventArgs e)
		{
			if(IxneLiaApplication.State == IxneLiaApplication.ApplicationState.IDLE)
			{
				try{
					IxneLiaApplication.State = IxneLiaApplication.ApplicationState.CONFIGURING;
					DownloadJob dj = downloadJobsList1.SelectedDownloadJob;
					DialogResult msgRes = MessageBox.Show("Are you sure you want to delete Download Job '" + dj.Name + "'?",
						"Delete Download Job?",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button2);

					if(msgRes == DialogResult.Yes)
					{
						AutomateClient.DownloadJobManager.removeDownloadJob(dj);
						AutomateClient.DownloadJobManager.saveToPersistence();
					}

				}catch(Exception ex){
					IxneLia.SharedCode.ErrorHandling.DisplayError.ShowError("Automate",
						IxneLiaApplication.AppVersion,
						"Unexpected Error while Deleting Download Job",
						ex.Message,
						ex,
						this);
				}finally{
					IxneLiaApplication.State = IxneLiaApplication.ApplicationState.IDLE;
				}
			}
		}

		/// <summary>
		/// Unlike closing the window, this asks for confirmation and then really exits.
		/// </summary>
		private void mnuExitFromNotifyIcon_Click(object sender, System.EventArgs e)
		{
			DialogResult dr = MessageBox.Show("Are you sure you want to Exit Automate?", "Really Exit?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if(dr == DialogResult.Yes)
			{
				ExitApplication();
			}
		}

		private void mnuShowAutomate_Click(object sender, System.EventArgs e)
		{
			RestoreFromSysTray();
		}

		private void notifyIconMain_DoubleClick(object sender, EventArgs e)
		{
			RestoreFromSysTray();
		}

		private void mnuRefreshHistory_Click(object sender, EventArgs e)
		{
			RefreshDownloadJobHistory();
		}

		#region help
		/// <summary>
		/// Looks for the help file in the application's base directory; when it is absent nothing
		/// happens, and only failures while displaying it are reported.
		/// </summary>
		private void ShowHelp()
		{
			try{
				if(System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Automate.chm"))
				{
					Help.ShowHelp(this,
						AppDomain.CurrentDomain.BaseDirectory + "Automate.chm");
				}
			}catch(Exception e){
				IxneLia.SharedCode.ErrorHandling.DisplayError.ShowError("Automate",
					IxneLiaApplication.AppVersion,
					"Unexpected error while displaying Help",
					e.Message,
					e,
					this);
			}
		}

		private void mnuContents_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}
		#endregion
	}
}
