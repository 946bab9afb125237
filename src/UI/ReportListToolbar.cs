/*
 * Shows a toolbar holding a task-list combo and a Run tool, and fills the combo with the name of
 * each task list held by AutomateClient.TaskListManager when the control loads. The combo is
 * public so other code can read the chosen name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Automate.Model;

namespace Automate.UI
{
	/// <summary>
	/// Summary description for ReportListToolbar.
	/// </summary>
	public class ReportListToolbar : System.Windows.Forms.UserControl
	{
		private Xceed.SmartUI.Controls.ToolBar.SmartToolBar smartToolBar1;
		private System.ComponentModel.IContainer components;
		public Xceed.SmartUI.Controls.ToolBar.ComboBoxTool comboBoxToolTaskList;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolRunTaskList;

		public ReportListToolbar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.smartToolBar1 = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
            this.comboBoxToolTaskList = new Xceed.SmartUI.Controls.ToolBar.ComboBoxTool("Run this Task List:");
            this.toolRunTaskList = new Xceed.SmartUI.Controls.ToolBar.Tool("Run");
            this.SuspendLayout();
            // 
            // smartToolBar1
            // 
            this.smartToolBar1.Items.AddRange(new object[] {
            this.comboBoxToolTaskList,
            this.toolRunTaskList});
            this.smartToolBar1.Location = new System.Drawing.Point(0, 0);
            this.smartToolBar1.Name = "smartToolBar1";
            this.smartToolBar1.Size = new System.Drawing.Size(585, 26);
            this.smartToolBar1.TabIndex = 0;
            this.smartToolBar1.Text = "smartToolBarReportList";
            this.smartToolBar1.UIStyle = Xceed.SmartUI.UIStyle.UIStyle.OfficeXP;
            // 
            // comboBoxToolTaskList
            // 
            this.comboBoxToolTaskList.FitWidthToLayout = true;
            this.comboBoxToolTaskList.Text = "Run this Task List:";
            // 
            // toolRunTaskList
            // 
            this.toolRunTaskList.Text = "Run";
            this.toolRunTaskList.TextWidth = 50;
            // 
            // ReportListToolbar
            // 
            this.Controls.Add(this.smartToolBar1);
            this.Name = "ReportListToolbar";
            this.Size = new System.Drawing.Size(585, 33);
            this.Load += new System.EventHandler(this.ReportListToolbar_Load);
            this.ResumeLayout(false);

		}
		#endregion

		#region EventHandlers
		private void ReportListToolbar_Load(object sender, System.EventArgs e)
		{
			PoulateTaskListCombo();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Adds only names, not TaskList objects, so anything reading the combo must map the chosen
		/// text back to a list by name. A null TaskLists collection leaves the combo empty, and
		/// items are appended without clearing, so a second call would list every name twice.
		/// </summary>
		private void PoulateTaskListCombo()
		{
			ArrayList taskLists = AutomateClient.TaskListManager.TaskLists;

			if(taskLists != null)
			{
				foreach(TaskList taskList in taskLists)
				{
					this.comboBoxToolTaskList.Items.Add(taskList.Name);
					// Also echoes each name to the console output.
					Console.WriteLine(taskList.Name);
				}
			}
		}
		#endregion
	}
}
