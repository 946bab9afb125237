/*
 * Shows a dialog that edits one TaskList across four tabs: its name, an ordered set of task
 * editors, up to three report sort fields with a direction, and email addresses for success and
 * failure. The caller sets TasklistToEdit before the form loads. That setter builds a stack of
 * TaskContainer controls with the first task at the bottom, and Load fills the name, sort and
 * email controls from the same TaskList. AddTaskContainer and RemoveTaskContainer take the
 * TaskContainer that asked, reshape the stack and redraw the panel from it. On OK the name is
 * validated, only the tabs the user entered are copied back, and DialogResult becomes OK once the
 * list holds at least one task.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Automate.Model;
using IxneLia.SharedCode;

namespace Automate.UI
{
	public class FormTaskList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelTaskList;
		private System.Windows.Forms.TextBox txtTaskListName;
		private System.Windows.Forms.Label lblTopDivider;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TabControl tab;
		private System.Windows.Forms.TabPage tabpgTasks;
		private System.Windows.Forms.TabPage tabpgSorting;
		private System.Windows.Forms.Panel panelTaskListBorder;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.ComboBox comboThirdSort;
		private System.Windows.Forms.ComboBox comboSecondSort;
		private System.Windows.Forms.ComboBox comboFirstSort;
		private System.Windows.Forms.CheckBox checkSortReports;
		private System.Windows.Forms.GroupBox groupSortDirection;
		private System.Windows.Forms.RadioButton radioSortAscending;
		private System.Windows.Forms.RadioButton radioSortDescending;
		private System.Windows.Forms.TextBox txtEmailOnSuccess;
		private System.Windows.Forms.CheckBox checkEmailOnSuccess;
		private System.Windows.Forms.GroupBox groupEmailOnSuccess;
		private System.Windows.Forms.GroupBox groupEmailOnFailure;
		private System.Windows.Forms.CheckBox checkEmailOnFailure;
		private System.Windows.Forms.TextBox txtEmailOnFailure;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TabPage tabpgEmail;
		private System.Windows.Forms.TabPage tabpgGeneral;
		
		/// <summary>
		/// The TaskList being edited. The Populate methods read it, and cmdOK writes the control
		/// values back into this same object.
		/// </summary>
		private TaskList tasklistToEdit;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set by the tab Enter handlers. cmdOK copies a tab's controls into tasklistToEdit only
		/// when that tab's flag is true, so a tab the user never visited leaves the list's existing
		/// values untouched.
		/// </summary>
		private bool generalTabLoaded = false;
		private bool tasksTabLoaded = false;
		private bool sortingTabLoaded = false;
		private bool emailTabLoaded = false;
		/// <summary>
		/// Holds one TaskContainer per task, with task 1 at the bottom and the last task on top.
		/// RefreshTasksPanel rebuilds the panel from this stack, so the stack, not the panel,
		/// records the task order.
		/// </summary>
		private System.Collections.Stack taskControlStack = new Stack();

		/// <summary>
		/// The help provider for the FormTaskList Form.
		/// </summary>
		private System.Windows.Forms.HelpProvider helpProvider1;
		
		public FormTaskList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These Enter handlers are wired here rather than in InitializeComponent; they set the
			// loaded flags that cmdOK checks.
			tabpgGeneral.Enter += new EventHandler(tabpgGeneral_Enter);
			tabpgTasks.Enter += new EventHandler(tabpgTasks_Enter);
			tabpgSorting.Enter += new EventHandler(tabpgSorting_Enter);
			tabpgEmail.Enter += new EventHandler(tabpgEmail_Enter);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.panelTaskList = new System.Windows.Forms.Panel();
			this.txtTaskListName = new System.Windows.Forms.TextBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lblTopDivider = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtEmailOnSuccess = new System.Windows.Forms.TextBox();
			this.checkEmailOnSuccess = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.comboThirdSort = new System.Windows.Forms.ComboBox();
			this.comboSecondSort = new System.Windows.Forms.ComboBox();
			this.comboFirstSort = new System.Windows.Forms.ComboBox();
			this.checkSortReports = new System.Windows.Forms.CheckBox();
			this.tab = new System.Windows.Forms.TabControl();
			this.tabpgGeneral = new System.Windows.Forms.TabPage();
			this.tabpgTasks = new System.Windows.Forms.TabPage();
			this.label7 = new System.Windows.Forms.Label();
			this.panelTaskListBorder = new System.Windows.Forms.Panel();
			this.tabpgSorting = new System.Windows.Forms.TabPage();
			this.groupSortDirection = new System.Windows.Forms.GroupBox();
			this.radioSortDescending = new System.Windows.Forms.RadioButton();
			this.radioSortAscending = new System.Windows.Forms.RadioButton();
			this.tabpgEmail = new System.Windows.Forms.TabPage();
			this.groupEmailOnFailure = new System.Windows.Forms.GroupBox();
			this.checkEmailOnFailure = new System.Windows.Forms.CheckBox();
			this.txtEmailOnFailure = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.groupEmailOnSuccess = new System.Windows.Forms.GroupBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.tab.SuspendLayout();
			this.tabpgGeneral.SuspendLayout();
			this.tabpgTasks.SuspendLayout();
			this.panelTaskListBorder.SuspendLayout();
			this.tabpgSorting.SuspendLayout();
			this.groupSortDirection.SuspendLayout();
			this.tabpgEmail.SuspendLayout();
			this.groupEmailOnFailure.SuspendLayout();
			this.groupEmailOnSuccess.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTaskList
			// 
			this.panelTaskList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panelTaskList.AutoScroll = true;
			this.panelTaskList.BackColor = System.Drawing.SystemColors.Window;
			this.panelTaskList.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelTaskList.Location = new System.Drawing.Point(1, 1);
			this.panelTaskList.Name = "panelTaskList";
			this.panelTaskList.Size = new System.Drawing.Size(564, 214);
			this.panelTaskList.TabIndex = 2;
			// 
			// txtTaskListName
			// 
			this.txtTaskListName.Location = new System.Drawing.Point(108, 9);
			this.txtTaskListName.Name = "txtTaskListName";
			this.txtTaskListName.Size = new System.Drawing.Size(243, 20);
			this.txtTaskListName.TabIndex = 3;
			this.txtTaskListName.Text = "My First Task List";
			this.txtTaskListName.TextChanged += new System.EventHandler(this.txtTaskListName_TextChanged);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(514, 324);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 4;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(433, 324);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.TabIndex = 5;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(6, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 21);
			this.label1.TabIndex = 6;
			this.label1.Text = "Task List Name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblTopDivider
			// 
			this.lblTopDivider.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lblTopDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblTopDivider.Location = new System.Drawing.Point(6, 315);
			this.lblTopDivider.Name = "lblTopDivider";
			this.lblTopDivider.Size = new System.Drawing.Size(583, 2);
			this.lblTopDivider.TabIndex = 24;
			this.lblTopDivider.Text = "Label1";
			this.lblTopDivider.Visible = false;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(27, 45);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(81, 23);
			this.label2.TabIndex = 4;
			this.label2.Text = "Email Address:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtEmailOnSuccess
			// 
			this.txtEmailOnSuccess.Location = new System.Drawing.Point(108, 45);
			this.txtEmailOnSuccess.Name = "txtEmailOnSuccess";
			this.txtEmailOnSuccess.Size = new System.Drawing.Size(213, 20);
			this.txtEmailOnSuccess.TabIndex = 2;
			this.txtEmailOnSuccess.Text = "";
			// 
			// checkEmailOnSuccess
			// 
			this.checkEmailOnSuccess.Checked = true;
			this.checkEmailOnSuccess.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkEmailOnSuccess.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkEmailOnSuccess.Location = new System.Drawing.Point(9, 18);
			this.checkEmailOnSuccess.Name = "checkEmailOnSuccess";
			this.checkEmailOnSuccess.Size = new System.Drawing.Size(381, 24);
			this.checkEmailOnSuccess.TabIndex = 0;
			this.checkEmailOnSuccess.Text = "Send an email when this tasklist finishes executing successfully.";
			this.checkEmailOnSuccess.CheckedChanged += new System.EventHandler(this.checkEmailOnSuccess_CheckedChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 84);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(99, 21);
			this.label4.TabIndex = 15;
			this.label4.Text = "Finally, Group by:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Location = new System.Drawing.Point(24, 57);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 21);
			this.label5.TabIndex = 14;
			this.label5.Text = "Then, Group by:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Location = new System.Drawing.Point(24, 30);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(96, 21);
			this.label6.TabIndex = 13;
			this.label6.Text = "First, Group by:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboThirdSort
			// 
			this.comboThirdSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboThirdSort.Location = new System.Drawing.Point(123, 84);
			this.comboThirdSort.Name = "comboThirdSort";
			this.comboThirdSort.Size = new System.Drawing.Size(198, 21);
			this.comboThirdSort.TabIndex = 12;
			// 
			// comboSecondSort
			// 
			this.comboSecondSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboSecondSort.Location = new System.Drawing.Point(123, 57);
			this.comboSecondSort.Name = "comboSecondSort";
			this.comboSecondSort.Size = new System.Drawing.Size(198, 21);
			this.comboSecondSort.TabIndex = 11;
			// 
			// comboFirstSort
			// 
			this.comboFirstSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboFirstSort.Location = new System.Drawing.Point(123, 30);
			this.comboFirstSort.Name = "comboFirstSort";
			this.comboFirstSort.Size = new System.Drawing.Size(198, 21);
			this.comboFirstSort.TabIndex = 10;
			// 
			// checkSortReports
			// 
			this.checkSortReports.Checked = true;
			this.checkSortReports.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkSortReports.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkSortReports.Location = new System.Drawing.Point(6, 6);
			this.checkSortReports.Name = "checkSortReports";
			this.checkSortReports.Size = new System.Drawing.Size(501, 24);
			this.checkSortReports.TabIndex = 0;
			this.checkSortReports.Text = "Before the Task List begins executing, sort the reports in the following order";
			this.checkSortReports.CheckedChanged += new System.EventHandler(this.checkSortReports_CheckedChanged);
			// 
			// tab
			// 
			this.tab.Anchor = ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Bottom);
			this.tab.Controls.Add(this.tabpgGeneral);
			this.tab.Controls.Add(this.tabpgTasks);
			this.tab.Controls.Add(this.tabpgSorting);
			this.tab.Controls.Add(this.tabpgEmail);
			this.tab.Location = new System.Drawing.Point(6, 9);
			this.tab.Name = "tab";
			this.tab.SelectedIndex = 0;
			this.tab.Size = new System.Drawing.Size(584, 306);
			this.tab.TabIndex = 28;
			// 
			// tabpgGeneral
			// 
			this.tabpgGeneral.Controls.Add(this.label1);
			this.tabpgGeneral.Controls.Add(this.txtTaskListName);
			this.tabpgGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabpgGeneral.Name = "tabpgGeneral";
			this.tabpgGeneral.Size = new System.Drawing.Size(576, 280);
			this.tabpgGeneral.TabIndex = 3;
			this.tabpgGeneral.Text = "General";
			// 
			// tabpgTasks
			// 
			this.tabpgTasks.Controls.Add(this.label7);
			this.tabpgTasks.Controls.Add(this.panelTaskListBorder);
			this.tabpgTasks.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tabpgTasks.Location = new System.Drawing.Point(4, 22);
			this.tabpgTasks.Name = "tabpgTasks";
			this.tabpgTasks.Size = new System.Drawing.Size(576, 280);
			this.tabpgTasks.TabIndex = 0;
			this.tabpgTasks.Text = "Tasks";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(9, 6);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(561, 36);
			this.label7.TabIndex = 4;
			this.label7.Text = "Use this space to add or remove Tasks from this Task List.  Use the \'-\' button to " +
				"remove the Task and the \'+\' button to insert a Task";
			// 
			// panelTaskListBorder
			// 
			this.panelTaskListBorder.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panelTaskListBorder.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelTaskListBorder.Controls.Add(this.panelTaskList);
			this.panelTaskListBorder.Location = new System.Drawing.Point(6, 51);
			this.panelTaskListBorder.Name = "panelTaskListBorder";
			this.panelTaskListBorder.Size = new System.Drawing.Size(566, 216);
			this.panelTaskListBorder.TabIndex = 3;
			// 
			// tabpgSorting
			// 
			this.tabpgSorting.Controls.Add(this.groupSortDirection);
			this.tabpgSorting.Controls.Add(this.label4);
			this.tabpgSorting.Controls.Add(this.label5);
			this.tabpgSorting.Controls.Add(this.label6);
			this.tabpgSorting.Controls.Add(this.comboThirdSort);
			this.tabpgSorting.Controls.Add(this.comboSecondSort);
			this.tabpgSorting.Controls.Add(this.comboFirstSort);
			this.tabpgSorting.Controls.Add(this.checkSortReports);
			this.tabpgSorting.Location = new System.Drawing.Point(4, 22);
			this.tabpgSorting.Name = "tabpgSorting";
			this.tabpgSorting.Size = new System.Drawing.Size(576, 280);
			this.tabpgSorting.TabIndex = 1;
			this.tabpgSorting.Text = "Sorting";
			// 
			// groupSortDirection
			// 
			this.groupSortDirection.Controls.Add(this.radioSortDescending);
			this.groupSortDirection.Controls.Add(this.radioSortAscending);
			this.groupSortDirection.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupSortDirection.Location = new System.Drawing.Point(24, 117);
			this.groupSortDirection.Name = "groupSortDirection";
			this.groupSortDirection.Size = new System.Drawing.Size(249, 54);
			this.groupSortDirection.TabIndex = 16;
			this.groupSortDirection.TabStop = false;
			this.groupSortDirection.Text = "Sort Direction";
			// 
			// radioSortDescending
			// 
			this.radioSortDescending.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioSortDescending.Location = new System.Drawing.Point(114, 18);
			this.radioSortDescending.Name = "radioSortDescending";
			this.radioSortDescending.TabIndex = 1;
			this.radioSortDescending.Text = "Descending";
			// 
			// radioSortAscending
			// 
			this.radioSortAscending.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioSortAscending.Location = new System.Drawing.Point(9, 18);
			this.radioSortAscending.Name = "radioSortAscending";
			this.radioSortAscending.TabIndex = 0;
			this.radioSortAscending.Text = "Ascending";
			// 
			// tabpgEmail
			// 
			this.tabpgEmail.Controls.Add(this.groupEmailOnFailure);
			this.tabpgEmail.Controls.Add(this.groupEmailOnSuccess);
			this.tabpgEmail.Location = new System.Drawing.Point(4, 22);
			this.tabpgEmail.Name = "tabpgEmail";
			this.tabpgEmail.Size = new System.Drawing.Size(576, 280);
			this.tabpgEmail.TabIndex = 2;
			this.tabpgEmail.Text = "Email Notification";
			// 
			// groupEmailOnFailure
			// 
			this.groupEmailOnFailure.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupEmailOnFailure.Controls.Add(this.checkEmailOnFailure);
			this.groupEmailOnFailure.Controls.Add(this.txtEmailOnFailure);
			this.groupEmailOnFailure.Controls.Add(this.label8);
			this.groupEmailOnFailure.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupEmailOnFailure.Location = new System.Drawing.Point(5, 93);
			this.groupEmailOnFailure.Name = "groupEmailOnFailure";
			this.groupEmailOnFailure.Size = new System.Drawing.Size(567, 75);
			this.groupEmailOnFailure.TabIndex = 27;
			this.groupEmailOnFailure.TabStop = false;
			this.groupEmailOnFailure.Text = "Email On Failure";
			// 
			// checkEmailOnFailure
			// 
			this.checkEmailOnFailure.Checked = true;
			this.checkEmailOnFailure.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkEmailOnFailure.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkEmailOnFailure.Location = new System.Drawing.Point(9, 18);
			this.checkEmailOnFailure.Name = "checkEmailOnFailure";
			this.checkEmailOnFailure.Size = new System.Drawing.Size(381, 24);
			this.checkEmailOnFailure.TabIndex = 0;
			this.checkEmailOnFailure.Text = "Send an email whenever this tasklist executes unsuccessfully.";
			this.checkEmailOnFailure.CheckedChanged += new System.EventHandler(this.checkEmailOnFailure_CheckedChanged);
			// 
			// txtEmailOnFailure
			// 
			this.txtEmailOnFailure.Location = new System.Drawing.Point(108, 45);
			this.txtEmailOnFailure.Name = "txtEmailOnFailure";
			this.txtEmailOnFailure.Size = new System.Drawing.Size(213, 20);
			this.txtEmailOnFailure.TabIndex = 2;
			this.txtEmailOnFailure.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(27, 45);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(81, 23);
			this.label8.TabIndex = 4;
			this.label8.Text = "Email Address:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupEmailOnSuccess
			// 
			this.groupEmailOnSuccess.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupEmailOnSuccess.Controls.Add(this.checkEmailOnSuccess);
			this.groupEmailOnSuccess.Controls.Add(this.txtEmailOnSuccess);
			this.groupEmailOnSuccess.Controls.Add(this.label2);
			this.groupEmailOnSuccess.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupEmailOnSuccess.Location = new System.Drawing.Point(6, 6);
			this.groupEmailOnSuccess.Name = "groupEmailOnSuccess";
			this.groupEmailOnSuccess.Size = new System.Drawing.Size(567, 75);
			this.groupEmailOnSuccess.TabIndex = 26;
			this.groupEmailOnSuccess.TabStop = false;
			this.groupEmailOnSuccess.Text = "Email On Success";
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = "Automate.chm";
			// 
			// FormTaskList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(595, 362);
			this.ControlBox = false;
			this.Controls.Add(this.tab);
			this.Controls.Add(this.lblTopDivider);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.helpProvider1.SetHelpKeyword(this, "Configure Task Lists");
			this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.KeywordIndex);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormTaskList";
			this.helpProvider1.SetShowHelp(this, true);
			this.ShowInTaskbar = false;
			this.Text = "Task List";
			this.Load += new System.EventHandler(this.FormTaskList_Load);
			this.tab.ResumeLayout(false);
			this.tabpgGeneral.ResumeLayout(false);
			this.tabpgTasks.ResumeLayout(false);
			this.panelTaskListBorder.ResumeLayout(false);
			this.tabpgSorting.ResumeLayout(false);
			this.groupSortDirection.ResumeLayout(false);
			this.tabpgEmail.ResumeLayout(false);
			this.groupEmailOnFailure.ResumeLayout(false);
			this.groupEmailOnSuccess.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Task List Manipulation
		/// <summary>
		/// Must be set before the form is shown, because FormTaskList_Load reads
		/// tasklistToEdit.Name and its SortCriteria without a null check.
		/// </summary>
		public TaskList TasklistToEdit
		{
			get{return tasklistToEdit;}
			set
			{
				tasklistToEdit = value;
				// A null value is replaced by a new TaskList named "Untitled" with one empty task
				// editor, so the getter returns a list after any assignment.
				if(tasklistToEdit == null )
				{
					NewTaskList();
				}
				else
				{
					PopulateTaskList();
				}
			}
		}

		private void FormTaskList_Load(object sender, System.EventArgs e)
		{
			this.MinimumSize = Size;
			CenterToParent();
			this.CancelButton = cmdCancel;
			this.AcceptButton = cmdOK;
			// Assigning Text raises TextChanged, which also puts the name into the window title.
			txtTaskListName.Text = tasklistToEdit.Name;

			//populate the sorting criteria
			PopulateSortingCriteria();

			//populate email criteria
			PopulateEmailCriteria();
		}

		/// <summary>
		/// Does a linear search by sortfield and selects the first match, returning true. With no
		/// match it leaves the selection unchanged and returns false; the callers ignore the
		/// result.
		/// </summary>
		private bool SelectSortComboItem(ComboBox comboBoxControl, SortCriteria.SortFields sortfield)
		{
			bool found = false;
			int count = 0;
			foreach(SortComboItem item in comboBoxControl.Items)
			{
				if(item.sortfield == sortfield)
				{
					comboBoxControl.SelectedIndex = count;
					found = true;
					break;
				}
				++count;
			}
			return found;
		}

		private void PopulateSortingCriteria()
		{
			ArrayList sortitems =  new ArrayList();
			
			// Each entry pairs an enum value with the text from SortFieldToString. None is added
			// first so that index 0 means no sorting, which checkSortReports_CheckedChanged relies
			// on.
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.None,tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.None)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Date,tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Date)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Date_Of_Service, tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Date_Of_Service)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Dictating_First_Name, tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Dictating_First_Name)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Dictating_Last_Name, tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Dictating_Last_Name)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Patient_First_Name, tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Patient_First_Name)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Patient_Last_Name, tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Patient_Last_Name)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Patient_MRN, tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Patient_MRN)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Trans_Account, tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Trans_Account)));
			sortitems.Add(new SortComboItem(SortCriteria.SortFields.Worktype, tasklistToEdit.SortCriteria.SortFieldToString(SortCriteria.SortFields.Worktype)));

			// The same SortComboItem objects go into all three combos; selection is matched by
			// their sortfield.
			foreach(SortComboItem sortItem in sortitems)
			{
				this.comboFirstSort.Items.Add(sortItem);
				comboSecondSort.Items.Add(sortItem);
				comboThirdSort.Items.Add(sortItem);
			}

			// The designer default is checked, so this change fires
			// checkSortReports_CheckedChanged, which sets SelectedIndex 0 on each combo and
			// disables them. The items must already be added, or index 0 would be out of range.
			checkSortReports.Checked = false;

            if (tasklistToEdit != null)
            {
                // Sorting shows as on if any of the three fields is not None. For example, fields
                // Date, None, None re-check the box and re-enable the combos before the matching
                // items are selected.
                if ((tasklistToEdit.SortCriteria.SortField1 != SortCriteria.SortFields.None)
                    || (tasklistToEdit.SortCriteria.SortField2 != SortCriteria.SortFields.None)
                    || (tasklistToEdit.SortCriteria.SortField3 != SortCriteria.SortFields.None))
                {
                    checkSortReports.Checked = true;
                }

                SelectSortComboItem(comboFirstSort, tasklistToEdit.SortCriteria.SortField1);
                SelectSortComboItem(comboSecondSort, tasklistToEdit.SortCriteria.SortField2);
                SelectSortComboItem(comboThirdSort, tasklistToEdit.SortCriteria.SortField3);

                // Any direction other than Descending is shown as Ascending.
                if (tasklistToEdit.SortCriteria.SortDirection == SortCriteria.SortDirections.Descending)
                {
                    radioSortDescending.Checked = true;
                }
                else
                {
                    radioSortAscending.Checked = true;
                }
            }
		}


		private void PopulateEmailCriteria()
		{
			// Unchecking both boxes disables both address boxes through their CheckedChanged
			// handlers. A box is re-checked and filled only when its stored address is non-empty.
			checkEmailOnSuccess.Checked = false;
			checkEmailOnFailure.Checked = false;
			if(tasklistToEdit != null)
			{
				if(tasklistToEdit.EmailAddressOnSuccess != "")
				{
					checkEmailOnSuccess.Checked = true;
					txtEmailOnSuccess.Text = tasklistToEdit.EmailAddressOnSuccess;
				}

				if(tasklistToEdit.EmailAddressOnFailure != "")
				{
					checkEmailOnFailure.Checked = true;
					txtEmailOnFailure.Text = tasklistToEdit.EmailAddressOnFailure;
				}
			}
		}

		private TaskContainer NewTaskContainer()
		{
			TaskContainer tc = new TaskContainer();
			// Number 0 is a placeholder; RefreshTasksPanel assigns the real position every time it
			// rebuilds the panel.
			tc.Number = 0;
			tc.Dock = DockStyle.Top;
			tc.Location = new Point(0,0);
			return tc;
		}

		private void NewTaskList()
		{
			// Assigns the field directly rather than through the property, so the setter is not
			// re-entered.
			tasklistToEdit = new TaskList();
			tasklistToEdit.Name = "Untitled";

			// One empty container is the minimum, and RefreshTasksPanel hides its remove button
			// while it is alone.
			taskControlStack.Clear();
			TaskContainer tc = NewTaskContainer();
			taskControlStack.Push(tc);
			RefreshTasksPanel();
		}

		private void PopulateTaskList()
		{
			taskControlStack.Clear();

			//if there are no tasks in this tasklist, give it one empty one
			if(tasklistToEdit.Tasks.Count == 0)
			{
				taskControlStack.Clear();
				TaskContainer tc = NewTaskContainer();
				taskControlStack.Push(tc);
				RefreshTasksPanel();

			}//otherwise, add each of the tasks to the stack
			else
			{
				//loop through and put each task onto the stack.
				//the last one put on will be the top of the stack
				foreach(Automate.Model.Task t in tasklistToEdit.Tasks)
				{
					TaskContainer tc = NewTaskContainer();
					tc.TheTask = t;
					taskControlStack.Push(tc);
				
					RefreshTasksPanel();
				}
			}
		}

		/// <summary>
		/// Empties the Task Container and repopulates it with the items on the stack.
		/// </summary>
		private void RefreshTasksPanel()
		{	
			// Clearing the panel does not dispose the containers; the same TaskContainer objects
			// are re-added from the stack.
			panelTaskList.Controls.Clear();

			//want to preserve the actual taskControlStack, so clone it
			Stack localTaskControlStack = (Stack)taskControlStack.Clone();
			
			//add the contols back in the proper order
			while(localTaskControlStack.Count != 0)
			{
				// Popping goes from top to bottom, so Number counts down: with three containers
				// the top gets 3, then 2, then 1, matching the task order built in
				// PopulateTaskList.
				TaskContainer tc = (TaskContainer)localTaskControlStack.Pop();
				// A lone container's remove button is hidden, which keeps the stack from being
				// emptied; AddTaskContainer's Peek depends on the stack never being empty.
				tc.HideRemoveBttn = (taskControlStack.Count == 1);
				tc.Number = localTaskControlStack.Count + 1;
				panelTaskList.Controls.Add(tc);

                // This runs after each Add. A container flagged by AddTaskContainer gets focus on
                // its task type combo once it is in the panel, and its flag is cleared so later
                // passes do not move the focus again.
                foreach (TaskContainer container in panelTaskList.Controls)
                {
                    if (container.FocusOnDisplay)
                    {
                        container.cmbTaskType.Focus();
                        container.FocusOnDisplay = false;
                    }
                }
			}
		}

		/// <summary>
		/// Puts a new empty container directly after sender in task order and marks it to take
		/// focus when displayed.
		/// </summary>
		public void AddTaskContainer(TaskContainer sender)
		{
			//insert a new task control above the current one
			TaskContainer tc = NewTaskContainer();
			// Peek throws InvalidOperationException on an empty stack; the hidden remove button on
			// a lone container keeps at least one container here.
			TaskContainer tmpTC = (TaskContainer)taskControlStack.Peek();  //get the top object on the stack
			tc.FocusOnDisplay = true;
			
			//if the bottom one was the sender, then just insert on top
			if(tmpTC.Equals(sender))
			{
				// When sender is the last task it is on top, so pushing places the new container
				// right after it.
				taskControlStack.Push(tc);
				
			}//insert it into the right spot otherwise
			else
			{
				Stack replacementStack = new Stack();
				
				// Trace with the stack top-to-bottom C, B, A and sender B: C moves first, then the
				// new container N, then B, then A, so replacementStack reads A, B, N, C from the
				// top. Reversing it gives C, N, B, A, which is task order A, B, N, C. If sender is
				// not found, N is never added.
				while(taskControlStack.Count != 0)
				{
					tmpTC = (TaskContainer)taskControlStack.Pop();
					if(tmpTC.Equals(sender))
					{
						replacementStack.Push(tc);
					}
					replacementStack.Push(tmpTC);
				}
				//reverse the stack
				taskControlStack = CollectionUtil.ReverseStack(replacementStack);
			}
			RefreshTasksPanel();
		}

		public void RemoveTaskContainer(TaskContainer sender)
		{
			// The stack returned by RemoveFromStack replaces the field, and the rebuild renumbers
			// the remaining containers to close the gap.
			taskControlStack = CollectionUtil.RemoveFromStack(sender,taskControlStack);
			RefreshTasksPanel();
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Closes without setting DialogResult to OK, and no control values are copied into
			// tasklistToEdit on this path.
			this.Close();
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			// Each validation failure shows a message and returns with the form still open, before
			// anything is written to tasklistToEdit.
			if(txtTaskListName.Text == "")
			{
				MessageBox.Show("Please enter a name for this Task List","Task List Name Invalid.",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			//ensure there is not a comma in the task list name
			if(txtTaskListName.Text.IndexOf(",")>=0)
			{
				MessageBox.Show("The name of a Task List cannot contain commas (,).\n Please enter a valid Task List Name.","Task List Name Invalid.",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			//ensure that if there is another task list with the same name, that this is the 
			//task list that is being edited.  Just load the task list off the disk and see
			//what that one's UniqueId is
			bool duplicateName = false;
			// getTaskList looks up a list by name. A match with the same UniqueId is the list
			// being edited with its name unchanged; for example, renaming it to the name of
			// another list gives a different UniqueId and is rejected.
			TaskList tlLoadedFromDisk = AutomateClient.TaskListManager.getTaskList(txtTaskListName.Text);
			if(tlLoadedFromDisk != null)
			{
				//if the unique id's are the same, then that's ok.
				//because the user didn't change the name
				//otherwise, we have dup names.
				if(tlLoadedFromDisk.UniqueId == tasklistToEdit.UniqueId)
				{
					//ok
				}
				else
				{
					duplicateName = true;
				}
			}

			if(duplicateName)
			{
				MessageBox.Show("There exists already a Task List with the name you specified. Each Task List must have a unique name.\n Please enter a new Task List Name.","Task List Name Invalid.",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;

			}

			//assign data to the new tasklist
			tasklistToEdit.Name = txtTaskListName.Text;

            // Sort values are copied only if the Sorting tab was entered. With the box unchecked
            // the combos sit at index 0, so all three fields save as None.
            if (sortingTabLoaded)
            {
                SortComboItem sortItem1 = (SortComboItem)comboFirstSort.SelectedItem;
                tasklistToEdit.SortCriteria.SortField1 = sortItem1.sortfield;

                SortComboItem sortItem2 = (SortComboItem)comboSecondSort.SelectedItem;
                tasklistToEdit.SortCriteria.SortField2 = sortItem2.sortfield;

                SortComboItem sortItem3 = (SortComboItem)comboThirdSort.SelectedItem;
                tasklistToEdit.SortCriteria.SortField3 = sortItem3.sortfield;

                if (radioSortAscending.Checked)
                {
                    tasklistToEdit.SortCriteria.SortDirection = SortCriteria.SortDirections.Ascending;
                }
                else
                {
                    tasklistToEdit.SortCriteria.SortDirection = SortCriteria.SortDirections.Descending;
                }
            }

            if (emailTabLoaded)
            {
                // An unchecked box stores an empty address, which PopulateEmailCriteria reads back
                // as unchecked.
                tasklistToEdit.EmailAddressOnSuccess = checkEmailOnSuccess.Checked ? txtEmailOnSuccess.Text : "";

                tasklistToEdit.EmailAddressOnFailure = checkEmailOnFailure.Checked ? txtEmailOnFailure.Text : "";
            }

			//go through and get all the TaskContainer controls from the 
			//PanelTaskList container.  As you do this, have each controltask copy
			//it's settings to it's parent taskControl.
			//add that task control to the stack.
			if (tasksTabLoaded)
			{
				foreach(TaskContainer tc in panelTaskList.Controls)
				{
					// A container whose SaveTask returns false stops the save and keeps the form
					// open. The name, sort and email values assigned above stay on tasklistToEdit.
					if(!tc.SaveTask())
					{	//leave without changing anything on the disk
						return;
					}
				}

				//need to reverse the stack (because the top.FirstChild was first at the bottom of the stack) and add the 
				//tasks to the tasklist
				Stack revStack = CollectionUtil.ReverseStack(taskControlStack);
				tasklistToEdit.clearTasks();
				foreach(TaskContainer tc in revStack)
				{
					//add the current task to the tasklist
					tasklistToEdit.addTask(tc.TheTask);
				}
			}
			else
			{
				//still have to close, because no tasks loaded, can't do anything
			}

			// If the Tasks tab was never entered, the existing tasks are kept. This check
			// therefore fails for a list that had no tasks, such as a new list whose Tasks tab was
			// not visited.
			if(tasklistToEdit.Tasks == null || tasklistToEdit.Tasks.Count == 0)
			{
				MessageBox.Show("Please select at least one Task to execute.","No Tasks Selected.",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// Setting DialogResult to OK is what marks the edit as accepted for the caller.
			DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// A combo entry pairing a sort field with its label; the combo displays ToString, so
		/// displayText is what the user sees.
		/// </summary>
		public class SortComboItem
		{
			public SortCriteria.SortFields sortfield;
			public string displayText;

			public SortComboItem()
			{
				sortfield = SortCriteria.SortFields.None;
				displayText = "None";
			}

			public SortComboItem(SortCriteria.SortFields sortfield, string displayText)
			{
				this.sortfield = sortfield;
				this.displayText = displayText;
			}

			public override string ToString()
			{
				return displayText;
			}
		}


		#endregion

		#region sorting and email options

		/// <summary>
		/// Event Handler. Occurs when the user clicks on the Sort reports 
		/// check box. Toggles the state of the sorting controls.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void checkSortReports_CheckedChanged(object sender, System.EventArgs e)
		{
			if(checkSortReports.Checked)
			{
				comboFirstSort.Enabled = true;
				comboSecondSort.Enabled = true;
				comboThirdSort.Enabled = true;
				groupSortDirection.Enabled = true;
			}
			else
			{
				// Each combo is reset to index 0, which is None because it was added first in
				// PopulateSortingCriteria, before the combos are disabled.
				comboFirstSort.SelectedIndex = 0;
				comboFirstSort.Enabled = false;
				
				comboSecondSort.SelectedIndex = 0;
				comboSecondSort.Enabled = false;
				
				comboThirdSort.SelectedIndex = 0;
				comboThirdSort.Enabled = false;
				groupSortDirection.Enabled = false;
			}
		}

		/// <summary>
		/// Event Handler. Occurs whenever the user clicks on the 
		/// checkEmailOnSuccess checkbox. Toggles the state of the txtSuccess.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void checkEmailOnSuccess_CheckedChanged(object sender, System.EventArgs e)
		{
			// The address box is enabled only while its check box is checked.
			txtEmailOnSuccess.Enabled = checkEmailOnSuccess.Checked;
		}

		/// <summary>
		/// Event Handler. Occurs whenever the user clicks on the 
		/// checkEmailOnFailure checkbox. Toggles the state of the txtEmailOnFailure.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void checkEmailOnFailure_CheckedChanged(object sender, System.EventArgs e)
		{
			txtEmailOnFailure.Enabled = checkEmailOnFailure.Checked;
		}

		#endregion


		/// <summary>
		/// Event Handler. Occurs whenever the text changes in the 
		/// task list name box.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void txtTaskListName_TextChanged(object sender, System.EventArgs e)
		{
			// Keeps the window title in step with the name, including the initial assignment in
			// FormTaskList_Load.
			this.Text = "Task List (" + txtTaskListName.Text + ")";
		}

		#region keep track of which tabs get loaded
		/// <summary>
		/// Flags the General Settings for saving.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void tabpgGeneral_Enter(object sender, EventArgs e)
		{
			generalTabLoaded = true;
		}

		/// <summary>
		/// Flags the Tasks Settings for saving.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void tabpgTasks_Enter(object sender, EventArgs e)
		{
			// Once this is set, cmdOK saves every container and replaces the list's tasks with the
			// containers in stack order.
			tasksTabLoaded = true;
		}

		/// <summary>
		/// Flags the Sorting Settings for saving.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void tabpgSorting_Enter(object sender, EventArgs e)
		{
			sortingTabLoaded = true;
		}

		/// <summary>
		/// Flags the EMail Settings for saving.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void tabpgEmail_Enter(object sender, EventArgs e)
		{
			emailTabLoaded = true;
		}

		#endregion
	}
}
