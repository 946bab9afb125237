/*
 * Lists every task list from AutomateClient.TaskListManager in a read-only, single-selection grid
 * with Name and In Use? columns. It also keeps a Hashtable of TaskListRow entries keyed by name,
 * so a selected row can be mapped back to its TaskList. The columns are created in the constructor
 * and the rows are filled on Load, and LoadTaskLists can be called again to rebuild both grid and
 * index. A list counts as in use when any download job refers to a task list with the same name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Automate.Model;
using Xceed.Grid;

namespace Automate.UI
{
	/// <summary>
	/// Summary description for TaskListListing.
	/// </summary>
	public class TaskListListing : System.Windows.Forms.UserControl
	{
		#region MemberVariables
		private Xceed.Grid.DataRow dataRowTemplate1;
		private Xceed.Grid.GridControl gridTaskLists;
		private Xceed.Grid.GroupByRow groupByRow1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private System.Windows.Forms.Panel panelBorder;
		private Xceed.Grid.DataRow dataRow1;
		/// <summary>
		/// Maps a task-list name to its TaskListRow. When two lists share a name, only the first
		/// one is indexed.
		/// </summary>
		private Hashtable htTaskListIndex;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion 

		#region Constructor
		public TaskListListing()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			InitializeGrid();
		}
		#endregion
		
		#region Dispose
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
		#endregion
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.gridTaskLists = new Xceed.Grid.GridControl();
            this.dataRow1 = new Xceed.Grid.DataRow();
            this.groupByRow1 = new Xceed.Grid.GroupByRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.panelBorder = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridTaskLists)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.panelBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.AllowCellNavigation = false;
            // 
            // gridTaskLists
            // 
            this.gridTaskLists.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
            this.gridTaskLists.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridTaskLists.DataRowTemplate = this.dataRow1;
            this.gridTaskLists.FixedHeaderRows.Add(this.groupByRow1);
            this.gridTaskLists.FixedHeaderRows.Add(this.columnManagerRow1);
            this.gridTaskLists.GridLineBackColor = System.Drawing.Color.Gainsboro;
            this.gridTaskLists.GridLineColor = System.Drawing.Color.LightGray;
            this.gridTaskLists.Location = new System.Drawing.Point(1, 1);
            this.gridTaskLists.Name = "gridTaskLists";
            this.gridTaskLists.ReadOnly = true;
            this.gridTaskLists.RowSelectorPane.Visible = false;
            this.gridTaskLists.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.gridTaskLists.Size = new System.Drawing.Size(256, 124);
            this.gridTaskLists.TabIndex = 1;
            // 
            // dataRow1
            // 
            this.dataRow1.AllowCellNavigation = false;
            // 
            // groupByRow1
            // 
            this.groupByRow1.Visible = false;
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.AllowColumnReorder = false;
            this.columnManagerRow1.AllowSort = false;
            // 
            // panelBorder
            // 
            this.panelBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelBorder.Controls.Add(this.gridTaskLists);
            this.panelBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBorder.Location = new System.Drawing.Point(0, 0);
            this.panelBorder.Name = "panelBorder";
            this.panelBorder.Size = new System.Drawing.Size(258, 126);
            this.panelBorder.TabIndex = 2;
            // 
            // TaskListListing
            // 
            this.Controls.Add(this.panelBorder);
            this.Name = "TaskListListing";
            this.Size = new System.Drawing.Size(258, 126);
            this.Load += new System.EventHandler(this.TaskListListing_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridTaskLists)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.panelBorder.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion
		
		#region Properties

		/// <summary>
		/// Looks up the text in the Name cell of the first selected row and returns that list, or
		/// null when nothing is selected.
		/// </summary>
		public TaskList SelectedTaskList
		{
			get 
			{
				foreach(Xceed.Grid.DataRow dataRow in gridTaskLists.SelectedRows)
				{
					return GetTaskList(dataRow.Cells["Name"].Value.ToString());
				}

				return null;
			}
		}
	
		#endregion

		#region Methods

		private void InitializeGrid()
		{
			htTaskListIndex			= new System.Collections.Hashtable();
			gridTaskLists.BeginInit();
			
			// Create a simple column
			Column column;
			column		= new Xceed.Grid.Column("Name");
			column.Width = 150;
			gridTaskLists.Columns.Add( column );

			column		= new Xceed.Grid.Column("InUse");
			column.Title = "In Use?";
			gridTaskLists.Columns.Add( column );
			
			gridTaskLists.EndInit(); 
		}
		#endregion
	
		#region EventHandlers

		private void TaskListListing_Load(object sender, System.EventArgs e)
		{
			LoadTaskLists();
		}

		#endregion

		#region BusinessMethods

		public void LoadTaskLists()
		{
			// Clears the grid and the index together so they stay in step. With no manager, both
			// stay empty.
			gridTaskLists.DataRows.Clear();
			htTaskListIndex.Clear();
			
			if(AutomateClient.TaskListManager != null)
			{
				foreach(Automate.Model.TaskList tl in AutomateClient.TaskListManager.TaskLists)
				{
					AddTaskList(tl);
				}
			}
		}

		/// <summary>
		/// Get task list stored in list of row data
		/// </summary>
		/// <param name="taskListName"></param>
		/// <returns></returns>
		public Automate.Model.TaskList GetTaskList(string taskListName)
		{
			// An unknown name gives null from the Hashtable, and casting null to the struct
			// throws, so callers must pass a name that was loaded.
			TaskListRow tlr = (TaskListRow)htTaskListIndex[taskListName];

			if(tlr.TheTaskList != null)
			{
				return tlr.TheTaskList;
			}

			return null;
		}

		/// <summary>
		/// An unknown name throws here too, at the cast from null.
		/// </summary>
		public TaskListRow GetTaskListRow(string taskListName)
		{
			return (TaskListRow)htTaskListIndex[taskListName];
		}

		private void AddTaskList(Automate.Model.TaskList taskList)
		{
			if(taskList != null)
			{
				TaskListRow tlr = new TaskListRow(taskList); 
				tlr.Row = gridTaskLists.DataRows.AddNew();
				
				tlr.Row.Cells["Name"].Value = taskList.Name;

				bool inUse = false;

				// Compares names, not references, so a job holding a different TaskList object
				// with the same name still marks this list as in use.
				foreach(DownloadJob job in AutomateClient.DownloadJobManager.DownloadJobs)
				{
					if(job.TaskList != null && job.TaskList.Name == taskList.Name)
					{
						inUse = true;
						break;
					}
				}

				tlr.Row.Cells["InUse"].Value = inUse ? "Yes" : "No";
					
				// Ends the edit that AddNew began, committing the row's cell values to the grid.
				tlr.Row.EndEdit();
				
				// store the row in a hashtable so it can easily be retrieved later
				if(!htTaskListIndex.Contains(taskList.Name))
				{
					htTaskListIndex.Add(taskList.Name, tlr);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Strucuture that holds the actual row for the grid
	/// as well as the TaskList object
	/// </summary>
	public struct TaskListRow
	{
		private Automate.Model.TaskList theTaskList;
		private Xceed.Grid.DataRow row;
	
		#region properties

		public Automate.Model.TaskList TheTaskList
		{
			get {return theTaskList;}
			set {theTaskList = value;}
		}

		public Xceed.Grid.DataRow Row
		{
			get {return row;}
			set {row = value;}
		}

		#endregion

		#region constructor
		/// <summary>
		/// Row starts null and AddTaskList sets it right after. Because this is a struct, a
		/// TaskListRow taken from the Hashtable is a copy, so setting its properties does not
		/// change the stored entry.
		/// </summary>
		public TaskListRow(Automate.Model.TaskList theTaskList)
		{
			this.theTaskList = theTaskList;
			this.row = null;
		}
		#endregion
	}
}
