/*
 * Edits one download job in a tabbed dialog: the general, task list, schedule, options and
 * report-status controls are filled from jobToEdit on load, and are written back to it only when
 * OK passes validation. The account, physician and worktype lists are filled from a
 * FormDownloadJobHelper the first time the Report Criteria tab is selected. The helper reports
 * progress through events, and every method that touches controls re-invokes itself on the UI
 * thread when called from elsewhere. A small FormState machine keeps the dialog open while a load
 * is running, cancels the load, and closes the dialog once the helper reports that it has
 * finished. Search criteria are saved only if such a load has completed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Automate.UI.Forms;
using Automate.Model;
using System.Timers;
using IxneLia.SharedCode;

namespace Automate.UI
{
	public class FormDownloadJob : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtJobName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TabControl tabJob;
		private System.Windows.Forms.TabPage tabpgCriteria;
		private System.Windows.Forms.TabPage tabpgSchedule;
		private System.Windows.Forms.TabPage tabpgTaskList;
		private System.Windows.Forms.TabPage tabpgOptions;
		private System.Windows.Forms.GroupBox groupbxAccount;
		private System.Windows.Forms.GroupBox groupbxDictating;
		private System.Windows.Forms.RadioButton radiobttnAllDictating;
		private System.Windows.Forms.RadioButton radiobttnFilteredPhysicians;
		private Xceed.SmartUI.Controls.CheckedListBox.SmartCheckedListBox smartCheckedListBoxDictatings;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.TextBox txtEmailOnSuccess;
		private System.Windows.Forms.TextBox txtEmailOnFailure;
		private Xceed.SmartUI.Controls.CheckedListBox.SmartCheckedListBox smartCheckedListBox3;
		private System.Windows.Forms.Label label5;
		private Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem checkedListBoxItem11;
		private Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem checkedListBoxItem12;
		private System.Windows.Forms.TabPage tabpgGeneral;
		private System.Windows.Forms.Button cmdReload;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCreateTaskList;
		private System.Windows.Forms.CheckBox checkRunTaskList;
		private System.Windows.Forms.ComboBox comboTaskLists;
		private System.Windows.Forms.CheckBox chkboxScheduleEnabled;
		private System.Windows.Forms.CheckBox chkboxMonday;
		private System.Windows.Forms.CheckBox chkboxTuesday;
		private System.Windows.Forms.CheckBox chkboxFriday;
		private System.Windows.Forms.CheckBox chkboxThursday;
		private System.Windows.Forms.CheckBox chkboxSaturday;
		private System.Windows.Forms.CheckBox chkboxSunday;
		private System.Windows.Forms.CheckBox chkboxWednesday;
		private System.Windows.Forms.ContextMenu cmenuTimes;
		private System.Windows.Forms.MenuItem mnuSelectAllTimes;
		private System.Windows.Forms.MenuItem mnuClearAll;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox checkBoxSendEmailOnFailure;
		private System.Windows.Forms.CheckBox checkBoxSendEmailWhenFinished;
		private Xceed.SmartUI.Controls.CheckedListBox.SmartCheckedListBox smartCheckedListBoxAccounts;
		private System.Windows.Forms.RadioButton radioAccountsFilter;
		private System.Windows.Forms.RadioButton radioAccountsAll;
		private Xceed.SmartUI.Controls.CheckedListBox.SmartCheckedListBox smartCheckedListBoxWorktypes;
		/// <summary>
		/// Created in the Load handler; owns the downloaded accounts, physicians and worktypes that
		/// the criteria lists are built from.
		/// </summary>
		private FormDownloadJobHelper jobHelper;
		/// <summary>
		/// The job being edited; every Populate method reads it and the save methods write into it,
		/// so it must be set through JobToEdit before the form loads.
		/// </summary>
		private Automate.Model.DownloadJob jobToEdit = null;
		private System.Windows.Forms.Label lblStatusText;
		private System.Windows.Forms.Panel panelStatusContainer;
		private System.Windows.Forms.Label lblTopDivider;
		/// <summary>
		/// Drives FormDownloadJob_Closing: LoadingData defers a close, Closing marks a deferred
		/// close that is pending, and Closed lets the final Close go through.
		/// </summary>
		private FormState State = FormState.Idle;
		private System.Windows.Forms.Button cmdCancelLoad;
		private System.Windows.Forms.GroupBox groupBoxStatus;
		private System.Windows.Forms.GroupBox groupBoxWorktype;
		private System.Windows.Forms.GroupBox groupBoxReferring;
		private System.Windows.Forms.RadioButton radiobttnFilteredWorktypes;
		private System.Windows.Forms.RadioButton radiobttnAllWorktypes;
		private System.Windows.Forms.ListBox listBoxReferring;
		private System.Windows.Forms.Button cmdRemoveReferring;
		private System.Windows.Forms.Button cmdAddReferring;
		private System.Windows.Forms.CheckBox checkBoxReportStatusIncomplete;
		private System.Windows.Forms.CheckBox checkBoxReportStatusComplete;
		private System.Windows.Forms.CheckBox checkBoxReportStatusSigned;
		/// <summary>
		/// Set only when the helper reports IndexingCompleted; while it is false, cmdOK_Click
		/// leaves the job's account, dictating, worktype, referring and report-status filters as
		/// they were.
		/// </summary>
		private bool mustSaveSearchCriteria = false;
		/// <summary>
		/// Both timers have SynchronizingObject set to the form, so Elapsed runs on the UI thread;
		/// they debounce account check changes before the dependent lists are rebuilt.
		/// </summary>
		private System.Timers.Timer timerPopulatePhysicians;
		private System.Timers.Timer timerPopulateWorktypes;
		/// <summary>
		/// Ensures that selecting the criteria tab triggers the automatic load only once; later
		/// loads come from the Reload button.
		/// </summary>
		private bool criteriaTabShown		= false;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.ComponentModel.IContainer components;
		
		#region Constructor
		/// <summary>
		/// The TaskListManager is shared across the application, so this subscription keeps the
		/// combo current while the dialog is open; Dispose removes it so that the manager stops
		/// calling into a disposed form.
		/// </summary>
		public FormDownloadJob()
		{
			InitializeComponent();
			AutomateClient.TaskListManager.Changed += new TaskListManager.ChangedEventHandler(TaskListManager_Changed);
			Closing += new System.ComponentModel.CancelEventHandler(FormDownloadJob_Closing);
		}
		#endregion

		#region Displose
		/// <summary>
		/// The unsubscription uses a new delegate instance, which works because delegates to the
		/// same method and target compare equal.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				AutomateClient.TaskListManager.Changed -= new TaskListManager.ChangedEventHandler(TaskListManager_Changed);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtJobName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tabJob = new System.Windows.Forms.TabControl();
			this.tabpgGeneral = new System.Windows.Forms.TabPage();
			this.tabpgCriteria = new System.Windows.Forms.TabPage();
			this.panelStatusContainer = new System.Windows.Forms.Panel();
			this.lblTopDivider = new System.Windows.Forms.Label();
			this.cmdCancelLoad = new System.Windows.Forms.Button();
			this.lblStatusText = new System.Windows.Forms.Label();
			this.groupBoxStatus = new System.Windows.Forms.GroupBox();
			this.checkBoxReportStatusIncomplete = new System.Windows.Forms.CheckBox();
			this.checkBoxReportStatusComplete = new System.Windows.Forms.CheckBox();
			this.checkBoxReportStatusSigned = new System.Windows.Forms.CheckBox();
			this.groupbxAccount = new System.Windows.Forms.GroupBox();
			this.radioAccountsFilter = new System.Windows.Forms.RadioButton();
			this.radioAccountsAll = new System.Windows.Forms.RadioButton();
			this.smartCheckedListBoxAccounts = new Xceed.SmartUI.Controls.CheckedListBox.SmartCheckedListBox(this.components);
			this.groupbxDictating = new System.Windows.Forms.GroupBox();
			this.radiobttnFilteredPhysicians = new System.Windows.Forms.RadioButton();
			this.radiobttnAllDictating = new System.Windows.Forms.RadioButton();
			this.smartCheckedListBoxDictatings = new Xceed.SmartUI.Controls.CheckedListBox.SmartCheckedListBox(this.components);
			this.groupBoxWorktype = new System.Windows.Forms.GroupBox();
			this.radiobttnFilteredWorktypes = new System.Windows.Forms.RadioButton();
			this.radiobttnAllWorktypes = new System.Windows.Forms.RadioButton();
			this.smartCheckedListBoxWorktypes = new Xceed.SmartUI.Controls.CheckedListBox.SmartCheckedListBox(this.components);
			this.groupBoxReferring = new System.Windows.Forms.GroupBox();
			this.cmdRemoveReferring = new System.Windows.Forms.Button();
			this.cmdAddReferring = new System.Windows.Forms.Button();
			this.listBoxReferring = new System.Windows.Forms.ListBox();
			this.cmdReload = new System.Windows.Forms.Button();
			this.tabpgSchedule = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this.smartCheckedListBox3 = new Xceed.SmartUI.Controls.CheckedListBox.SmartCheckedListBox(this.components);
			this.cmenuTimes = new System.Windows.Forms.ContextMenu();
			this.mnuSelectAllTimes = new System.Windows.Forms.MenuItem();
			this.mnuClearAll = new System.Windows.Forms.MenuItem();
			this.checkedListBoxItem11 = new Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem("8:00 AM");
			this.checkedListBoxItem12 = new Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem("8:15 AM");
			this.chkboxScheduleEnabled = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.chkboxMonday = new System.Windows.Forms.CheckBox();
			this.chkboxTuesday = new System.Windows.Forms.CheckBox();
			this.chkboxWednesday = new System.Windows.Forms.CheckBox();
			this.chkboxFriday = new System.Windows.Forms.CheckBox();
			this.chkboxThursday = new System.Windows.Forms.CheckBox();
			this.chkboxSaturday = new System.Windows.Forms.CheckBox();
			this.chkboxSunday = new System.Windows.Forms.CheckBox();
			this.tabpgTaskList = new System.Windows.Forms.TabPage();
			this.cmdCreateTaskList = new System.Windows.Forms.Button();
			this.checkRunTaskList = new System.Windows.Forms.CheckBox();
			this.comboTaskLists = new System.Windows.Forms.ComboBox();
			this.tabpgOptions = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.txtEmailOnFailure = new System.Windows.Forms.TextBox();
			this.txtEmailOnSuccess = new System.Windows.Forms.TextBox();
			this.checkBoxSendEmailOnFailure = new System.Windows.Forms.CheckBox();
			this.checkBoxSendEmailWhenFinished = new System.Windows.Forms.CheckBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.timerPopulatePhysicians = new System.Timers.Timer();
			this.timerPopulateWorktypes = new System.Timers.Timer();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.tabJob.SuspendLayout();
			this.tabpgGeneral.SuspendLayout();
			this.tabpgCriteria.SuspendLayout();
			this.panelStatusContainer.SuspendLayout();
			this.groupBoxStatus.SuspendLayout();
			this.groupbxAccount.SuspendLayout();
			this.groupbxDictating.SuspendLayout();
			this.groupBoxWorktype.SuspendLayout();
			this.groupBoxReferring.SuspendLayout();
			this.tabpgSchedule.SuspendLayout();
			this.tabpgTaskList.SuspendLayout();
			this.tabpgOptions.SuspendLayout();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timerPopulatePhysicians)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timerPopulateWorktypes)).BeginInit();
			this.SuspendLayout();
			// 
			// txtJobName
			// 
			this.txtJobName.Location = new System.Drawing.Point(132, 6);
			this.txtJobName.Name = "txtJobName";
			this.txtJobName.Size = new System.Drawing.Size(226, 20);
			this.txtJobName.TabIndex = 38;
			this.txtJobName.Text = "Job Name";
			this.txtJobName.TextChanged += new System.EventHandler(this.txtJobName_TextChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(6, 6);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(126, 21);
			this.label4.TabIndex = 39;
			this.label4.Text = "Name of Download Job:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabJob
			// 
			this.tabJob.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabJob.Controls.Add(this.tabpgGeneral);
			this.tabJob.Controls.Add(this.tabpgCriteria);
			this.tabJob.Controls.Add(this.tabpgSchedule);
			this.tabJob.Controls.Add(this.tabpgTaskList);
			this.tabJob.Controls.Add(this.tabpgOptions);
			this.tabJob.Location = new System.Drawing.Point(6, 6);
			this.tabJob.Name = "tabJob";
			this.tabJob.SelectedIndex = 0;
			this.tabJob.Size = new System.Drawing.Size(430, 432);
			this.tabJob.TabIndex = 40;
			// 
			// tabpgGeneral
			// 
			this.tabpgGeneral.Controls.Add(this.label4);
			this.tabpgGeneral.Controls.Add(this.txtJobName);
			this.tabpgGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabpgGeneral.Name = "tabpgGeneral";
			this.tabpgGeneral.Size = new System.Drawing.Size(422, 406);
			this.tabpgGeneral.TabIndex = 4;
			this.tabpgGeneral.Text = "General";
			this.tabpgGeneral.Click += new System.EventHandler(this.tabpgGeneral_Click);
			// 
			// tabpgCriteria
			// 
			this.tabpgCriteria.Controls.Add(this.panelStatusContainer);
			this.tabpgCriteria.Controls.Add(this.groupBoxStatus);
			this.tabpgCriteria.Controls.Add(this.groupbxAccount);
			this.tabpgCriteria.Controls.Add(this.groupbxDictating);
			this.tabpgCriteria.Controls.Add(this.groupBoxWorktype);
			this.tabpgCriteria.Controls.Add(this.groupBoxReferring);
			this.tabpgCriteria.Controls.Add(this.cmdReload);
			this.tabpgCriteria.Location = new System.Drawing.Point(4, 22);
			this.tabpgCriteria.Name = "tabpgCriteria";
			this.tabpgCriteria.Size = new System.Drawing.Size(422, 406);
			this.tabpgCriteria.TabIndex = 0;
			this.tabpgCriteria.Text = "Report Criteria";
			// 
			// panelStatusContainer
			// 
			this.panelStatusContainer.BackColor = System.Drawing.SystemColors.Window;
			this.panelStatusContainer.Controls.Add(this.lblTopDivider);
			this.panelStatusContainer.Controls.Add(this.cmdCancelLoad);
			this.panelStatusContainer.Controls.Add(this.lblStatusText);
			this.panelStatusContainer.Location = new System.Drawing.Point(-12, -3);
			this.panelStatusContainer.Name = "panelStatusContainer";
			this.panelStatusContainer.Size = new System.Drawing.Size(534, 45);
			this.panelStatusContainer.TabIndex = 44;
			this.panelStatusContainer.Visible = false;
			// 
			// lblTopDivider
			// 
			this.lblTopDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblTopDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblTopDivider.Location = new System.Drawing.Point(-15, 42);
			this.lblTopDivider.Name = "lblTopDivider";
			this.lblTopDivider.Size = new System.Drawing.Size(456, 3);
			this.lblTopDivider.TabIndex = 45;
			this.lblTopDivider.Text = "Label1";
			// 
			// cmdCancelLoad
			// 
			this.cmdCancelLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCancelLoad.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancelLoad.Location = new System.Drawing.Point(354, 12);
			this.cmdCancelLoad.Name = "cmdCancelLoad";
			this.cmdCancelLoad.TabIndex = 44;
			this.cmdCancelLoad.Text = "Cancel";
			this.cmdCancelLoad.Click += new System.EventHandler(this.cmdCancelLoad_Click);
			// 
			// lblStatusText
			// 
			this.lblStatusText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblStatusText.Location = new System.Drawing.Point(18, 12);
			this.lblStatusText.Name = "lblStatusText";
			this.lblStatusText.Size = new System.Drawing.Size(330, 23);
			this.lblStatusText.TabIndex = 43;
			this.lblStatusText.Text = "Status Text Here";
			this.lblStatusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxStatus
			// 
			this.groupBoxStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxStatus.Controls.Add(this.checkBoxReportStatusIncomplete);
			this.groupBoxStatus.Controls.Add(this.checkBoxReportStatusComplete);
			this.groupBoxStatus.Controls.Add(this.checkBoxReportStatusSigned);
			this.groupBoxStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxStatus.Location = new System.Drawing.Point(6, 327);
			this.groupBoxStatus.Name = "groupBoxStatus";
			this.groupBoxStatus.Size = new System.Drawing.Size(411, 42);
			this.groupBoxStatus.TabIndex = 5;
			this.groupBoxStatus.TabStop = false;
			this.groupBoxStatus.Text = "Status";
			// 
			// checkBoxReportStatusIncomplete
			// 
			this.checkBoxReportStatusIncomplete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxReportStatusIncomplete.Location = new System.Drawing.Point(165, 18);
			this.checkBoxReportStatusIncomplete.Name = "checkBoxReportStatusIncomplete";
			this.checkBoxReportStatusIncomplete.Size = new System.Drawing.Size(81, 18);
			this.checkBoxReportStatusIncomplete.TabIndex = 8;
			this.checkBoxReportStatusIncomplete.Text = "Incomplete";
			// 
			// checkBoxReportStatusComplete
			// 
			this.checkBoxReportStatusComplete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxReportStatusComplete.Location = new System.Drawing.Point(81, 18);
			this.checkBoxReportStatusComplete.Name = "checkBoxReportStatusComplete";
			this.checkBoxReportStatusComplete.Size = new System.Drawing.Size(72, 18);
			this.checkBoxReportStatusComplete.TabIndex = 7;
			this.checkBoxReportStatusComplete.Text = "Unsigned";
			// 
			// checkBoxReportStatusSigned
			// 
			this.checkBoxReportStatusSigned.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxReportStatusSigned.Location = new System.Drawing.Point(9, 18);
			this.checkBoxReportStatusSigned.Name = "checkBoxReportStatusSigned";
			this.checkBoxReportStatusSigned.Size = new System.Drawing.Size(60, 18);
			this.checkBoxReportStatusSigned.TabIndex = 6;
			this.checkBoxReportStatusSigned.Text = "Signed";
			// 
			// groupbxAccount
			// 
			this.groupbxAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupbxAccount.Controls.Add(this.radioAccountsFilter);
			this.groupbxAccount.Controls.Add(this.radioAccountsAll);
			this.groupbxAccount.Controls.Add(this.smartCheckedListBoxAccounts);
			this.groupbxAccount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupbxAccount.Location = new System.Drawing.Point(6, 6);
			this.groupbxAccount.Name = "groupbxAccount";
			this.groupbxAccount.Size = new System.Drawing.Size(198, 153);
			this.groupbxAccount.TabIndex = 0;
			this.groupbxAccount.TabStop = false;
			this.groupbxAccount.Text = "Trans. Account";
			// 
			// radioAccountsFilter
			// 
			this.radioAccountsFilter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioAccountsFilter.Location = new System.Drawing.Point(12, 36);
			this.radioAccountsFilter.Name = "radioAccountsFilter";
			this.radioAccountsFilter.Size = new System.Drawing.Size(177, 18);
			this.radioAccountsFilter.TabIndex = 4;
			this.radioAccountsFilter.Text = "Only the following:";
			this.radioAccountsFilter.CheckedChanged += new System.EventHandler(this.radioAccountsFilter_CheckedChanged);
			// 
			// radioAccountsAll
			// 
			this.radioAccountsAll.Checked = true;
			this.radioAccountsAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioAccountsAll.Location = new System.Drawing.Point(12, 18);
			this.radioAccountsAll.Name = "radioAccountsAll";
			this.radioAccountsAll.Size = new System.Drawing.Size(177, 18);
			this.radioAccountsAll.TabIndex = 3;
			this.radioAccountsAll.TabStop = true;
			this.radioAccountsAll.Text = "All";
			this.radioAccountsAll.CheckedChanged += new System.EventHandler(this.radioAccountsAll_CheckedChanged);
			// 
			// smartCheckedListBoxAccounts
			// 
			this.smartCheckedListBoxAccounts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.smartCheckedListBoxAccounts.Enabled = false;
			this.smartCheckedListBoxAccounts.Location = new System.Drawing.Point(9, 54);
			this.smartCheckedListBoxAccounts.Name = "smartCheckedListBoxAccounts";
			this.smartCheckedListBoxAccounts.Size = new System.Drawing.Size(180, 90);
			this.smartCheckedListBoxAccounts.TabIndex = 1;
			this.smartCheckedListBoxAccounts.Text = "smartCheckedListBoxAccounts";
			// 
			// groupbxDictating
			// 
			this.groupbxDictating.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupbxDictating.Controls.Add(this.radiobttnFilteredPhysicians);
			this.groupbxDictating.Controls.Add(this.radiobttnAllDictating);
			this.groupbxDictating.Controls.Add(this.smartCheckedListBoxDictatings);
			this.groupbxDictating.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupbxDictating.Location = new System.Drawing.Point(219, 6);
			this.groupbxDictating.Name = "groupbxDictating";
			this.groupbxDictating.Size = new System.Drawing.Size(198, 153);
			this.groupbxDictating.TabIndex = 1;
			this.groupbxDictating.TabStop = false;
			this.groupbxDictating.Text = "Dictating Physicians";
			// 
			// radiobttnFilteredPhysicians
			// 
			this.radiobttnFilteredPhysicians.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radiobttnFilteredPhysicians.Location = new System.Drawing.Point(12, 36);
			this.radiobttnFilteredPhysicians.Name = "radiobttnFilteredPhysicians";
			this.radiobttnFilteredPhysicians.Size = new System.Drawing.Size(177, 18);
			this.radiobttnFilteredPhysicians.TabIndex = 2;
			this.radiobttnFilteredPhysicians.Text = "Only the following:";
			this.radiobttnFilteredPhysicians.CheckedChanged += new System.EventHandler(this.radiobttnFilteredPhysicians_CheckedChanged);
			// 
			// radiobttnAllDictating
			// 
			this.radiobttnAllDictating.Checked = true;
			this.radiobttnAllDictating.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radiobttnAllDictating.Location = new System.Drawing.Point(12, 18);
			this.radiobttnAllDictating.Name = "radiobttnAllDictating";
			this.radiobttnAllDictating.Size = new System.Drawing.Size(177, 18);
			this.radiobttnAllDictating.TabIndex = 1;
			this.radiobttnAllDictating.TabStop = true;
			this.radiobttnAllDictating.Text = "All";
			this.radiobttnAllDictating.CheckedChanged += new System.EventHandler(this.radiobttnAllDictating_CheckedChanged);
			// 
			// smartCheckedListBoxDictatings
			// 
			this.smartCheckedListBoxDictatings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.smartCheckedListBoxDictatings.Enabled = false;
			this.smartCheckedListBoxDictatings.Location = new System.Drawing.Point(9, 54);
			this.smartCheckedListBoxDictatings.Name = "smartCheckedListBoxDictatings";
			this.smartCheckedListBoxDictatings.Size = new System.Drawing.Size(180, 90);
			this.smartCheckedListBoxDictatings.TabIndex = 0;
			this.smartCheckedListBoxDictatings.Text = "smartCheckedListBoxDictatings";
			// 
			// groupBoxWorktype
			// 
			this.groupBoxWorktype.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxWorktype.Controls.Add(this.radiobttnFilteredWorktypes);
			this.groupBoxWorktype.Controls.Add(this.radiobttnAllWorktypes);
			this.groupBoxWorktype.Controls.Add(this.smartCheckedListBoxWorktypes);
			this.groupBoxWorktype.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxWorktype.Location = new System.Drawing.Point(6, 165);
			this.groupBoxWorktype.Name = "groupBoxWorktype";
			this.groupBoxWorktype.Size = new System.Drawing.Size(198, 156);
			this.groupBoxWorktype.TabIndex = 3;
			this.groupBoxWorktype.TabStop = false;
			this.groupBoxWorktype.Text = "Worktype";
			// 
			// radiobttnFilteredWorktypes
			// 
			this.radiobttnFilteredWorktypes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radiobttnFilteredWorktypes.Location = new System.Drawing.Point(12, 36);
			this.radiobttnFilteredWorktypes.Name = "radiobttnFilteredWorktypes";
			this.radiobttnFilteredWorktypes.Size = new System.Drawing.Size(177, 18);
			this.radiobttnFilteredWorktypes.TabIndex = 2;
			this.radiobttnFilteredWorktypes.Text = "Only the following:";
			this.radiobttnFilteredWorktypes.CheckedChanged += new System.EventHandler(this.radiobttnFilteredWorktypes_CheckedChanged);
			// 
			// radiobttnAllWorktypes
			// 
			this.radiobttnAllWorktypes.Checked = true;
			this.radiobttnAllWorktypes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radiobttnAllWorktypes.Location = new System.Drawing.Point(12, 18);
			this.radiobttnAllWorktypes.Name = "radiobttnAllWorktypes";
			this.radiobttnAllWorktypes.Size = new System.Drawing.Size(177, 18);
			this.radiobttnAllWorktypes.TabIndex = 1;
			this.radiobttnAllWorktypes.TabStop = true;
			this.radiobttnAllWorktypes.Text = "All";
			this.radiobttnAllWorktypes.CheckedChanged += new System.EventHandler(this.radiobttnAllWorktypes_CheckedChanged);
			// 
			// smartCheckedListBoxWorktypes
			// 
			this.smartCheckedListBoxWorktypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.smartCheckedListBoxWorktypes.Enabled = false;
			this.smartCheckedListBoxWorktypes.Location = new System.Drawing.Point(9, 54);
			this.smartCheckedListBoxWorktypes.Name = "smartCheckedListBoxWorktypes";
			this.smartCheckedListBoxWorktypes.Size = new System.Drawing.Size(180, 93);
			this.smartCheckedListBoxWorktypes.TabIndex = 0;
			this.smartCheckedListBoxWorktypes.Text = "smartCheckedListBoxDictatings";
			// 
			// groupBoxReferring
			// 
			this.groupBoxReferring.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxReferring.Controls.Add(this.cmdRemoveReferring);
			this.groupBoxReferring.Controls.Add(this.cmdAddReferring);
			this.groupBoxReferring.Controls.Add(this.listBoxReferring);
			this.groupBoxReferring.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxReferring.Location = new System.Drawing.Point(219, 168);
			this.groupBoxReferring.Name = "groupBoxReferring";
			this.groupBoxReferring.Size = new System.Drawing.Size(198, 153);
			this.groupBoxReferring.TabIndex = 4;
			this.groupBoxReferring.TabStop = false;
			this.groupBoxReferring.Text = "Referring Physicians";
			// 
			// cmdRemoveReferring
			// 
			this.cmdRemoveReferring.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdRemoveReferring.Location = new System.Drawing.Point(84, 24);
			this.cmdRemoveReferring.Name = "cmdRemoveReferring";
			this.cmdRemoveReferring.Size = new System.Drawing.Size(75, 21);
			this.cmdRemoveReferring.TabIndex = 43;
			this.cmdRemoveReferring.Text = "&Remove";
			this.cmdRemoveReferring.Click += new System.EventHandler(this.cmdRemoveReferring_Click);
			// 
			// cmdAddReferring
			// 
			this.cmdAddReferring.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdAddReferring.Location = new System.Drawing.Point(9, 24);
			this.cmdAddReferring.Name = "cmdAddReferring";
			this.cmdAddReferring.Size = new System.Drawing.Size(69, 21);
			this.cmdAddReferring.TabIndex = 42;
			this.cmdAddReferring.Text = "&Add...";
			this.cmdAddReferring.Click += new System.EventHandler(this.cmdAddReferring_Click);
			// 
			// listBoxReferring
			// 
			this.listBoxReferring.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxReferring.Location = new System.Drawing.Point(9, 54);
			this.listBoxReferring.Name = "listBoxReferring";
			this.listBoxReferring.Size = new System.Drawing.Size(180, 82);
			this.listBoxReferring.TabIndex = 0;
			// 
			// cmdReload
			// 
			this.cmdReload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdReload.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdReload.Location = new System.Drawing.Point(6, 375);
			this.cmdReload.Name = "cmdReload";
			this.cmdReload.Size = new System.Drawing.Size(93, 23);
			this.cmdReload.TabIndex = 43;
			this.cmdReload.Text = "&Reload Data";
			this.cmdReload.Click += new System.EventHandler(this.cmdReload_Click);
			// 
			// tabpgSchedule
			// 
			this.tabpgSchedule.Controls.Add(this.label1);
			this.tabpgSchedule.Controls.Add(this.smartCheckedListBox3);
			this.tabpgSchedule.Controls.Add(this.chkboxScheduleEnabled);
			this.tabpgSchedule.Controls.Add(this.label5);
			this.tabpgSchedule.Controls.Add(this.chkboxMonday);
			this.tabpgSchedule.Controls.Add(this.chkboxTuesday);
			this.tabpgSchedule.Controls.Add(this.chkboxWednesday);
			this.tabpgSchedule.Controls.Add(this.chkboxFriday);
			this.tabpgSchedule.Controls.Add(this.chkboxThursday);
			this.tabpgSchedule.Controls.Add(this.chkboxSaturday);
			this.tabpgSchedule.Controls.Add(this.chkboxSunday);
			this.tabpgSchedule.Location = new System.Drawing.Point(4, 22);
			this.tabpgSchedule.Name = "tabpgSchedule";
			this.tabpgSchedule.Size = new System.Drawing.Size(422, 406);
			this.tabpgSchedule.TabIndex = 1;
			this.tabpgSchedule.Text = "Schedule";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(30, 360);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(372, 18);
			this.label1.TabIndex = 50;
			this.label1.Text = "Time Shortcuts: Ctrl+A=select all; Ctrl+D=deselect all";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// smartCheckedListBox3
			// 
			this.smartCheckedListBox3.ContextMenu = this.cmenuTimes;
			this.smartCheckedListBox3.Cursor = System.Windows.Forms.Cursors.Default;
			this.smartCheckedListBox3.Items.AddRange(new object[] {
				this.checkedListBoxItem11,
				this.checkedListBoxItem12});
			this.smartCheckedListBox3.Location = new System.Drawing.Point(30, 33);
			this.smartCheckedListBox3.Name = "smartCheckedListBox3";
			this.smartCheckedListBox3.Size = new System.Drawing.Size(153, 315);
			this.smartCheckedListBox3.TabIndex = 49;
			this.smartCheckedListBox3.Text = "smartCheckedListBox3";
			// 
			// cmenuTimes
			// 
			this.cmenuTimes.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuSelectAllTimes,
				this.mnuClearAll});
			this.cmenuTimes.Popup += new System.EventHandler(this.cmenuTimes_Popup);
			// 
			// mnuSelectAllTimes
			// 
			this.mnuSelectAllTimes.Index = 0;
			this.mnuSelectAllTimes.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.mnuSelectAllTimes.Text = "Select &All";
			this.mnuSelectAllTimes.Click += new System.EventHandler(this.mnuSelectAllTimes_Click);
			// 
			// mnuClearAll
			// 
			this.mnuClearAll.Index = 1;
			this.mnuClearAll.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
			this.mnuClearAll.Text = "Clear All";
			this.mnuClearAll.Click += new System.EventHandler(this.mnuClearAll_Click);
			// 
			// checkedListBoxItem11
			// 
			this.checkedListBoxItem11.Text = "8:00 AM";
			// 
			// checkedListBoxItem12
			// 
			this.checkedListBoxItem12.Text = "8:15 AM";
			// 
			// chkboxScheduleEnabled
			// 
			this.chkboxScheduleEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkboxScheduleEnabled.Location = new System.Drawing.Point(12, 6);
			this.chkboxScheduleEnabled.Name = "chkboxScheduleEnabled";
			this.chkboxScheduleEnabled.Size = new System.Drawing.Size(393, 24);
			this.chkboxScheduleEnabled.TabIndex = 2;
			this.chkboxScheduleEnabled.Text = "Allow this Download Job to execute unattended using the following Schedule:";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(201, 36);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(36, 21);
			this.label5.TabIndex = 8;
			this.label5.Text = "Days:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkboxMonday
			// 
			this.chkboxMonday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkboxMonday.Location = new System.Drawing.Point(201, 57);
			this.chkboxMonday.Name = "chkboxMonday";
			this.chkboxMonday.Size = new System.Drawing.Size(104, 21);
			this.chkboxMonday.TabIndex = 9;
			this.chkboxMonday.Text = "Monday";
			// 
			// chkboxTuesday
			// 
			this.chkboxTuesday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkboxTuesday.Location = new System.Drawing.Point(201, 78);
			this.chkboxTuesday.Name = "chkboxTuesday";
			this.chkboxTuesday.Size = new System.Drawing.Size(104, 21);
			this.chkboxTuesday.TabIndex = 10;
			this.chkboxTuesday.Text = "Tuesday";
			// 
			// chkboxWednesday
			// 
			this.chkboxWednesday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkboxWednesday.Location = new System.Drawing.Point(201, 99);
			this.chkboxWednesday.Name = "chkboxWednesday";
			this.chkboxWednesday.Size = new System.Drawing.Size(104, 21);
			this.chkboxWednesday.TabIndex = 43;
			this.chkboxWednesday.Text = "Wednesday";
			// 
			// chkboxFriday
			// 
			this.chkboxFriday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkboxFriday.Location = new System.Drawing.Point(201, 141);
			this.chkboxFriday.Name = "chkboxFriday";
			this.chkboxFriday.Size = new System.Drawing.Size(104, 21);
			this.chkboxFriday.TabIndex = 45;
			this.chkboxFriday.Text = "Friday";
			// 
			// chkboxThursday
			// 
			this.chkboxThursday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkboxThursday.Location = new System.Drawing.Point(201, 120);
			this.chkboxThursday.Name = "chkboxThursday";
			this.chkboxThursday.Size = new System.Drawing.Size(104, 21);
			this.chkboxThursday.TabIndex = 44;
			this.chkboxThursday.Text = "Thursday";
			// 
			// chkboxSaturday
			// 
			this.chkboxSaturday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkboxSaturday.Location = new System.Drawing.Point(201, 162);
			this.chkboxSaturday.Name = "chkboxSaturday";
			this.chkboxSaturday.Size = new System.Drawing.Size(104, 21);
			this.chkboxSaturday.TabIndex = 46;
			this.chkboxSaturday.Text = "Saturday";
			// 
			// chkboxSunday
			// 
			this.chkboxSunday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkboxSunday.Location = new System.Drawing.Point(201, 183);
			this.chkboxSunday.Name = "chkboxSunday";
			this.chkboxSunday.Size = new System.Drawing.Size(104, 21);
			this.chkboxSunday.TabIndex = 47;
			this.chkboxSunday.Text = "Sunday";
			// 
			// tabpgTaskList
			// 
			this.tabpgTaskList.Controls.Add(this.cmdCreateTaskList);
			this.tabpgTaskList.Controls.Add(this.checkRunTaskList);
			this.tabpgTaskList.Controls.Add(this.comboTaskLists);
			this.tabpgTaskList.Location = new System.Drawing.Point(4, 22);
			this.tabpgTaskList.Name = "tabpgTaskList";
			this.tabpgTaskList.Size = new System.Drawing.Size(422, 406);
			this.tabpgTaskList.TabIndex = 2;
			this.tabpgTaskList.Text = "Task List";
			// 
			// cmdCreateTaskList
			// 
			this.cmdCreateTaskList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCreateTaskList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCreateTaskList.Location = new System.Drawing.Point(324, 30);
			this.cmdCreateTaskList.Name = "cmdCreateTaskList";
			this.cmdCreateTaskList.Size = new System.Drawing.Size(69, 21);
			this.cmdCreateTaskList.TabIndex = 43;
			this.cmdCreateTaskList.Text = "&Create...";
			this.cmdCreateTaskList.Click += new System.EventHandler(this.cmdCreateTaskList_Click);
			// 
			// checkRunTaskList
			// 
			this.checkRunTaskList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkRunTaskList.Location = new System.Drawing.Point(12, 6);
			this.checkRunTaskList.Name = "checkRunTaskList";
			this.checkRunTaskList.Size = new System.Drawing.Size(393, 24);
			this.checkRunTaskList.TabIndex = 1;
			this.checkRunTaskList.Text = "Execute the following Task List after successfully downloading the Batch File:";
			// 
			// comboTaskLists
			// 
			this.comboTaskLists.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTaskLists.Location = new System.Drawing.Point(30, 30);
			this.comboTaskLists.Name = "comboTaskLists";
			this.comboTaskLists.Size = new System.Drawing.Size(288, 21);
			this.comboTaskLists.TabIndex = 0;
			// 
			// tabpgOptions
			// 
			this.tabpgOptions.Controls.Add(this.groupBox4);
			this.tabpgOptions.Location = new System.Drawing.Point(4, 22);
			this.tabpgOptions.Name = "tabpgOptions";
			this.tabpgOptions.Size = new System.Drawing.Size(422, 406);
			this.tabpgOptions.TabIndex = 3;
			this.tabpgOptions.Text = "Options";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.txtEmailOnFailure);
			this.groupBox4.Controls.Add(this.txtEmailOnSuccess);
			this.groupBox4.Controls.Add(this.checkBoxSendEmailOnFailure);
			this.groupBox4.Controls.Add(this.checkBoxSendEmailWhenFinished);
			this.groupBox4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox4.Location = new System.Drawing.Point(6, 6);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(411, 123);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Notification";
			// 
			// txtEmailOnFailure
			// 
			this.txtEmailOnFailure.Location = new System.Drawing.Point(27, 93);
			this.txtEmailOnFailure.Name = "txtEmailOnFailure";
			this.txtEmailOnFailure.Size = new System.Drawing.Size(228, 20);
			this.txtEmailOnFailure.TabIndex = 3;
			this.txtEmailOnFailure.Text = "";
			// 
			// txtEmailOnSuccess
			// 
			this.txtEmailOnSuccess.Location = new System.Drawing.Point(27, 42);
			this.txtEmailOnSuccess.Name = "txtEmailOnSuccess";
			this.txtEmailOnSuccess.Size = new System.Drawing.Size(228, 20);
			this.txtEmailOnSuccess.TabIndex = 2;
			this.txtEmailOnSuccess.Text = "";
			// 
			// checkBoxSendEmailOnFailure
			// 
			this.checkBoxSendEmailOnFailure.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxSendEmailOnFailure.Location = new System.Drawing.Point(9, 69);
			this.checkBoxSendEmailOnFailure.Name = "checkBoxSendEmailOnFailure";
			this.checkBoxSendEmailOnFailure.Size = new System.Drawing.Size(393, 24);
			this.checkBoxSendEmailOnFailure.TabIndex = 1;
			this.checkBoxSendEmailOnFailure.Text = "Send an Email on failure to complete";
			// 
			// checkBoxSendEmailWhenFinished
			// 
			this.checkBoxSendEmailWhenFinished.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxSendEmailWhenFinished.Location = new System.Drawing.Point(9, 18);
			this.checkBoxSendEmailWhenFinished.Name = "checkBoxSendEmailWhenFinished";
			this.checkBoxSendEmailWhenFinished.Size = new System.Drawing.Size(393, 24);
			this.checkBoxSendEmailWhenFinished.TabIndex = 0;
			this.checkBoxSendEmailWhenFinished.Text = "Send an Email when successfully finished";
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(361, 446);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 42;
			this.cmdCancel.Text = "&Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(280, 446);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.TabIndex = 41;
			this.cmdOK.Text = "&Ok";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// timerPopulatePhysicians
			// 
			this.timerPopulatePhysicians.Interval = 1000;
			this.timerPopulatePhysicians.SynchronizingObject = this;
			this.timerPopulatePhysicians.Elapsed += new System.Timers.ElapsedEventHandler(this.timerPopulatePhysicians_Elapsed);
			// 
			// timerPopulateWorktypes
			// 
			this.timerPopulateWorktypes.Enabled = true;
			this.timerPopulateWorktypes.Interval = 1000;
			this.timerPopulateWorktypes.SynchronizingObject = this;
			this.timerPopulateWorktypes.Elapsed += new System.Timers.ElapsedEventHandler(this.timerPopulateWorktypes_Elapsed);
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = "Automate.chm";
			// 
			// FormDownloadJob
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(441, 475);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.tabJob);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.helpProvider1.SetHelpKeyword(this, "Configure Download Jobs");
			this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.KeywordIndex);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormDownloadJob";
			this.helpProvider1.SetShowHelp(this, true);
			this.ShowInTaskbar = false;
			this.Text = "Download Job";
			this.Load += new System.EventHandler(this.FormDownloadJob_Load);
			this.tabJob.ResumeLayout(false);
			this.tabpgGeneral.ResumeLayout(false);
			this.tabpgCriteria.ResumeLayout(false);
			this.panelStatusContainer.ResumeLayout(false);
			this.groupBoxStatus.ResumeLayout(false);
			this.groupbxAccount.ResumeLayout(false);
			this.groupbxDictating.ResumeLayout(false);
			this.groupBoxWorktype.ResumeLayout(false);
			this.groupBoxReferring.ResumeLayout(false);
			this.tabpgSchedule.ResumeLayout(false);
			this.tabpgTaskList.ResumeLayout(false);
			this.tabpgOptions.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.timerPopulatePhysicians)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timerPopulateWorktypes)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		/// <summary>
		/// Assigning null creates a fresh job named "Untitled", so the rest of the form can assume
		/// jobToEdit is never null after this setter runs.
		/// </summary>
		public Automate.Model.DownloadJob JobToEdit
		{
			get
			{
				return jobToEdit;
			}
			set
			{
				jobToEdit = value;
				if (jobToEdit == null)
				{
					jobToEdit = new Automate.Model.DownloadJob();
					jobToEdit.Name = "Untitled";
				}
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// The tab handler is attached here rather than in the designer, so a tab change cannot
		/// start a load before jobHelper exists.
		/// </summary>
		private void FormDownloadJob_Load(object sender, System.EventArgs e)
		{
			CenterToParent();

			CancelButton = cmdCancel;
			AcceptButton = cmdOK;
			
			InitializeJobHelper();
			tabJob.SelectedIndexChanged += new System.EventHandler(this.tabpgCriteria_Enter);

			PopulateGeneralTab();
			PopulateTaskListTab();
			PopulateScheduleTab();
			PopulateOptionsTab();
			// Report status checkboxes are filled here, not after the criteria load, so a job's
			// status filter is visible even if the criteria tab is never opened.
			PopulateReportStatusCriteria();

			State = FormState.Idle;
		}

		/// <summary>
		/// When a load is running, the close is cancelled and the helper is told to stop; the
		/// helper's cancel, fail or completed event later calls CloseIfClosing to finish the close.
		/// While a close is pending, further close attempts are refused.
		/// </summary>
		private void FormDownloadJob_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			switch (State)
			{
				case FormState.Idle:
					e.Cancel = false;
					break;
				case FormState.Closing:
					e.Cancel = true;
					break;
				case FormState.Closed:
					e.Cancel = false;
					break;
				case FormState.LoadingData:
					jobHelper.CancelDownload();
					State = FormState.Closing;
					e.Cancel = true;
					break;
			}
		}

		/// <summary>
		/// Switches to Closed before calling Close so that the Closing handler lets this second
		/// close through instead of cancelling it again.
		/// </summary>
		private void CloseIfClosing()
		{
			if (this.InvokeRequired)
			{
				CloseIfClosingDel d = new CloseIfClosingDel(CloseIfClosing);
				this.Invoke(d);
			}
			else
			{
				if (State == FormState.Closing)
				{
					State = FormState.Closed;
					this.Close();
				}
			}
		}

		/// <summary>
		/// An empty address means notification is off, so each checkbox is ticked only for a
		/// non-empty stored address; this mirrors saveOptionsTab, which stores "" when a box is
		/// unticked.
		/// </summary>
		private void PopulateOptionsTab()
		{
			checkBoxSendEmailWhenFinished.Checked = ! jobToEdit.EmailAddressOnSuccess.Equals("");
			txtEmailOnSuccess.Text = jobToEdit.EmailAddressOnSuccess;
			checkBoxSendEmailOnFailure.Checked = ! jobToEdit.EmailAddressOnFailure.Equals("");
			txtEmailOnFailure.Text = jobToEdit.EmailAddressOnFailure;
		}

		/// <summary>
		/// Builds one entry per quarter hour, starting at 8:00 today and stopping before 8:00
		/// tomorrow.
		/// </summary>
		private void loadScheduledTimesList()
		{
			// 8am to 8am; by 15min
			smartCheckedListBox3.Items.Clear();
			DateTime start = new DateTime( DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day, 8,0,0 );
			// For example, 24 hours at 15 minutes per step gives 96 entries, the first being 8:00
			// AM and the last 7:45 AM in short-time format.
			for ( DateTime current = start; current.CompareTo(start.AddDays(1)) < 0; current = current.AddMinutes(15) ) 
			{ 
				smartCheckedListBox3.Items.Add(current.ToShortTimeString()); 
			}
		}

		/// <summary>
		/// Matches on the formatted short time only, so a stored start time from any date ticks the
		/// entry with the same time of day.
		/// </summary>
		private bool timeFound(string searchTime, ArrayList startTimes)
		{
			foreach (DateTime startTime in startTimes)
				if (startTime.ToShortTimeString().Equals(searchTime))
					return true;
			return false;
		}

		/// <summary>
		/// Must run after loadScheduledTimesList, because it only ticks entries that are already in
		/// the list.
		/// </summary>
		private void checkScheduledTimesList()
		{
			foreach (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item in smartCheckedListBox3.Items)
				if (timeFound(item.Text,jobToEdit.Schedule.StartTimes))
					item.Checked = true;
		}

		/// <summary>
		/// Days are stored as the checkbox Text values, so the stored strings and the checkbox
		/// captions have to stay identical for saved days to tick again.
		/// </summary>
		private void checkScheduledDays()
		{
			ArrayList daysEnabled = jobToEdit.Schedule.DaysEnabled;
			if (daysEnabled.Contains(chkboxSunday.Text))
				chkboxSunday.Checked = true;
			if (daysEnabled.Contains(chkboxMonday.Text))
				chkboxMonday.Checked = true;
			if (daysEnabled.Contains(chkboxTuesday.Text))
				chkboxTuesday.Checked = true;
			if (daysEnabled.Contains(chkboxWednesday.Text))
				chkboxWednesday.Checked = true;
			if (daysEnabled.Contains(chkboxThursday.Text))
				chkboxThursday.Checked = true;
			if (daysEnabled.Contains(chkboxFriday.Text))
				chkboxFriday.Checked = true;
			if (daysEnabled.Contains(chkboxSaturday.Text))
				chkboxSaturday.Checked = true;
		}

		private void PopulateScheduleTab()
		{
			chkboxScheduleEnabled.Checked = jobToEdit.Schedule.Enabled;
			// List of 24 hours shows in 15 minute increments from 8am to 8am
			loadScheduledTimesList();
			checkScheduledTimesList();
			checkScheduledDays();
		}

		private void PopulateGeneralTab()
		{
			txtJobName.Text = jobToEdit.Name;
		}

		/// <summary>
		/// Re-run whenever the TaskListManager changes, so it clears and refills the combo each
		/// time.
		/// </summary>
		private void PopulateTaskListTab()
		{
			bool foundtaskList = false;

			comboTaskLists.Items.Clear();

			foreach (TaskList taskList in AutomateClient.TaskListManager.TaskLists)
			{
				comboTaskLists.Items.Add(taskList);

				// The job's task list is matched by Name rather than by reference, because the job
				// may hold a different instance from the one in the manager.
				if ((jobToEdit.TaskList != null) && (jobToEdit.TaskList.Name == taskList.Name))
				{
					foundtaskList = true;

					comboTaskLists.SelectedItem = taskList;
					checkRunTaskList.Checked = true;
				}
			}

			// When no list matches, the first list is preselected but the run checkbox is left as
			// it was.
			if (! foundtaskList && (comboTaskLists.Items.Count > 0))
			{
				comboTaskLists.SelectedIndex = 0;
			}

		}

		private void txtJobName_TextChanged(object sender, System.EventArgs e)
		{
			this.Text = "Download Job (" + txtJobName.Text + ")";
		}

		/// <summary>
		/// Validation happens in a fixed order: the name must be non-empty, must not contain a
		/// comma, and must not be used by another job. Any failure shows a message and leaves the
		/// dialog open.
		/// </summary>
		private void cmdOK_Click(object sender, System.EventArgs e)
		{			
			// verify
			if (txtJobName.Text == "")
			{
				MessageBox.Show("Please enter a name for this Download Job.", "Download Job Name Invalid.", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			else if (txtJobName.Text.IndexOf(",") >= 0)
			{
				MessageBox.Show("The name of a Download Job cannot contain commas (,).\n Please enter a valid Download Job Name.", "Download Job Name Invalid.", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// make sure this job name isn't already being used
			bool jobNameInvalid = false;
			// A job found under this name counts as a clash only if its UniqueId differs, so
			// renaming a job to its own current name is accepted.
			DownloadJob job = AutomateClient.DownloadJobManager.getDownloadJob(txtJobName.Text);
			if (job != null)
			{
				if (job.UniqueId == jobToEdit.UniqueId)
				{
					// This is OK - same job - just changing the name
				}
				else
				{
					jobNameInvalid = true;
				}
			}
			if (jobNameInvalid)
			{
				MessageBox.Show("There exists already a Download Job with the name you specified. Each Download Job must have a unique name.\n Please enter a new Download Job Name.", "Download Job Name Invalid.", MessageBoxButtons.OK, MessageBoxIcon.Error); 
				return;
			}
		
			// update/save
			jobToEdit.Name				= txtJobName.Text;

			// save task list tab
			if (checkRunTaskList.Checked && (comboTaskLists.SelectedItem != null))
			{
				// The selected TaskList is linked back to the shared manager when it is attached
				// to the job.
				TaskList list		= (TaskList) comboTaskLists.SelectedItem;
				jobToEdit.TaskList	= list;
				jobToEdit.TaskList.TaskListManager = AutomateClient.TaskListManager;
			}
			else
			{
				jobToEdit.TaskList	= null;
			}
			
			// save schedule tab
			saveScheduleTab();

			// save options tab
			saveOptionsTab();

			// save criterias
			if (mustSaveSearchCriteria)
			{
				// SaveCriteria returns false when no report status is ticked; returning here keeps
				// the dialog open.
				bool ret = SaveCriteria();
				if (! ret)
				{
					return;
				}
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void saveOptionsTab()
		{
			jobToEdit.EmailAddressOnSuccess = checkBoxSendEmailWhenFinished.Checked ? txtEmailOnSuccess.Text : "";
			jobToEdit.EmailAddressOnFailure = checkBoxSendEmailOnFailure.Checked ? txtEmailOnFailure.Text : "";
		}

		/// <summary>
		/// The ticked time entries are parsed back to DateTime values with Convert.ToDateTime, so
		/// the list text has to stay in a format that parses; on reload only the time of day is
		/// compared.
		/// </summary>
		private void saveScheduleTab()
		{
			JobToEdit.Schedule.Enabled = chkboxScheduleEnabled.Checked;
			
			// Start Times to perform job
			ArrayList startTimes = new ArrayList();
			foreach (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item in smartCheckedListBox3.Items)
				if (item.Checked)
					startTimes.Add(Convert.ToDateTime(item.Text));
			jobToEdit.Schedule.StartTimes = startTimes;

			// Indicate enabled days for this schedule
			ArrayList daysEnabled = new ArrayList();
			// Each day is added under its checkbox caption, the same strings that
			// checkScheduledDays looks for.
			if (chkboxSunday.Checked)
				daysEnabled.Add(chkboxSunday.Text);
			if (chkboxMonday.Checked)
				daysEnabled.Add(chkboxMonday.Text);
			if (chkboxTuesday.Checked)
				daysEnabled.Add(chkboxTuesday.Text);
			if (chkboxWednesday.Checked)
				daysEnabled.Add(chkboxWednesday.Text);
			if (chkboxThursday.Checked)
				daysEnabled.Add(chkboxThursday.Text);
			if (chkboxFriday.Checked)
				daysEnabled.Add(chkboxFriday.Text);
			if (chkboxSaturday.Checked)
				daysEnabled.Add(chkboxSaturday.Text);
			jobToEdit.Schedule.DaysEnabled = daysEnabled;
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void mnuSelectAllTimes_Click(object sender, System.EventArgs e)
		{
			foreach (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item in smartCheckedListBox3.Items)
				item.Checked = true;
		}

		private void mnuClearAll_Click(object sender, System.EventArgs e)
		{
			foreach (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item in smartCheckedListBox3.Items)
				item.Checked = false;
		}

		private void cmenuTimes_Popup(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// A new list is added to the manager and persisted only when the child dialog returns OK;
		/// the dialog is disposed in both cases.
		/// </summary>
		private void cmdCreateTaskList_Click(object sender, System.EventArgs e)
		{
			FormTaskList dlg	= new FormTaskList();
			dlg.TasklistToEdit	= null;
			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.OK)
			{
				AutomateClient.TaskListManager.addTaskList(dlg.TasklistToEdit);
				AutomateClient.TaskListManager.saveToPersistence();
			}
			dlg.Dispose();
		}

		/// <summary>
		/// May run while the dialog is open, for example after cmdCreateTaskList_Click adds a list,
		/// and rebuilds the combo from the manager.
		/// </summary>
		private void TaskListManager_Changed(object sender, System.EventArgs e)
		{
			PopulateTaskListTab();
		}
		#endregion

		#region Criteria Events
		private void tabpgGeneral_Click(object sender, System.EventArgs e)
		{
		
		}

		private void radioAccountsAll_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The checked list is usable only while "Only the following" is selected; the two
		/// dictating and worktype handlers below follow the same rule.
		/// </summary>
		private void radioAccountsFilter_CheckedChanged(object sender, System.EventArgs e)
		{
			smartCheckedListBoxAccounts.Enabled = radioAccountsFilter.Checked;
		}

		private void radiobttnFilteredPhysicians_CheckedChanged(object sender, System.EventArgs e)
		{
			smartCheckedListBoxDictatings.Enabled = radiobttnFilteredPhysicians.Checked;
		}

		private void radiobttnFilteredWorktypes_CheckedChanged(object sender, System.EventArgs e)
		{
			smartCheckedListBoxWorktypes.Enabled = radiobttnFilteredWorktypes.Checked;
		}

		private void radiobttnAllWorktypes_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		private void radiobttnAllDictating_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// State is set to LoadingData first, so a close attempted during the load is deferred by
		/// the Closing handler.
		/// </summary>
		private void LoadData()
		{
			State = FormState.LoadingData;

			ShowStatusPanel();

			// Subscribes before BeginLoadData so that no early progress event is missed; each
			// finishing path unsubscribes again, so repeated reloads do not stack handlers.
			SubscribeToHelperEvents();

			// The job's saved physician and worktype IDs are handed to the helper before loading,
			// and its SuperPhysician and SuperWorktype objects then carry the Selected flags used
			// to tick the lists.
			jobHelper.DictatingsToSelect	= jobToEdit.DictatingFilter;
			jobHelper.WorktypesToSelect		= jobToEdit.WorktypeFilter;
			
			jobHelper.BeginLoadData();
		}
		#endregion

		private void cmdReload_Click(object sender, System.EventArgs e)
		{
			LoadData();
		}

		/// <summary>
		/// Wires all ten helper events; the set must stay in step with UnsubscribeFromHelperEvents.
		/// </summary>
		private void SubscribeToHelperEvents()
		{
			jobHelper.AccountsDownloadStarted			+= new FormDownloadJobHelper.AccountsDownloadStartedEventHandler(jobHelper_AccountsDownloadStarted);
			jobHelper.AccountsDownloadCompleted			+= new FormDownloadJobHelper.AccountsDownloadCompletedEventHandler(jobHelper_AccountsDownloadCompleted);
			jobHelper.AccountsDownloadCanceled			+= new FormDownloadJobHelper.AccountsDownloadCanceledEventHandler(jobHelper_AccountsDownloadCancelled);
			jobHelper.AccountsDownloadFailed			+= new FormDownloadJobHelper.AccountsDownloadFailedEventHandler(jobHelper_AccountsDownloadFailed);
			jobHelper.DataDownloadStarted				+= new FormDownloadJobHelper.DataDownloadStartedEventHandler(jobHelper_DataDownloadStarted);
			jobHelper.DataDownloadCompleted				+= new FormDownloadJobHelper.DataDownloadCompletedEventHandler(jobHelper_DataDownloadCompleted);
			jobHelper.DataDownloadCanceled				+= new FormDownloadJobHelper.DataDownloadCanceledEventHandler(jobHelper_DataDownloadCancelled);
			jobHelper.DataDownloadFailed				+= new FormDownloadJobHelper.DataDownloadFailedEventHandler(jobHelper_DataDownloadFailed);
			jobHelper.IndexingStarted					+= new FormDownloadJobHelper.IndexingStartedEventHandler(jobHelper_IndexingStarted);
			jobHelper.IndexingCompleted					+= new FormDownloadJobHelper.IndexingCompletedEventHandler(jobHelper_IndexingCompleted);
		}
		/// <summary>
		/// Called from each path that ends a load: cancelled, failed and indexing completed.
		/// </summary>
		private void UnsubscribeFromHelperEvents()
		{
			jobHelper.AccountsDownloadStarted			-= new FormDownloadJobHelper.AccountsDownloadStartedEventHandler(jobHelper_AccountsDownloadStarted);
			jobHelper.AccountsDownloadCompleted			-= new FormDownloadJobHelper.AccountsDownloadCompletedEventHandler(jobHelper_AccountsDownloadCompleted);
			jobHelper.AccountsDownloadCanceled			-= new FormDownloadJobHelper.AccountsDownloadCanceledEventHandler(jobHelper_AccountsDownloadCancelled);
			jobHelper.AccountsDownloadFailed			-= new FormDownloadJobHelper.AccountsDownloadFailedEventHandler(jobHelper_AccountsDownloadFailed);
			jobHelper.DataDownloadStarted				-= new FormDownloadJobHelper.DataDownloadStartedEventHandler(jobHelper_DataDownloadStarted);
			jobHelper.DataDownloadCompleted				-= new FormDownloadJobHelper.DataDownloadCompletedEventHandler(jobHelper_DataDownloadCompleted);
			jobHelper.DataDownloadCanceled				-= new FormDownloadJobHelper.DataDownloadCanceledEventHandler(jobHelper_DataDownloadCancelled);
			jobHelper.DataDownloadFailed				-= new FormDownloadJobHelper.DataDownloadFailedEventHandler(jobHelper_DataDownloadFailed);
			jobHelper.IndexingStarted					-= new FormDownloadJobHelper.IndexingStartedEventHandler(jobHelper_IndexingStarted);
			jobHelper.IndexingCompleted					-= new FormDownloadJobHelper.IndexingCompletedEventHandler(jobHelper_IndexingCompleted);
		}

		/// <summary>
		/// Every UI method from here on follows one pattern: if called off the UI thread, it
		/// re-invokes itself through a matching delegate and returns; otherwise it changes the
		/// controls directly.
		/// </summary>
		private void ShowStatusPanel()
		{
			if (this.InvokeRequired)
			{
				ShowStatusPanelDel d = new ShowStatusPanelDel(ShowStatusPanel);
				this.Invoke(d);
			}
			else
			{
				DisableGroups();

				lblStatusText.Text = "Getting Data from Server...";
				panelStatusContainer.Visible = true;
			}
		}

		private void HideStatusPanel()
		{
			if (this.InvokeRequired)
			{
				HideStatusPanelDel d = new HideStatusPanelDel(HideStatusPanel);
				this.Invoke(d);
			}
			else
			{
				panelStatusContainer.Visible = false;
			}
		}

		/// <summary>
		/// Also re-enables OK, which DisableGroups turns off so the job cannot be saved with
		/// half-loaded criteria.
		/// </summary>
		private void EnableGroups()
		{
			if (this.InvokeRequired)
			{
				EnableGroupsDel d = new EnableGroupsDel(EnableGroups);
				this.Invoke(d);
			}
			else
			{
				groupbxAccount.Enabled				= true;
				groupbxDictating.Enabled			= true;
				groupBoxWorktype.Enabled			= true;
				groupBoxReferring.Enabled			= true;
				groupBoxStatus.Enabled				= true;
				cmdReload.Enabled					= true;
				cmdOK.Enabled						= true;
			}
		}

		/// <summary>
		/// Disables the criteria groups, Reload and OK while a load is running.
		/// </summary>
		private void DisableGroups()
		{
			if (this.InvokeRequired)
			{
				DisableGroupsDel d = new DisableGroupsDel(DisableGroups);
				this.Invoke(d);
			}
			else
			{
				groupbxAccount.Enabled				= false;
				groupbxDictating.Enabled			= false;
				groupBoxWorktype.Enabled			= false;
				groupBoxReferring.Enabled			= false;
				groupBoxStatus.Enabled				= false;
				cmdReload.Enabled					= false;
				cmdOK.Enabled						= false;
			}
		}

		/// <summary>
		/// Enabled during the accounts and data download phases, and disabled once a phase
		/// completes or indexing starts.
		/// </summary>
		private void EnableCancelBttn()
		{
			if (this.InvokeRequired)
			{
				EnableCancelBttnDel d = new EnableCancelBttnDel(EnableCancelBttn);
				this.Invoke(d);
			}
			else
			{
				cmdCancelLoad.Enabled = true;
			}
		}

		private void DisableCancelBttn()
		{
			if (this.InvokeRequired)
			{
				DisableCancelBttnDel d = new DisableCancelBttnDel(DisableCancelBttn);
				this.Invoke(d);
			}
			else
			{
				cmdCancelLoad.Enabled = false;
			}
		}

		/// <summary>
		/// Takes the text as a parameter, so the off-thread path passes it in the Invoke argument
		/// array.
		/// </summary>
		private void UpdateStatusPanel(string text)
		{
			if (this.InvokeRequired)
			{
				UpdateStatusPanelDel d = new UpdateStatusPanelDel(UpdateStatusPanel);
				this.Invoke(d, new object[] {text});
			}
			else
			{
				lblStatusText.Text = text;
			}
		}

		/// <summary>
		/// Restores the form to a usable state after a cancel, then finishes any deferred close.
		/// Because mustSaveSearchCriteria stays unchanged, a cancelled first load leaves the job's
		/// criteria unsaved.
		/// </summary>
		private void DownloadCancelled()
		{
			if (this.InvokeRequired)
			{
				DownloadCancelledDel d = new DownloadCancelledDel(DownloadCancelled);
				this.Invoke(d);
			}
			else
			{
				HideStatusPanel();
				EnableGroups();
				UnsubscribeFromHelperEvents();
				CloseIfClosing();
				State = FormState.Idle;
			}
		}

		/// <summary>
		/// Shows the exception message and then takes the same cleanup path as a cancel, including
		/// finishing a deferred close.
		/// </summary>
		private void DownloadFailed(Exception ex)
		{
			if (this.InvokeRequired)
			{
				DownloadFailedDel d = new DownloadFailedDel(DownloadFailed);	
				this.Invoke(d, new object[] { ex });
			}
			else
			{
				MessageBox.Show("Automate was unable to obtain the data from the server to update to search criteria.\n\n" + ex.Message, "Error.", MessageBoxButtons.OK, MessageBoxIcon.Error);
				HideStatusPanel();
				EnableGroups();
				UnsubscribeFromHelperEvents();
				CloseIfClosing();
				State = FormState.Idle;
			}
		}

		/// <summary>
		/// The handlers below only log and update status text and the Cancel button; the cancel and
		/// fail handlers share DownloadCancelled and DownloadFailed.
		/// </summary>
		private void jobHelper_AccountsDownloadStarted(object sender, System.EventArgs e)
		{
			Log.logEvent("Accounts Download Started.");
			UpdateStatusPanel("Downloading Transcription Accounts...");
			EnableCancelBttn();
		}

		private void jobHelper_AccountsDownloadCompleted(object sender, System.EventArgs e)
		{
			Log.logEvent("Accounts Download Complete.");
			UpdateStatusPanel("Accounts Download Complete.");
			DisableCancelBttn();
		}

		private void jobHelper_AccountsDownloadCancelled(object sender, System.EventArgs e)
		{
			Log.logEvent("Accounts Download Cancelled.");
			DownloadCancelled();
		}

		private void jobHelper_AccountsDownloadFailed(object sender, FormDownloadJobHelper.FailedEventArgs e)
		{
			Log.logEvent("Accounts Download Failed:: " + e.Exception.ToString());
			DownloadFailed(e.Exception);
		}

		private void jobHelper_DataDownloadStarted(object sender, System.EventArgs e)
		{
			Log.logEvent("Data Download Started.");
			UpdateStatusPanel("Downloading Physicians and Worktypes...");
			EnableCancelBttn();
		}

		private void jobHelper_DataDownloadCompleted(object sender, FormDownloadJobHelper.DownloadCompletedEventArgs e)
		{
			Log.logEvent("Data Download Complete.");
			UpdateStatusPanel("Data Download Complete.");
			DisableCancelBttn();
		}

		private void jobHelper_DataDownloadCancelled(object sender, System.EventArgs e)
		{
			Log.logEvent("Data Download Cancelled.");
			DownloadCancelled();
		}

		private void jobHelper_DataDownloadFailed(object sender, FormDownloadJobHelper.FailedEventArgs e)
		{
			Log.logEvent("Data Download Failed:: " + e.Exception.ToString());
			DownloadFailed(e.Exception);
		}

		/// <summary>
		/// Cancel is disabled for the indexing phase.
		/// </summary>
		private void jobHelper_IndexingStarted(object sender, System.EventArgs e)
		{
			Log.logEvent("Data Download Started.");
			UpdateStatusPanel("Indexing and Caching Data...");
			DisableCancelBttn();
		}

		/// <summary>
		/// This is the only successful end of a load: it fills the accounts (which cascades to
		/// physicians and worktypes) and the referring list, restores the UI, finishes any deferred
		/// close, and marks the criteria to be saved on OK.
		/// </summary>
		private void jobHelper_IndexingCompleted(object sender, System.EventArgs e)
		{
			Log.logEvent("Indexing Complete.");
			PopulateAccounts();
			PopulateReferrings();
			HideStatusPanel();
			EnableGroups();
			UnsubscribeFromHelperEvents();
			CloseIfClosing();
			// From this point cmdOK_Click overwrites all criteria filters from the lists.
			mustSaveSearchCriteria = true;
			State = FormState.Idle;
		}

		/// <summary>
		/// Attached to SelectedIndexChanged in the Load handler; index 1 is the Report Criteria
		/// page, the second page added to tabJob.
		/// </summary>
		private void tabpgCriteria_Enter(object sender, System.EventArgs e)
		{
			if ((tabJob.SelectedIndex == 1) && (! criteriaTabShown))
			{
				criteriaTabShown = true;
				LoadData();
			}
		}

		private void InitializeJobHelper()
		{
			jobHelper = new FormDownloadJobHelper();
		}

		/// <summary>
		/// Rebuilds the account list from the helper and ticks each account found in the job's
		/// AccountFilter.
		/// </summary>
		private void PopulateAccounts()
		{
			if (this.InvokeRequired)
			{
				PopulateAccountsDel d = new PopulateAccountsDel(PopulateAccounts);
				this.Invoke(d);
			}
			else
			{
				int checkedAccounts = 0;
				smartCheckedListBoxAccounts.Items.Clear();
				foreach (string account in jobHelper.Accounts)
				{
					Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item = new Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem();
					item.Text	= account;
					item.Key	= account;
					item.Tag	= account;

					// The check state is set before the CheckedChanged handler is attached, so
					// building the list does not start the debounce timers.
					item.Checked = jobToEdit.AccountFilter.Contains(account);
					if (item.Checked)
						checkedAccounts++;

					smartCheckedListBoxAccounts.Items.Add(item);
					item.CheckedChanged += new System.EventHandler(checkboxItem_Account_CheckedChanged);
				}

				// An empty AccountFilter is how "All" is saved, so no ticked accounts selects the
				// All radio button.
				if (checkedAccounts > 0)
				{
					radioAccountsFilter.Checked = true;
				}
				else
				{
					radioAccountsAll.Checked = true;
				}

				// Passing true lets each dependent list choose its radio button from its own
				// ticked items.
				PopulatePhysicians(true);
				PopulateWorktypes(true); 
			}
		}

		/// <summary>
		/// Each timer stops itself and fires only once per restart, so a burst of account changes
		/// leads to a single rebuild without touching the radio buttons.
		/// </summary>
		private void timerPopulatePhysicians_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			timerPopulatePhysicians.Stop();
			timerPopulatePhysicians.Enabled = false;

			PopulatePhysicians(false);
		}

		private void timerPopulateWorktypes_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			timerPopulateWorktypes.Stop();
			timerPopulateWorktypes.Enabled = false;

			PopulateWorktypes(false);
		}

		/// <summary>
		/// Builds the dictating list from the helper, limited to the ticked accounts when the
		/// account filter is on. For example, with two of five accounts ticked, GetDictatings
		/// receives those two account keys.
		/// </summary>
		private void PopulatePhysicians(bool resetRadioBttns)
		{
			if (this.InvokeRequired)
			{
				PopulatePhysiciansDel d = new PopulatePhysiciansDel(PopulatePhysicians);
				this.Invoke(d, new object[] { resetRadioBttns });
			}
			else
			{
				int checkedPhysicians = 0;

				smartCheckedListBoxDictatings.Items.Clear();
				smartCheckedListBoxDictatings.SuspendLayout();
				ArrayList accountFilter = new ArrayList();
				ArrayList dictatings = new ArrayList();

				// The account filter is read from the current ticks in the list, not from
				// jobToEdit, so unsaved account changes narrow the physicians at once.
				if (radioAccountsFilter.Checked)
				{
					foreach(Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item in smartCheckedListBoxAccounts.Items)
					{
						if (item.Checked)
						{
							accountFilter.Add(item.Key);
						}
					}
					dictatings = jobHelper.GetDictatings(accountFilter);
				}
				else
				{
					dictatings = jobHelper.GetAllDictatings();
				}

				foreach (FormDownloadJobHelper.SuperPhysician superphysician in dictatings)
				{
					Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item = new Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem();
					item.Text = superphysician.ToString();
					item.Key = superphysician.Physician.id;
					item.Tag = superphysician;

					// Ticks come from SuperPhysician.Selected, which
					// checkboxItem_Dictating_CheckedChanged keeps up to date, so a rebuild
					// reflects the user's earlier ticks on those objects.
					if (superphysician.Selected)
					{
						item.Checked = true;
						checkedPhysicians ++;
					}

					// Attached after Checked is set, so building the list does not write back to
					// Selected.
					item.CheckedChanged += new System.EventHandler(checkboxItem_Dictating_CheckedChanged);
					smartCheckedListBoxDictatings.Items.Add(item);
				}

				smartCheckedListBoxDictatings.ResumeLayout();
				smartCheckedListBoxDictatings.Refresh();

				// For example, on the initial load, 0 ticked physicians selects All and 3 ticked
				// selects "Only the following"; timer-driven rebuilds pass false and keep the
				// user's choice.
				if (resetRadioBttns)
				{
					if (checkedPhysicians == 0)
					{
						radiobttnAllDictating.Checked = true;
					}
					else
					{
						radiobttnFilteredPhysicians.Checked = true;
					}
				}
			}
		}

		/// <summary>
		/// Works like PopulatePhysicians but for worktypes, keyed by mditGlobalId.
		/// </summary>
		private void PopulateWorktypes(bool resetRadioBttns)
		{
			if (this.InvokeRequired)
			{
				PopulateWorktypesDel d = new PopulateWorktypesDel(PopulateWorktypes);
				this.Invoke(d, new object[] {resetRadioBttns});
			}
			else
			{
				int checkedWorktypes = 0;

				smartCheckedListBoxWorktypes.Items.Clear();
				smartCheckedListBoxWorktypes.SuspendLayout();
				ArrayList accountFilter = new ArrayList();
				ArrayList worktypes = new ArrayList();

				if (radioAccountsFilter.Checked)
				{
					foreach(Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item in smartCheckedListBoxAccounts.Items)
					{
						if (item.Checked)
						{
							accountFilter.Add(item.Key);
						}
					}
					worktypes = jobHelper.GetWorktypes(accountFilter);
				}
				else
				{
					worktypes = jobHelper.GetAllWorktypes();
				}
				// Worktypes are sorted by their default comparison before display; physicians are
				// shown in the order the helper returns them.
				worktypes.Sort();

				foreach (FormDownloadJobHelper.SuperWorktype superworktype in worktypes)
				{
					Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem item = new Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem();
					item.Text = superworktype.ToString();
					item.Key = superworktype.Worktype.mditGlobalId;
					item.Tag = superworktype;

					if (superworktype.Selected)
					{
						item.Checked = true;
						checkedWorktypes ++;
					}

					item.CheckedChanged += new System.EventHandler(checkboxItem_Worktype_CheckedChanged);
					smartCheckedListBoxWorktypes.Items.Add(item);
				}

				smartCheckedListBoxWorktypes.ResumeLayout();
				smartCheckedListBoxWorktypes.Refresh();

				if (resetRadioBttns)
				{
					if (checkedWorktypes == 0)
					{
						radiobttnAllWorktypes.Checked = true;
					}
					else
					{
						radiobttnFilteredWorktypes.Checked = true;
					}
				}
			}
		}

		/// <summary>
		/// Restarting both timers on each change delays the rebuild until 1000 ms after the last
		/// change. For example, ticking three accounts within half a second causes one rebuild
		/// about a second after the third tick.
		/// </summary>
		private void checkboxItem_Account_CheckedChanged(object sender, System.EventArgs e)
		{
			timerPopulatePhysicians.Enabled = true;
			timerPopulatePhysicians.Stop();
			timerPopulatePhysicians.Start();

			timerPopulateWorktypes.Enabled = true;
			timerPopulateWorktypes.Stop();
			timerPopulateWorktypes.Start();
		}

		/// <summary>
		/// Copies the tick state back onto the SuperPhysician held in Tag, which PopulatePhysicians
		/// reads when it rebuilds.
		/// </summary>
		private void checkboxItem_Dictating_CheckedChanged(object sender, System.EventArgs e)
		{
			Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem checkbox = (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem) sender;
			FormDownloadJobHelper.SuperPhysician superphysician = (FormDownloadJobHelper.SuperPhysician) checkbox.Tag;
			superphysician.Selected = checkbox.Checked;
		}

		/// <summary>
		/// Copies the tick state back onto the SuperWorktype held in Tag, which PopulateWorktypes
		/// reads when it rebuilds.
		/// </summary>
		private void checkboxItem_Worktype_CheckedChanged(object sender, System.EventArgs e)
		{
			Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem checkbox = (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem) sender;
			FormDownloadJobHelper.SuperWorktype superworktype = (FormDownloadJobHelper.SuperWorktype) checkbox.Tag;
			superworktype.Selected = checkbox.Checked;
		}

		/// <summary>
		/// The helper reports the outcome through its Canceled or Failed events, which restore the
		/// UI.
		/// </summary>
		private void cmdCancelLoad_Click(object sender, System.EventArgs e)
		{
			jobHelper.CancelDownload();
		}

		/// <summary>
		/// Each filter is replaced with a new collection and filled only when its "Only the
		/// following" radio is selected, so choosing All is saved as an empty list. This is the
		/// form PopulateAccounts and the helper read back.
		/// </summary>
		private bool SaveCriteria()
		{
			jobToEdit.AccountFilter = new ArrayList();
			if (radioAccountsFilter.Checked)
			{
				foreach (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem account in smartCheckedListBoxAccounts.Items)
				{
					if (account.Checked)
					{
						jobToEdit.AccountFilter.Add(account.Key);
					}
				}
			}

			jobToEdit.DictatingFilter = new ArrayList();
			if (radiobttnFilteredPhysicians.Checked)
			{
				foreach (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem dictatingItem in smartCheckedListBoxDictatings.Items)
				{
					if (dictatingItem.Checked)
					{
						FormDownloadJobHelper.SuperPhysician superphysician = (FormDownloadJobHelper.SuperPhysician) dictatingItem.Tag;
						jobToEdit.DictatingFilter.Add(superphysician.Physician.id);
					}
				}
			}

			jobToEdit.WorktypeFilter = new ArrayList();
			if (radiobttnFilteredWorktypes.Checked)
			{
				foreach (Xceed.SmartUI.Controls.CheckedListBox.CheckedListBoxItem worktypeItem in smartCheckedListBoxWorktypes.Items)
				{
					if (worktypeItem.Checked)
					{
						FormDownloadJobHelper.SuperWorktype superworktype = (FormDownloadJobHelper.SuperWorktype) worktypeItem.Tag;
						jobToEdit.WorktypeFilter.Add(superworktype.Worktype.mditGlobalId);
					}
				}
			}

			// Hashtable.Add rejects duplicate keys; the list never holds two items with the same
			// id because cmdAddReferring_Click and PopulateReferrings both check ListBoxContains
			// first.
			jobToEdit.ReferringFilter = new Hashtable();
			foreach (ReferringListBoxItem item in listBoxReferring.Items)
			{
				jobToEdit.ReferringFilter.Add(item.id, item.text);
			}

			// Validate and save the report status filter
			if (! (checkBoxReportStatusSigned.Checked || checkBoxReportStatusComplete.Checked || checkBoxReportStatusIncomplete.Checked) )
			{
				// The status check comes after the other filters have been written, and returning
				// false keeps the dialog open.
				MessageBox.Show("You must select at least one Report Status.", "Report Status", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			} 
			else
			{
				jobToEdit.ReportStatusFilter = new ArrayList();
				if (checkBoxReportStatusSigned.Checked)
					jobToEdit.ReportStatusFilter.Add("signed");
				// The checkbox captioned "Unsigned" is the one named Complete, and it maps to the
				// "unsigned" value.
				if (checkBoxReportStatusComplete.Checked)
					jobToEdit.ReportStatusFilter.Add("unsigned");
				if (checkBoxReportStatusIncomplete.Checked)
					jobToEdit.ReportStatusFilter.Add("incomplete");
				return true;
			}
		}

		/// <summary>
		/// Reads the same three strings that SaveCriteria writes, so the two must change together.
		/// </summary>
		private void PopulateReportStatusCriteria()
		{
			checkBoxReportStatusSigned.Checked		= jobToEdit.ReportStatusFilter.Contains("signed");
			checkBoxReportStatusComplete.Checked	= jobToEdit.ReportStatusFilter.Contains("unsigned");
			checkBoxReportStatusIncomplete.Checked	= jobToEdit.ReportStatusFilter.Contains("incomplete");
		}

		/// <summary>
		/// The search dialog receives the helper and its accounts, so it should only be opened
		/// after a load has filled them.
		/// </summary>
		private void cmdAddReferring_Click(object sender, System.EventArgs e)
		{
			FormReferringSearch dlg	= new FormReferringSearch();
			dlg.SearchAccounts		= jobHelper.Accounts;
			dlg.JobHelper			= jobHelper;
			dlg.ShowDialog();

			if (dlg.DialogResult == DialogResult.OK)
			{
				foreach (FormDownloadJobHelper.SuperPhysician superphysician in dlg.SelectedReferrings)
				{
					// Referring physicians are deduplicated by Physician.id, which also keeps the
					// keys of ReferringFilter unique.
					if (! ListBoxContains(superphysician.Physician.id))
					{
						listBoxReferring.Items.Add(new ReferringListBoxItem(superphysician.Physician.id, superphysician.ToString()));
					}
				}
			}
			dlg.Dispose();
		}

		/// <summary>
		/// Linear scan by id; the list is expected to stay small.
		/// </summary>
		private bool ListBoxContains(string physicianId)
		{
			foreach (ReferringListBoxItem item in listBoxReferring.Items)
			{
				if (item.id == physicianId)
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Adds the job's saved referring physicians to whatever is already listed, skipping
		/// entries with null or empty text and ids already present, so a reload does not duplicate
		/// them.
		/// </summary>
		private void PopulateReferrings()
		{
			if (this.InvokeRequired)
			{
				PopulateReferringsDel d = new PopulateReferringsDel(PopulateReferrings);
				this.Invoke(d);
			}
			else
			{
				foreach (string physicianid in jobToEdit.ReferringFilter.Keys)
				{
					string text = (string) jobToEdit.ReferringFilter[physicianid];
					if ((text != null) && (text != "") && ! ListBoxContains(physicianid))
					{
						listBoxReferring.Items.Add(new ReferringListBoxItem(physicianid, text));
					}
				}
			}
		}

		/// <summary>
		/// The selection is copied first because removing items changes SelectedItems, which cannot
		/// be changed while it is being enumerated.
		/// </summary>
		private void cmdRemoveReferring_Click(object sender, System.EventArgs e)
		{
			ArrayList itemsToRemove = new ArrayList();
			foreach (ReferringListBoxItem item in listBoxReferring.SelectedItems)
			{
				itemsToRemove.Add(item);
			}

			foreach (ReferringListBoxItem item in itemsToRemove)
			{
				listBoxReferring.Items.Remove(item);
			}

		}

		#region Helper Classes

		/// <summary>
		/// A list entry pairing a physician id with its display text; ToString returns the text,
		/// which is what the ListBox shows.
		/// </summary>
		private class ReferringListBoxItem
		{
			public ReferringListBoxItem()
			{
				id = "";
				text = "";
			}

			public ReferringListBoxItem(string id, string text)
			{
				this.id = id;
				this.text = text;
			}

			public string id = "";
			public string text = "";

			public override string ToString()
			{
				return this.text;
			}
		}
		#endregion

		#region Delegates

		/// <summary>
		/// Each delegate matches the signature of the method of the same stem, so that method can
		/// pass itself to Invoke.
		/// </summary>
		private delegate void CloseIfClosingDel();
		private delegate void DisableCancelBttnDel();
		private delegate void DisableGroupsDel();
		private delegate void DownloadCancelledDel();
		private delegate void DownloadFailedDel(Exception ex);
		private delegate void EnableCancelBttnDel();
		private delegate void EnableGroupsDel();
		private delegate void HideStatusPanelDel();
		private delegate void PopulateAccountsDel();
		private delegate void PopulatePhysiciansDel(bool resetRadioBttns);
		private delegate void PopulateReferringsDel();
		private delegate void PopulateWorktypesDel(bool resetRadioBttns);
		private delegate void ShowStatusPanelDel();
		private delegate void UpdateStatusPanelDel(string text);

		#endregion

		#region Enumerations

		/// <summary>
		/// Idle allows a normal close; LoadingData defers it; Closing refuses further close
		/// attempts until the load ends; Closed lets the final Close proceed.
		/// </summary>
		private enum FormState
		{
			Idle,
			LoadingData,
			Closing,
			Closed
		}

		#endregion
	}
}
