/*
 * Shows a batch of report entries in a grid inside an MDI child window, and runs a chosen task
 * list over the reports on a background thread. A run can be picked from the toolbar combo, the
 * Reports menu or SelectTaskList. BeginRunSelectedTaskList starts a worker thread that calls
 * RunSelectedTaskList, which subscribes to the task list's events and calls runOnSelected. Task
 * list and batch entry events then update the grid and progress panel, and most UI helpers
 * re-enter themselves through Invoke when called off the UI thread. selectedTaskList,
 * lastTasklistSelected, htTaskListIndex and formState are shared by all these paths. Closing is a
 * three-state machine: closing during a run cancels the run and keeps the form open, and the
 * end-of-run handler finishes the close through CloseIfClosing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

using Automate.Model;
using Xceed.SmartUI.Controls.ToolBar;

namespace Automate.UI
{
	/// <summary>
	/// Summary description for FormDocument.
	/// </summary>
	public class FormDocument : System.Windows.Forms.Form
	{
		#region Data Members
		
		/// <summary>
		/// Container passed to the toolbar and image list constructors; Dispose disposes it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenuRCF;
		private ReportList reportListRCF;
		private CheckboxIndented checkboxIndentedRCF;
		private MenuItem mnuReports;
		private MenuItem mnuRunTL;
		private MenuItem mnuCreateTL;
		private ReportListProgress reportListProgress;
		private Xceed.SmartUI.Controls.ToolBar.SmartToolBar smartToolBarRFC;
		private Xceed.SmartUI.Controls.ToolBar.ComboBoxTool comboBoxToolTaskList;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolRunTaskList;
		private System.Windows.Forms.ContextMenu contextMenuRCF;
		private System.Windows.Forms.MenuItem mnuItemSelectAll;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ImageList imageListDocument;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.MenuItem mnuClose;

		/// <summary>
		/// Maps each task list name to its TaskList. Only PopulateTaskListCombo fills it, clearing
		/// it first. The toolbar and menu handlers look names up here by item text, and a missing
		/// name gives null.
		/// </summary>
		private Hashtable htTaskListIndex;
		/// <summary>
		/// Worker thread for the current run. BeginRunSelectedTaskList replaces it on every run and
		/// never joins it.
		/// </summary>
		private Thread runTaskListT;

		private Automate.Model.Batch batch;
		/// <summary>
		/// Task list being run or last picked. The Completed, Cancelled and Failed handlers reset
		/// it to null, and the Closing handler reads it to decide whether a run must be cancelled
		/// first.
		/// </summary>
		private Automate.Model.TaskList selectedTaskList;
		/// <summary>
		/// Name that TaskListManager_Changed reselects in the combo after the list of task lists is
		/// rebuilt.
		/// </summary>
		private string lastTasklistSelected = "";

		/// <summary>
		/// Starts as Closed, so a close before Load is let through. Load sets Open.
		/// </summary>
		private FormStates formState = FormStates.Closed;

		/// <summary>
		/// Only stored and returned by the MdiParentCanClose property in this class.
		/// </summary>
		private bool mdiParentCanClose = false;
		/// <summary>
		/// Passed to runOnSelected with the batch. SelectTaskList sets it, and each end-of-run
		/// handler clears it.
		/// </summary>
		private Automate.Model.DownloadJob downloadJobThatTriggeredTaskList = null;

		#endregion //Data Members

		#region Construction
		///<summary>
		///Constructor.
		///</summary>
		public FormDocument()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Created before Load so PopulateTaskListCombo has a table to fill.
			htTaskListIndex = new Hashtable();
			// The combo is rebuilt every time its drop-down opens, so it lists the manager's task
			// lists as they are at that moment.
			comboBoxToolTaskList.OpeningDropDown +=new EventHandler(comboBoxToolTaskList_OpeningDropDown);
			this.Closing += new CancelEventHandler(FormDocument_Closing);
		}
		#endregion // Construction
		#region Destruction
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Unsubscribing from the manager's static event here only happens on an explicit
			// dispose, not during finalization.
			if( disposing )
			{
				// A closed window stops listening, or the next run's Changed would reach it.
				AutomateClient.TaskListManager.Changed -=new Automate.Model.TaskListManager.ChangedEventHandler(TaskListManager_Changed);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion // Destruction
		#region Methods

		/// <summary>
		/// The Hashtable indexer returns null for a name that is not in the table.
		/// </summary>
		private Automate.Model.TaskList GetTaskList(string taskListName)
		{
			return (Automate.Model.TaskList)htTaskListIndex[taskListName];
		}

		#endregion //Methods

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormDocument));
			this.mainMenuRCF = new System.Windows.Forms.MainMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuClose = new System.Windows.Forms.MenuItem();
			this.mnuReports = new System.Windows.Forms.MenuItem();
			this.mnuRunTL = new System.Windows.Forms.MenuItem();
			this.mnuCreateTL = new System.Windows.Forms.MenuItem();
			this.reportListRCF = new Automate.UI.ReportList();
			this.contextMenuRCF = new System.Windows.Forms.ContextMenu();
			this.mnuItemSelectAll = new System.Windows.Forms.MenuItem();
			this.checkboxIndentedRCF = new Automate.UI.CheckboxIndented();
			this.reportListProgress = new Automate.UI.ReportListProgress();
			this.smartToolBarRFC = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
			this.comboBoxToolTaskList = new Xceed.SmartUI.Controls.ToolBar.ComboBoxTool("Run this Task List:");
		this.toolRunTaskList = new Xceed.SmartUI.Controls.ToolBar.Tool("Run", 0);
		this.imageListDocument = new System.Windows.Forms.ImageList(this.components);
		this.helpProvider1 = new System.Windows.Forms.HelpProvider();
		this.SuspendLayout();
		// 
		// mainMenuRCF
		// 
		this.mainMenuRCF.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.menuItem2,
																					this.mnuReports});
		// 
		// menuItem2
		// 
		this.menuItem2.Index = 0;
		this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.mnuClose});
		this.menuItem2.MergeType = MenuMerge.MergeItems;
		this.menuItem2.Text = "&File";
		// 
		// mnuClose
		// 
		this.mnuClose.Index = 0;
		this.mnuClose.MergeOrder = 1;
		this.mnuClose.Text = "&Close";
		this.mnuClose.Click+=new EventHandler(mnuClose_Click);
		// 
		// mnuReports
		// 
		this.mnuReports.Index = 1;
		this.mnuReports.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.mnuRunTL});
		this.mnuReports.MergeOrder = 2;
		this.mnuReports.Text = "&Reports";
		// 
		// mnuRunTL
		// 
		this.mnuRunTL.Index = 0;
		this.mnuRunTL.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.mnuCreateTL});
		this.mnuRunTL.Text = "&Run Task List";
		// 
		// mnuCreateTL
		// 
		this.mnuCreateTL.Index = 0;
		this.mnuCreateTL.Text = "&Create...";
		this.mnuCreateTL.Click+=new EventHandler(mnuCreateTL_Click);
		// 
		// reportListRCF
		// 
		this.reportListRCF.ContextMenu = this.contextMenuRCF;
		this.reportListRCF.Dock = System.Windows.Forms.DockStyle.Fill;
		this.reportListRCF.Location = new System.Drawing.Point(0, 26);
		this.reportListRCF.Name = "reportListRCF";
		this.reportListRCF.Size = new System.Drawing.Size(541, 180);
		this.reportListRCF.TabIndex = 4;
		// 
		// contextMenuRCF
		// 
		this.contextMenuRCF.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuItemSelectAll});
		// 
		// mnuItemSelectAll
		// 
		this.mnuItemSelectAll.Index = 0;
		this.mnuItemSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
		this.mnuItemSelectAll.Text = "Select &All";
		this.mnuItemSelectAll.Click += new System.EventHandler(this.mnuItemSelectAll_Click);
		// 
		// checkboxIndentedRCF
		// 
		this.checkboxIndentedRCF.CheckBoxText = "Close this document when the Task List finishes running.";
		this.checkboxIndentedRCF.Checked = false;
		this.checkboxIndentedRCF.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.checkboxIndentedRCF.Location = new System.Drawing.Point(0, 275);
		this.checkboxIndentedRCF.Name = "checkboxIndentedRCF";
		this.checkboxIndentedRCF.ShowTopDivider = false;
		this.checkboxIndentedRCF.Size = new System.Drawing.Size(541, 27);
		this.checkboxIndentedRCF.TabIndex = 5;
		// 
		// reportListProgress
		// 
		this.reportListProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.reportListProgress.Location = new System.Drawing.Point(0, 206);
		this.reportListProgress.Name = "reportListProgress";
		this.reportListProgress.ShowProgressBar = false;
		this.reportListProgress.Size = new System.Drawing.Size(541, 69);
		this.reportListProgress.StatusText = "Display Progress Here";
		this.reportListProgress.TabIndex = 6;
		// 
		// smartToolBarRFC
		// 
		this.smartToolBarRFC.Items.AddRange(new object[] {
															 this.comboBoxToolTaskList,
															 this.toolRunTaskList});
		this.smartToolBarRFC.ItemsImageList = this.imageListDocument;
		this.smartToolBarRFC.Location = new System.Drawing.Point(0, 0);
		this.smartToolBarRFC.Name = "smartToolBarRFC";
		this.smartToolBarRFC.Size = new System.Drawing.Size(541, 26);
		this.smartToolBarRFC.TabIndex = 7;
		this.smartToolBarRFC.Text = "Run this Task List:";
		this.smartToolBarRFC.UIStyle = Xceed.SmartUI.UIStyle.UIStyle.XPObject;
		// 
		// comboBoxToolTaskList
		// 
		this.comboBoxToolTaskList.MaxDropDownItems = 32;
		this.comboBoxToolTaskList.Text = "Run this Task List:";
		this.comboBoxToolTaskList.UseMnemonic = false;
		// 
		// toolRunTaskList
		// 
		this.toolRunTaskList.ImageIndex = 0;
		this.toolRunTaskList.Text = "Run";
		this.toolRunTaskList.Click += new Xceed.SmartUI.SmartItemClickEventHandler(toolRunTaskList_Click);
		// 
		// imageListDocument
		// 
		this.imageListDocument.ImageSize = new System.Drawing.Size(16, 16);
		this.imageListDocument.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDocument.ImageStream")));
		this.imageListDocument.TransparentColor = System.Drawing.Color.Transparent;
		// 
		// helpProvider1
		// 
		this.helpProvider1.HelpNamespace = "Automate.chm";
		// 
		// FormDocument
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(541, 302);
		this.Controls.Add(this.reportListRCF);
		this.Controls.Add(this.smartToolBarRFC);
		this.Controls.Add(this.reportListProgress);
		this.Controls.Add(this.checkboxIndentedRCF);
		this.helpProvider1.SetHelpKeyword(this, "Batch Window");
		this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.KeywordIndex);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Menu = this.mainMenuRCF;
		this.MinimumSize = new System.Drawing.Size(330, 190);
		this.Name = "FormDocument";
		this.helpProvider1.SetShowHelp(this, true);
		this.Text = "FormDocument";
		this.Load += new System.EventHandler(this.FormDocument_Load);
		this.ResumeLayout(false);

		}
		#endregion // Windows Form Designer generated code

		#region Properties
		public bool MdiParentCanClose
		{
			get
			{
				return mdiParentCanClose;
			}

			set
			{
				mdiParentCanClose = value;
			}
		}

		/// <summary>
		/// Must be set before the form loads, because Load passes it to PopulateGrid, which
		/// enumerates its entries.
		/// </summary>
		public Automate.Model.Batch Batch
		{
			get
			{
				return batch;
			}

			set
			{
				batch = value;
			}
		}

		/// <summary>
		/// Read-only here. It is set only through SelectTaskList.
		/// </summary>
		public Automate.Model.DownloadJob DownloadJobThatTriggeredTaskList
		{
			get
			{
				return downloadJobThatTriggeredTaskList;
			}
		}
		#endregion // Properties

		#region RCF Support Methods
		/// <summary>
		/// PrepareUIForTaskList and UpdateUI both force the panel visible again, so hiding it lasts
		/// only until the next run event.
		/// </summary>
		public bool ShowProgressPanel
		{
			get
			{
				return reportListProgress.Visible;
			}
			set
			{
				reportListProgress.Visible = value;
			}
		}

		public bool EnableProgressPanel
		{
			get
			{
				return reportListProgress.Enabled;
			}
			set
			{
				reportListProgress.Enabled = value;
			}
		}

		/// <summary>
		/// Read by CloseIfCheckboxChecked, which is called only from the Completed handler. A
		/// cancelled or failed run leaves the form open whatever the checkbox says.
		/// </summary>
		public bool CloseWhenTasklistFinishes
		{
			get
			{
				return checkboxIndentedRCF.Checked;
			}
			set
			{
				checkboxIndentedRCF.Checked = value;
			}
		}

		public void SelectAllReports()
		{
			reportListRCF.SelectAllRows();
		}

		/// <summary>
		/// Records the task list and download job, shows the name in the combo, and starts the run
		/// if asked. Unlike the toolbar and menu paths, it does not check the task list's state or
		/// NumberInProgress. A null tasklist throws at its Name.
		/// </summary>
		public void SelectTaskList(Automate.Model.TaskList tasklist, bool runTasklist, Automate.Model.DownloadJob downloadJobThatTriggeredTaskList)
		{
			selectedTaskList = tasklist;
			lastTasklistSelected = selectedTaskList.Name;

			this.downloadJobThatTriggeredTaskList = downloadJobThatTriggeredTaskList;
			SelectDropDownItem( tasklist.Name );

			if( runTasklist )
			{
				BeginRunSelectedTaskList();
			}
		}
		#endregion //RCF Support Methods

		#region Event Handlers

		/// <summary>
		/// The order matters: the combo must be filled before SelectDropDownItem can match
		/// anything. A name that matches no item selects the first task list. Only after that is
		/// the form subscribed to manager changes and marked Open.
		/// </summary>
		private void FormDocument_Load(object sender, System.EventArgs e)
		{
			PopulateReportsMenu();
			PopulateGrid();
			PopulateTaskListCombo();
			SelectDropDownItem("");

			AutomateClient.TaskListManager.Changed +=new Automate.Model.TaskListManager.ChangedEventHandler(TaskListManager_Changed);

			formState = FormStates.Open;
		}

		/// <summary>
		/// Rebuilds the grid from the batch, so it also runs after the entries are re-sorted. Each
		/// pass unsubscribes every entry first, so an entry holds one set of handlers.
		/// </summary>
		private void PopulateGrid()
		{
			// The grid is emptied first, so re-sorting shows each entry once in the new order.
			reportListRCF.ClearBatchEntries();
			foreach(BatchEntry be in batch.BatchEntries)
			{
				UnsubscribeFromBatchEntryEvents(be);
				SubscribeToBatchEntryEvents(be);
				reportListRCF.AddBatchEntry(be);
			}

			//the grid is blank. Somehow we've loaded zero reports
			if( batch.BatchEntries.Count == 0 )
			{
				// With no entries, both ways of starting a run from this window are disabled.
				toolRunTaskList.Enabled = false;
				mnuReports.Enabled = false;
			}
		}

		/// <summary>
		/// Signature used to marshal SelectDropDownItem onto the UI thread.
		/// </summary>
		delegate void SelectDropDownItemDel( string taskListName );
		private void SelectDropDownItem(string taskListName)
		{
			if( this.InvokeRequired )
			{
				// Invoke blocks until the UI thread has run the call.
				SelectDropDownItemDel d = new SelectDropDownItemDel( SelectDropDownItem );
				this.Invoke( d, new Object[] { taskListName } );
			}
			else
			{
				bool done = false;
				ComboBoxItem item = null;
				
				//Must focus myself, or the SmartToolbar will reset the combobox when 
				//it gets their focus.
				this.smartToolBarRFC.Select();

				// Matches on exact item text. The first match wins.
				foreach( Xceed.SmartUI.SmartItem i in comboBoxToolTaskList.Items )
				{
					if( i.Text == taskListName )
					{
						item = (Xceed.SmartUI.Controls.ToolBar.ComboBoxItem)i;
						comboBoxToolTaskList.SelectedItem = item;
						done = true;
						break;
					}
				}

				// With no match, the first item is selected and clicked. With an empty combo
				// nothing is selected, and the Run tool then asks the user to pick a task list.
				if( !done && comboBoxToolTaskList.Items.Count > 0 )
				{
					comboBoxToolTaskList.Items[0].Select();
					comboBoxToolTaskList.Items[0].DoClick();
				}
			}
		}

		private void comboBoxToolTaskList_OpeningDropDown(object sender, System.EventArgs e)
		{
			PopulateTaskListCombo();
		}

		/// <summary>
		/// Rebuilds the Run Task List submenu from scratch, removing the designer's Create item
		/// too. For task lists A and B it ends up as A, B, a separator, and a fresh Create... item.
		/// With none, only Create... remains.
		/// </summary>
		private void PopulateReportsMenu()
		{
			while( mnuRunTL.MenuItems.Count != 0 )
				mnuRunTL.MenuItems.RemoveAt(0);

			foreach(Automate.Model.TaskList tasklist in AutomateClient.TaskListManager.TaskLists)
				mnuRunTL.MenuItems.Add( tasklist.Name, new EventHandler(taskListMenuClicked) );

			if( AutomateClient.TaskListManager.TaskLists.Count > 0 )
			{
				mnuRunTL.MenuItems.Add("-");
			}
			mnuRunTL.MenuItems.Add( "&Create...", new EventHandler(mnuCreateTL_Click) );
		}

		/// <summary>
		/// Starts a run from the Reports menu. It only acts on an Idle task list, and only when no
		/// other task list is in progress. A click on a running or cancelling one does nothing,
		/// unlike the toolbar button, which would cancel it.
		/// </summary>
		private void taskListMenuClicked(object sender, EventArgs e)
		{
			MenuItem mi = (MenuItem)sender;

			// The menu text is used as the lookup key, so this relies on the table having been
			// filled by PopulateTaskListCombo with the same names.
			selectedTaskList = (Automate.Model.TaskList)htTaskListIndex[mi.Text];
			lastTasklistSelected = selectedTaskList.Name;
			
			if( selectedTaskList.State == Automate.Model.TaskList.States.Idle )
			{
				if( AutomateClient.TaskListManager.NumberInProgress > 0 )
				{
					MessageBox.Show(
						"There's at least one Task List already executing. Only one Task List can execute at a time.",
						"Task List Already Executing",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error
						);
				}
				else
					BeginRunSelectedTaskList();
			}
		}
			
		delegate void PopulateTaskListComboDel();
		
		/// <summary>
		/// Runs from the combo's drop-down event and from manager changes, which may come off the
		/// UI thread, hence the Invoke. The combo items and htTaskListIndex are cleared and
		/// refilled together so the item texts and table keys stay identical. Hashtable.Add throws
		/// if two task lists share a name.
		/// </summary>
		private void PopulateTaskListCombo()
		{
			if( this.InvokeRequired )
			{
				PopulateTaskListComboDel d = new PopulateTaskListComboDel( PopulateTaskListCombo );
				this.Invoke( d );
			}
			else
			{
				comboBoxToolTaskList.Items.Clear();
				htTaskListIndex.Clear();
				
				if( !(AutomateClient.TaskListManager.TaskLists.Count >= 1) )
				{
					// With no task lists, the toolbar is hidden entirely rather than shown with an
					// empty combo.
					smartToolBarRFC.Visible = false;
				}
				else
				{
					smartToolBarRFC.Visible = true;

					foreach(Automate.Model.TaskList tasklist in AutomateClient.TaskListManager.TaskLists)
					{
						htTaskListIndex.Add( tasklist.Name, tasklist );
						ComboBoxItem cbi = new ComboBoxItem( tasklist.Name );
						comboBoxToolTaskList.Items.Add( cbi );
					}
				}
			}
		}
		#endregion //Event Handlers

		#region Event Handlers For Business Model Events

		/// <summary>
		/// Called once per run from RunSelectedTaskList. Each of the Completed, Cancelled and
		/// Failed handlers removes these, so handlers do not pile up across runs.
		/// </summary>
		private void SubscribeToTaskListEvents(Automate.Model.TaskList taskList)
		{
			taskList.Started +=new Automate.Model.TaskList.StartedEventHandler(taskList_taskListStarted);
			taskList.Completed +=new Automate.Model.TaskList.CompletedEventHandler(taskList_taskListCompleted);
			taskList.Cancelled +=new Automate.Model.TaskList.CancelledEventHandler(taskList_TaskListCancelled);
			taskList.Failed +=new Automate.Model.TaskList.FailedEventHandler(taskList_Failed);
			taskList.SortCompleted +=new Automate.Model.TaskList.SortCompletedEventHandler(taskList_TaskListSortCompleted);
		}

		/// <summary>
		/// Batch entries keep these handlers across runs. PopulateGrid removes them before
		/// re-adding, so a re-sort does not double them.
		/// </summary>
		private void SubscribeToBatchEntryEvents(Automate.Model.BatchEntry entry)
		{
			entry.Started +=new Automate.Model.BatchEntry.StartedEventHandler(entry_Started);
			entry.Changed +=new Automate.Model.BatchEntry.ChangedEventHandler(entry_Changed);
			entry.Completed +=new Automate.Model.BatchEntry.CompletedEventHandler(entry_Completed);
			entry.Failed +=new Automate.Model.BatchEntry.FailedEventHandler(entry_Failed);
		}

		private void UnsubscribeFromTaskListEvents(Automate.Model.TaskList taskList)
		{
			taskList.Started -=new Automate.Model.TaskList.StartedEventHandler(taskList_taskListStarted);
			taskList.Completed -=new Automate.Model.TaskList.CompletedEventHandler(taskList_taskListCompleted);
			taskList.Cancelled -=new Automate.Model.TaskList.CancelledEventHandler(taskList_TaskListCancelled);
			taskList.Failed -=new Automate.Model.TaskList.FailedEventHandler(taskList_Failed);
			taskList.SortCompleted -=new Automate.Model.TaskList.SortCompletedEventHandler(taskList_TaskListSortCompleted);
		}

		private void UnsubscribeFromBatchEntryEvents(Automate.Model.BatchEntry entry)
		{
			entry.Started -=new Automate.Model.BatchEntry.StartedEventHandler(entry_Started);
			entry.Changed -=new Automate.Model.BatchEntry.ChangedEventHandler(entry_Changed);
			entry.Completed -=new Automate.Model.BatchEntry.CompletedEventHandler(entry_Completed);
			entry.Failed -=new Automate.Model.BatchEntry.FailedEventHandler(entry_Failed);
		}

		/// <summary>
		/// Only logs and sets the status text. UpdateUI takes care of the thread.
		/// </summary>
		private void taskList_taskListStarted(object sender, Automate.Model.TaskListEventArgs e)
		{
			Automate.Model.TaskList taskList = (Automate.Model.TaskList)sender;
			
			IxneLia.SharedCode.Log.logEvent("Task List was Started. " + taskList.State.ToString() );

			UpdateUIEventArgs args = new UpdateUIEventArgs();
			args.StatusText = "TaskList Started...";
			UpdateUI(sender, args);
		}


		/// <summary>
		/// Order: drop the event handlers, clear the run state, save the batch, show 100%, then
		/// close. The save comes before any close so results are written even if the form goes
		/// away.
		/// </summary>
		private void taskList_taskListCompleted(object sender, Automate.Model.TaskListEventArgs e)
		{
			Automate.Model.TaskList taskList = (Automate.Model.TaskList)sender;

			IxneLia.SharedCode.Log.logEvent("Task List was Completed. " + taskList.State.ToString() );

			UnsubscribeFromTaskListEvents( taskList );
			selectedTaskList = null;
			downloadJobThatTriggeredTaskList = null;

			//Save Batch Reports to Hard Disk
			try
			{
				// A save failure is only logged, so the UI update and the close below still
				// happen.
				batch.saveToPersistence();
			}
			catch (Exception ex)
			{
				IxneLia.SharedCode.Log.logEvent("Error while saving Batch to Persistence:: " + ex.ToString());
			}

			UpdateUIEventArgs args = new UpdateUIEventArgs();
			args.StatusText = "Task List '" + taskList.ToString() + "' Completed.";
			args.ShowProgressBar = true;
			args.ProgressBarValue = 100;
			UpdateUI(sender, args);

			// Checkbox-driven closing happens only on completion. CloseIfClosing then either
			// finishes a close that was requested during the run or returns the form to Open.
			CloseIfCheckboxChecked();
			CloseIfClosing();
		}

		/// <summary>
		/// Same cleanup as completion, but the bar is hidden and only a pending close is honoured.
		/// </summary>
		private void taskList_TaskListCancelled(object sender, Automate.Model.TaskListEventArgs e)
		{
			Automate.Model.TaskList taskList = (Automate.Model.TaskList)sender;

			IxneLia.SharedCode.Log.logEvent("Task List was Completed. " + taskList.State.ToString() );

			UnsubscribeFromTaskListEvents( taskList );
			selectedTaskList = null;
			downloadJobThatTriggeredTaskList = null;
			
			//Save Batch Reports to Hard Disk
			try
			{
				batch.saveToPersistence();
			}
			catch (Exception ex)
			{
				IxneLia.SharedCode.Log.logEvent("Error while saving Batch to Persistence:: " + ex.ToString());
			}


			UpdateUIEventArgs args = new UpdateUIEventArgs();
			args.StatusText = "Task List '" + taskList.ToString() + "' Cancelled.";
			args.ShowProgressBar = false;
			// Progress is a fraction and the cast truncates: 0.437 becomes 43.
			args.ProgressBarValue = (int)(taskList.Progress * 100);
			UpdateUI(sender, args);

			CloseIfClosing();
		}

		private void taskList_Failed(object sender, Automate.Model.TaskListEventArgs e)
		{
			Automate.Model.TaskList taskList = (Automate.Model.TaskList)sender;

			IxneLia.SharedCode.Log.logEvent("Task List Failed. " + taskList.State.ToString() );

			UnsubscribeFromTaskListEvents( taskList );
			selectedTaskList = null;
			downloadJobThatTriggeredTaskList = null;
			
			//Save Batch Reports to Hard Disk
			try
			{
				batch.saveToPersistence();
			}
			catch (Exception ex)
			{
				IxneLia.SharedCode.Log.logEvent("Error while saving Batch to Persistence:: " + ex.ToString());
			}


			UpdateUIEventArgs args = new UpdateUIEventArgs();
			args.StatusText = "Task List '" + taskList.ToString() + "' Failed.";
			args.ShowProgressBar = false;
			args.ProgressBarValue = (int)(taskList.Progress * 100);
			UpdateUI(sender, args);

			CloseIfClosing();
		}

		/// <summary>
		/// A sort reorders batch entries, so the grid is rebuilt through the UI-thread wrapper.
		/// </summary>
		private void taskList_TaskListSortCompleted(object sender, Automate.Model.TaskListEventArgs e)
		{
			RefreshRCFList();
		}

		delegate void RefreshRCFListDel();

		private void  RefreshRCFList()
		{
			if( this.InvokeRequired )
			{
				RefreshRCFListDel d = new RefreshRCFListDel( RefreshRCFList );
				this.Invoke( d );
			}
			else
			{
				PopulateGrid();
			}
		}

		delegate void CloseIfCheckboxCheckedDel();

		/// <summary>
		/// Closes the form on the UI thread when the checkbox is ticked.
		/// </summary>
		private void CloseIfCheckboxChecked()
		{
			if( this.InvokeRequired )
			{
				CloseIfCheckboxCheckedDel d = new CloseIfCheckboxCheckedDel( CloseIfCheckboxChecked );
				this.Invoke( d );
			}
			else
			{				
				if( checkboxIndentedRCF.Checked == true )
				{
					IxneLia.SharedCode.Log.logEvent("Document Form '" + this.Text + "' is now closing because the checkbox is checked.");
					this.Close();
				}
			}
		}

		delegate void CloseIfClosingDel();

		/// <summary>
		/// Second half of a deferred close: FormDocument_Closing set Closing and cancelled while a
		/// run was stopping, and this call completes it once the run has ended. If no close was
		/// pending, the form goes back to Open.
		/// </summary>
		private void CloseIfClosing()
		{
			if( this.InvokeRequired )
			{
				CloseIfClosingDel d = new CloseIfClosingDel( CloseIfClosing );
				this.Invoke( d );
			}
			else
			{	
				if( formState == FormStates.Closing )
				{
					// Closed must be set before Close(), because Close raises Closing again, and
					// only the Closed state lets it through.
					formState = FormStates.Closed;
					IxneLia.SharedCode.Log.logEvent("Document Form '" + this.Text + "' is now closed.");
					Close();
				}
				else
				{
					formState = FormStates.Open;
				}
			}
		}


		/// <summary>
		/// Resets the entry's outcome to Undetermined so a result from an earlier run does not
		/// carry over. The grid row is found by the report id converted to an int.
		/// </summary>
		private void entry_Started(object sender, BatchEntryEventArgs e)
		{
			Automate.Model.BatchEntry entry = (Automate.Model.BatchEntry)sender;
			
			entry.StatusOfTask = "Starting Tasks...";
			entry.TaskListSuccessfull = Automate.Model.BatchEntry.TaskListSuccessfullAnswer.Undetermined;
			
			reportListRCF.UpdateTaskStatus( Convert.ToInt32(entry.Report.id), "Starting Tasks..." );
		}


		/// <summary>
		/// Raised per task on an entry. It sets the status text on both the entry and its grid row,
		/// and moves the bar. For example, progress 0.25 shows 25.
		/// </summary>
		private void entry_Changed(object sender, BatchEntryEventArgs e)
		{
			Automate.Model.BatchEntry entry	= (Automate.Model.BatchEntry)sender;

			entry.StatusOfTask = "Executing " + e.task.ToString() + "Task...";

			reportListRCF.UpdateTaskStatus( Convert.ToInt32(entry.Report.id), "Executing " + e.task.ToString() + "Task..." );
			
			UpdateUIEventArgs args = new UpdateUIEventArgs();
			args.StatusText = "Running Task '" + e.task.ToString() +
				"' on report " + entry.Report.id + ".";
			args.ShowProgressBar = true;
			args.ProgressBarValue = (int)(e.task.TaskList.Progress * 100);
			UpdateUI(sender, args);
		}

		/// <summary>
		/// Rebuilds the menu and combo after task lists are added, removed or changed, then
		/// reselects the last used name. If that task list is gone, the first item is selected.
		/// </summary>
		private void TaskListManager_Changed(object sender, EventArgs e)
		{
			PopulateReportsMenu();
			PopulateTaskListCombo();
			SelectDropDownItem( lastTasklistSelected );
		}

		/// <summary>
		/// Marks a report as succeeded in both the entry and the grid, unless entry_Failed already
		/// marked it No.
		/// </summary>
		private void entry_Completed(object sender, BatchEntryEventArgs e)
		{
			Automate.Model.BatchEntry entry = (Automate.Model.BatchEntry)sender;
			// runTaskList raises Completed after Failed too: a failed report stays failed.
			if( entry.TaskListSuccessfull == Automate.Model.BatchEntry.TaskListSuccessfullAnswer.No )
				return;

			entry.StatusOfTask = "All Tasks Done.";
			entry.TaskListSuccessfull = Automate.Model.BatchEntry.TaskListSuccessfullAnswer.Yes;

			reportListRCF.UpdateTaskStatus( Convert.ToInt32(entry.Report.id), "All Tasks Done." );
			reportListRCF.UpdateOutcome( Convert.ToInt32(entry.Report.id), Automate.Model.BatchEntry.TaskListSuccessfullAnswer.Yes );
			
			UpdateUIEventArgs args = new UpdateUIEventArgs();
			args.StatusText = "Report " + entry.Report.id + " Done.";
			args.ShowProgressBar = true;
			args.ProgressBarValue = (int)(e.task.TaskList.Progress * 100);
			args.Outcome = UpdateUIEventArgs.EntryOutcome.Succeded;
			UpdateUI(sender, args);
		}

		/// <summary>
		/// Sets the No outcome that entry_Completed checks, and updates only the grid's outcome
		/// column; the status text is left as the last task set it.
		/// </summary>
		private void entry_Failed(object sender, BatchEntryEventArgs e)
		{
			Automate.Model.BatchEntry entry = (Automate.Model.BatchEntry)sender;

			entry.TaskListSuccessfull = Automate.Model.BatchEntry.TaskListSuccessfullAnswer.No;

			reportListRCF.UpdateOutcome( Convert.ToInt32(entry.Report.id), Automate.Model.BatchEntry.TaskListSuccessfullAnswer.No );
			
			UpdateUIEventArgs args = new UpdateUIEventArgs();
			args.StatusText = "Report " + entry.Report.id + " Failed.";
			args.ShowProgressBar = true;
			args.ProgressBarValue = (int)(e.task.TaskList.Progress * 100);
			args.Outcome = UpdateUIEventArgs.EntryOutcome.Fail;
			UpdateUI(sender, args);
		}

		#endregion // Event Handlers For Business Model Events

		#region State Switching
		
		/// <summary>
		/// Signature of RunSelectedTaskList, which RunSelectedTaskListArgs calls on the worker
		/// thread.
		/// </summary>
		delegate void RunTaskListStartDel( Automate.Model.TaskList taskList, Automate.Model.Batch batch );

		/// <summary>
		/// Carries the task list and batch into the worker thread, since ThreadStart takes no
		/// arguments.
		/// </summary>
		private class RunSelectedTaskListArgs
		{
			public Automate.Model.TaskList taskList = null;
			public Automate.Model.Batch batch = null;
			public RunTaskListStartDel startDelegate = null;

			/// <summary>
			/// Entry point of the worker thread.
			/// </summary>
			public void StartRunning()
			{
				startDelegate( taskList, batch );
			}
		}

		/// <summary>
		/// Runs on the worker thread. It prepares the UI through Invoke, then subscribes before
		/// calling runOnSelected so that Started is not missed. runOnSelected receives the form's
		/// batch field. ResetUI restores the Run button once runOnSelected returns.
		/// </summary>
		private void RunSelectedTaskList(Automate.Model.TaskList taskList, Automate.Model.Batch batch)
		{
			IxneLia.SharedCode.Log.logEvent( "About to Run Task List: " + taskList.ToString() );
			
			PrepareUIForTaskList();
			
			SubscribeToTaskListEvents( taskList );
			taskList.runOnSelected( this.batch, downloadJobThatTriggeredTaskList );
						
			ResetUI();
		}

		/// <summary>
		/// Runs on the UI thread. It clears the batch's selection and the grid's actions column,
		/// then calls MarkSelectedReports, in that order. The Run tool becomes Cancel, because
		/// while the task list is Running a toolbar click cancels it.
		/// </summary>
		private void BeginRunSelectedTaskList()
		{
			IxneLia.SharedCode.Log.logEvent( "Preparing to Run Task List: " + selectedTaskList.Name );

			batch.deselectAll();
			reportListRCF.ClearActionsColumn();
			reportListRCF.MarkSelectedReports();
			
			RunSelectedTaskListArgs args = new RunSelectedTaskListArgs();
			args.taskList = selectedTaskList;
			args.batch = batch;
			args.startDelegate = new RunTaskListStartDel( RunSelectedTaskList );
			
			toolRunTaskList.Text = "Cancel";
			toolRunTaskList.ImageIndex = 1;

			// A new thread for every run. The previous reference is simply overwritten.
			runTaskListT = new Thread( new ThreadStart( args.StartRunning ) );
			runTaskListT.Name = "RunTaskList";
			runTaskListT.Start();
		}

		/// <summary>
		/// Only asks the task list to cancel. The Cancelled event does the cleanup later, and the
		/// button reads Cancelling... until ResetUI.
		/// </summary>
		private void CancelSelectedTaskList()
		{
			selectedTaskList.cancel();
			reportListProgress.StatusText = "Cancelling Task List...";
			
			toolRunTaskList.Text = "Cancelling...";
		}

		#endregion //State Switching
		
		#region UI Preparation

		/// <summary>
		/// Runs the three-state close logic and logs its decision.
		/// </summary>
		private void FormDocument_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IxneLia.SharedCode.Log.logEvent( "CLOSING CALLED:: " + formState.ToString() );

			// The cast requires the MDI parent to be a FormMain. A form without a parent fails
			// here.
			FormMain mdiParent= (FormMain)this.MdiParent;
			// When the parent is driving the shutdown, this form always refuses to close.
			if( mdiParent.ClosingEventFromParent )
			{
				//Dying
				e.Cancel = true;
				return;
			}

			switch( formState )
			{
				// A close while running is cancelled and turned into a cancel request. The
				// end-of-run handler's CloseIfClosing then closes the form. When nothing is
				// running, the close goes ahead with the state left at Closing.
				case FormStates.Open:
					//Transition to Closing
					formState = FormStates.Closing;

					if( selectedTaskList != null && selectedTaskList.State == Automate.Model.TaskList.States.Running )
					{
						CancelSelectedTaskList();
						e.Cancel = true;
					}
					
					break;
				
				// Extra close requests while a cancel is in progress are refused.
				case FormStates.Closing:
					//Don't allow user to close if we're already closing.
					e.Cancel = true;
					break;
				
				case FormStates.Closed:
					//Allow user to close
					e.Cancel = false;
					break;
			}
			IxneLia.SharedCode.Log.logEvent( "DOC CLOSING:: " + e.Cancel.ToString() );
		}

		/// <summary>
		/// The Run tool is left out so it stays usable as a Cancel button during a run.
		/// </summary>
		private void EnableUI()
		{
			comboBoxToolTaskList.Enabled = true;
			mnuReports.Enabled = true;
		}

		private void DisableUI()
		{
			comboBoxToolTaskList.Enabled = false;
			mnuReports.Enabled = false;
		}


		delegate void PrepareUIForTaskListDel();

		/// <summary>
		/// Called from the worker thread, hence the Invoke.
		/// </summary>
		private void PrepareUIForTaskList()
		{
			if( this.InvokeRequired )
			{
				PrepareUIForTaskListDel d = new PrepareUIForTaskListDel( PrepareUIForTaskList );
				this.Invoke( d );
			}
			else
			{
				IxneLia.SharedCode.Log.logEvent("Preparing UI For Task List.");
				DisableUI();
				reportListProgress.Visible = true;
			}
		}

		delegate void UpdateUIDel(object sender, UpdateUIEventArgs e);

		/// <summary>
		/// Applies only ShowProgressBar, ProgressBarValue and StatusText. Outcome, ProgressBarMin
		/// and ProgressBarMax are not read here.
		/// </summary>
		private void UpdateUI(object sender, UpdateUIEventArgs e)
		{
			if( this.InvokeRequired )
			{
				UpdateUIDel d = new UpdateUIDel( UpdateUI );
				this.Invoke( d, new Object[] { sender, e } );
			}
			else
			{
				IxneLia.SharedCode.Log.logEvent("Updating UI.");

				reportListProgress.Visible = true;
				reportListProgress.ShowProgressBar = e.ShowProgressBar;
				reportListProgress.ProgressBarValue = e.ProgressBarValue;
				reportListProgress.StatusText = e.StatusText;
			}			
		}

		delegate void ResetUIDel();

		/// <summary>
		/// Puts the controls and the Run button back to their idle look. Called from the worker
		/// thread when the run returns.
		/// </summary>
		private void ResetUI()
		{
			if( this.InvokeRequired )
			{
				ResetUIDel d = new ResetUIDel( ResetUI );
				this.Invoke( d );
			}
			else
			{
				EnableUI();
				toolRunTaskList.Text = "Run";
				toolRunTaskList.ImageIndex = 0;
			}
		}

		/// <summary>
		/// One button serves as Run or Cancel depending on the chosen task list's state. It looks
		/// the task list up by the selected item's text and allows only one task list in progress
		/// at a time.
		/// </summary>
		private void toolRunTaskList_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			Xceed.SmartUI.Controls.ToolBar.ComboBoxItem i = (Xceed.SmartUI.Controls.ToolBar.ComboBoxItem)comboBoxToolTaskList.SelectedItem;

			if( i == null )
			{
				MessageBox.Show("Please select a Task List to Run.", "Select Task List");
				return;
			}
			
			selectedTaskList = (Automate.Model.TaskList)htTaskListIndex[i.Text];
			lastTasklistSelected = selectedTaskList.Name;

			switch( selectedTaskList.State )
			{
				case Automate.Model.TaskList.States.Idle:

					if( AutomateClient.TaskListManager.NumberInProgress > 0 )
					{
						MessageBox.Show(
							"There's at least one Task List already executing. Only one Task List can execute at a time.",
							"Task List Already Executing",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error
							);
						return;
					}
					
					BeginRunSelectedTaskList();
					break;

				case Automate.Model.TaskList.States.Running:
					CancelSelectedTaskList();
					break;

				// A second cancel while cancelling is ignored.
				case Automate.Model.TaskList.States.Cancelling:
					Console.WriteLine("Ignoring Task List Cancel...");
					break;
			}
		}

		private void mnuItemSelectAll_Click(object sender, System.EventArgs e)
		{
			reportListRCF.SelectAllRows();
		}

		private void mnuClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Opens the task list editor only when the application-wide state is IDLE. The state is
		/// set to PROCESSING while the modal dialog is open and back to IDLE afterwards. A click in
		/// any other state does nothing.
		/// </summary>
		private void mnuCreateTL_Click(object sender, System.EventArgs e)
		{
			if( IxneLia.SharedCodeCS.Util.IxneLiaApplication.State == IxneLia.SharedCodeCS.Util.IxneLiaApplication.ApplicationState.IDLE )
			{
				IxneLia.SharedCodeCS.Util.IxneLiaApplication.State = IxneLia.SharedCodeCS.Util.IxneLiaApplication.ApplicationState.PROCESSING;
				FormTaskList frmTaskList = new FormTaskList();
				frmTaskList.TasklistToEdit = null;

				DialogResult result = frmTaskList.ShowDialog();

				// Only an OK result adds the task list and saves the manager. A cancelled dialog
				// changes nothing.
				if( result == DialogResult.OK )
				{
					AutomateClient.TaskListManager.addTaskList(frmTaskList.TasklistToEdit);
					AutomateClient.TaskListManager.saveToPersistence();
				}

				frmTaskList.Dispose();
				IxneLia.SharedCodeCS.Util.IxneLiaApplication.State = IxneLia.SharedCodeCS.Util.IxneLiaApplication.ApplicationState.IDLE;
			}
		}

		#endregion // UI Preparation

		#region Nested Types

		/// <summary>
		/// Open from Load onwards. Closing means a close is waiting for a run to stop. Closed lets
		/// the next close through.
		/// </summary>
		private enum FormStates
		{
			Open = 0,
			Closing = 1,
			Closed = 2
		}

		/// <summary>
		/// Bundles the values UpdateUI shows. Outcome starts as NotSet, and the other fields keep
		/// their type defaults unless a caller sets them.
		/// </summary>
		private class UpdateUIEventArgs : EventArgs
		{
			public enum EntryOutcome
			{
				Succeded = 0,
				Fail = 1,
				NotSet = 2
			}

			private bool _showProgressBar;
			private int _progressBarMin;
			private int _progressBarMax;
			private int _progressBarValue;
			private string _statusText;
			private EntryOutcome _outcome;

			public UpdateUIEventArgs()
			{
				_outcome = EntryOutcome.NotSet;
			}

			public bool ShowProgressBar
			{
				get
				{
					return _showProgressBar;
				}
				set
				{
					_showProgressBar = value;
				}
			}

			public int ProgressBarMin
			{
				get
				{
					return _progressBarMin;
				}
				set
				{
					_progressBarMin = value;
				}
			}

			public int ProgressBarMax
			{
				get
				{
					return _progressBarMax;
				}
				set
				{
					_progressBarMax = value;
				}
			}

			public int ProgressBarValue
			{
				get
				{
					return _progressBarValue;
				}
				set
				{
					_progressBarValue = value;
				}
			}

			public string StatusText
			{
				get
				{
					return _statusText;
				}
				set
				{
					_statusText = value;
				}
			}

			public EntryOutcome Outcome
			{
				get
				{
					return _outcome;
				}
				set
				{
					_outcome = value;
				}
			}
		}

		#endregion // Nested Types
	}
}
