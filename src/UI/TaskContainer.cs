/*
 * Hosts one numbered task row in a task-list editor. A type combo (Run Macro, Export, Print) picks
 * which editor control fills panelContainer, and the + and - buttons ask the owning FormTaskList
 * to add or remove rows. Setting TheTask selects the matching combo index and builds an editor
 * bound to that task, while picking a type in the combo builds an empty editor instead. SaveTask
 * asks the current editor to check and save its input, then keeps the resulting task. Each time
 * the editor is replaced, the row resizes to the editor's height plus verticalOffset.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Automate.Model;

namespace Automate.UI
{
	/// <summary>
	/// Summary description for TaskContainer.
	/// </summary>
	public class TaskContainer : System.Windows.Forms.UserControl
	{
		#region MemberVariables
		private System.Windows.Forms.Button cmdHide;
		private System.Windows.Forms.Label lblNumber;
		private System.Windows.Forms.Label lineBottom;
		private System.Windows.Forms.Label lineLeft;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button cmdAdd;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.ComboBox cmbTaskType;
		private System.Windows.Forms.Panel panelContainer;
		private FormTaskList tasklistForm;
	
		private Task _task;
		private int _number;
		private bool _focusOnDisplay;

	
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Pixels added to the hosted editor's height when the row resizes. For example, a
		/// RunMacroTask 27 high gives a row 37 high.
		/// </summary>
		private int verticalOffset = 10; 
		#endregion
		
		#region Constructor
		public TaskContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Moving from the initial -1 to 0 raises cmbTaskType_SelectedIndexChanged, so each new
			// row starts with an empty RunMacroTask editor.
			cmbTaskType.SelectedIndex = 0;

			this.Enter += new EventHandler(TaskContainer_Enter);
			this.Leave += new EventHandler(TaskContainer_Leave);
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
            this.cmdHide = new System.Windows.Forms.Button();
            this.lblNumber = new System.Windows.Forms.Label();
            this.lineBottom = new System.Windows.Forms.Label();
            this.lineLeft = new System.Windows.Forms.Label();
            this.cmbTaskType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmdAdd = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.panelContainer = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // cmdHide
            // 
            this.cmdHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdHide.BackColor = System.Drawing.SystemColors.Control;
            this.cmdHide.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdHide.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cmdHide.Location = new System.Drawing.Point(492, 3);
            this.cmdHide.Name = "cmdHide";
            this.cmdHide.Size = new System.Drawing.Size(23, 23);
            this.cmdHide.TabIndex = 2;
            this.cmdHide.Text = "-";
            this.cmdHide.Click += new System.EventHandler(this.cmdHide_Click);
            // 
            // lblNumber
            // 
            this.lblNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNumber.BackColor = System.Drawing.Color.Transparent;
            this.lblNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblNumber.Location = new System.Drawing.Point(3, 3);
            this.lblNumber.Name = "lblNumber";
            this.lblNumber.Size = new System.Drawing.Size(21, 81);
            this.lblNumber.TabIndex = 3;
            this.lblNumber.Text = "##";
            this.lblNumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lineBottom
            // 
            this.lineBottom.BackColor = System.Drawing.SystemColors.Control;
            this.lineBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lineBottom.Location = new System.Drawing.Point(0, 86);
            this.lineBottom.Name = "lineBottom";
            this.lineBottom.Size = new System.Drawing.Size(546, 1);
            this.lineBottom.TabIndex = 6;
            // 
            // lineLeft
            // 
            this.lineLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lineLeft.BackColor = System.Drawing.SystemColors.Control;
            this.lineLeft.Location = new System.Drawing.Point(27, 0);
            this.lineLeft.Name = "lineLeft";
            this.lineLeft.Size = new System.Drawing.Size(1, 95);
            this.lineLeft.TabIndex = 7;
            // 
            // cmbTaskType
            // 
            this.cmbTaskType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTaskType.Items.AddRange(new object[] {
            "Run Macro",
            "Export",
            "Print"});
            this.cmbTaskType.Location = new System.Drawing.Point(33, 3);
            this.cmbTaskType.Name = "cmbTaskType";
            this.cmbTaskType.Size = new System.Drawing.Size(84, 21);
            this.cmbTaskType.TabIndex = 8;
            this.cmbTaskType.SelectedIndexChanged += new System.EventHandler(this.cmbTaskType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Location = new System.Drawing.Point(120, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(1, 95);
            this.label1.TabIndex = 9;
            // 
            // cmdAdd
            // 
            this.cmdAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdAdd.BackColor = System.Drawing.SystemColors.Control;
            this.cmdAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cmdAdd.Location = new System.Drawing.Point(519, 3);
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.Size = new System.Drawing.Size(23, 23);
            this.cmdAdd.TabIndex = 10;
            this.cmdAdd.Text = "+";
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BackColor = System.Drawing.SystemColors.Control;
            this.label2.Location = new System.Drawing.Point(486, -7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(1, 95);
            this.label2.TabIndex = 11;
            // 
            // panelContainer
            // 
            this.panelContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
            this.panelContainer.BackColor = System.Drawing.Color.Transparent;
            this.panelContainer.Location = new System.Drawing.Point(126, 0);
            this.panelContainer.Name = "panelContainer";
            this.panelContainer.Size = new System.Drawing.Size(354, 81);
            this.panelContainer.TabIndex = 12;
            // 
            // TaskContainer
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.panelContainer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmdAdd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbTaskType);
            this.Controls.Add(this.lineLeft);
            this.Controls.Add(this.lineBottom);
            this.Controls.Add(this.lblNumber);
            this.Controls.Add(this.cmdHide);
            this.Name = "TaskContainer";
            this.Size = new System.Drawing.Size(546, 87);
            this.Load += new System.EventHandler(this.TaskContainer_Load);
            this.ResumeLayout(false);

		}
		#endregion
		
		#region Properties

		public int Number
		{
			get {return _number;}
			set 
			{
				_number = value;
				lblNumber.Text = _number.ToString();
			}
		}

		/// <summary>
		/// Changing SelectedIndex can raise SelectedIndexChanged and build an empty editor, which
		/// the Add call that follows then replaces with one bound to the task. A null value throws
		/// at GetType, and a task of any other type keeps the current editor.
		/// </summary>
		public Task TheTask
		{
			get {return _task;}
			set 
			{
				_task = value;

				if(_task.GetType() == typeof(PrintTask)) // PrintingTask
				{
					cmbTaskType.SelectedIndex = 2;
					
					AddPrintingTask(_task);
				}
				else if(_task.GetType() == typeof(Automate.Model.ExportTask)) // ExportTask
				{
					cmbTaskType.SelectedIndex = 1;

					AddExportTask(_task);
				}
				else if(_task.GetType() == typeof(MacroTask))
				{
					cmbTaskType.SelectedIndex = 0;

					AddRunMacroTask(_task); 
				}
		
			}
		}
		
		#endregion
		
		#region Methods

		/// <summary>
		/// Each Add method builds its editor, binds the task when one is given, then disposes and
		/// removes the old editor so the panel holds at most one control. Because of that rule,
		/// disposing only Controls[0] is enough. Last, it sizes the row to fit the new editor.
		/// </summary>
		private PrintingTask AddPrintingTask(Task task)
		{
			PrintingTask printTask = new PrintingTask();
			printTask.BackColor = Color.WhiteSmoke;

			if(task != null)
				printTask.Task = (PrintTask) task;
			
			if(panelContainer.Controls.Count > 0)
				panelContainer.Controls[0].Dispose();
			panelContainer.Controls.Clear();

			panelContainer.Controls.Add(printTask);
			this.Size = new Size(this.Width, printTask.Height +verticalOffset);

			return printTask;
		}

		private ExportTask AddExportTask(Task task)
		{
			ExportTask exportTask = new ExportTask();
			exportTask.BackColor = Color.WhiteSmoke;

			if(task != null)
				exportTask.Task = (Automate.Model.ExportTask) task;
					
			if(panelContainer.Controls.Count > 0)
				panelContainer.Controls[0].Dispose();
			panelContainer.Controls.Clear();
			panelContainer.Controls.Add(exportTask);
			this.Size = new Size(this.Width, exportTask.Height +verticalOffset);

			return exportTask;
		}

		private RunMacroTask AddRunMacroTask(Task task)
		{
			RunMacroTask macroTask = new RunMacroTask();
			macroTask.BackColor = Color.WhiteSmoke;

			if(task != null)
				macroTask.Task = (MacroTask) task;
			
			if(panelContainer.Controls.Count > 0)
				panelContainer.Controls[0].Dispose();
			panelContainer.Controls.Clear();
			panelContainer.Controls.Add(macroTask);
			this.Size = new Size(this.Width, macroTask.Height +verticalOffset);

			return macroTask;
		}

		/// <summary>
		/// Write-only. Passing true hides the "-" button.
		/// </summary>
		public bool HideRemoveBttn
		{
			set { cmdHide.Visible = !value; }
		}

		public bool FocusOnDisplay
		{
			get { return _focusOnDisplay; }
			set { _focusOnDisplay = value; }
		}
		#endregion
		
		#region event handling

		/// <summary>
		/// Reaches the owning FormTaskList by climbing exactly five parents, so the row must sit at
		/// that depth in the form's control tree or the cast fails.
		/// </summary>
		private void cmdHide_Click(object sender, System.EventArgs e)
		{
			tasklistForm = (FormTaskList)this.Parent.Parent.Parent.Parent.Parent;
			tasklistForm.RemoveTaskContainer(this);
		}

		private void TaskContainer_Load(object sender, System.EventArgs e)
		{	
			this.BackColor = Color.WhiteSmoke;
				
			foreach(Control control in panelContainer.Controls)
			{
				control.BackColor = Color.WhiteSmoke;
			}
		}

		/// <summary>
		/// Highlights the row and its editor while focus is inside; Leave restores the window
		/// colour.
		/// </summary>
		private void TaskContainer_Enter(object sender, EventArgs e)
		{
			this.BackColor = Color.WhiteSmoke;
			
			foreach(Control control in panelContainer.Controls)
			{
				control.BackColor = Color.WhiteSmoke;
			}
		}

		private void TaskContainer_Leave(object sender, EventArgs e)
		{
			this.BackColor = SystemColors.Window;

			foreach(Control control in panelContainer.Controls)
			{
				control.BackColor = SystemColors.Window;
			}
		}

		/// <summary>
		/// Hands this row to the form's AddTaskContainer, finding the form the same five-parent way
		/// as cmdHide_Click.
		/// </summary>
		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			tasklistForm = (FormTaskList)this.Parent.Parent.Parent.Parent.Parent;
			tasklistForm.AddTaskContainer(this);
		}

		/// <summary>
		/// Chooses a branch by the exact type of the single editor in panelContainer. It returns
		/// false when that editor's Save rejects its input, leaving the stored task unchanged. An
		/// empty panel throws on Controls[0].
		/// </summary>
		public bool SaveTask()
		{
			if(panelContainer.Controls[0].GetType() == typeof(PrintingTask))
			{
				PrintingTask printTask = ((PrintingTask)panelContainer.Controls[0]);
			
				if( !printTask.Save() )
					return false;
				
				this._task = printTask.Task;
			}
			else if(panelContainer.Controls[0].GetType() == typeof(ExportTask))
			{
				ExportTask exportTask = ((ExportTask)panelContainer.Controls[0]);
			
				if( !exportTask.Save() )
					return false;
				
				this._task = exportTask.Task;
			}
			else if(panelContainer.Controls[0].GetType() == typeof(RunMacroTask))
			{
				RunMacroTask macroTask = ((RunMacroTask)panelContainer.Controls[0]);
			
				if( !macroTask.Save() )
					return false;
				
				this._task = macroTask.Task;
			}

			return true;
		}

		/// <summary>
		/// Builds an empty editor for the chosen type, dropping whatever the previous editor held.
		/// Index -1 matches no case and changes nothing.
		/// </summary>
		private void cmbTaskType_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch(cmbTaskType.SelectedIndex)
			{
				case 0:
					AddRunMacroTask(null);
					break;
				case 1:
					AddExportTask(null);
					break;
				case 2:
					AddPrintingTask(null);
					break;
			}
		}

			#endregion
	}
}
