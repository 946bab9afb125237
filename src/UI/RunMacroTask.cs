/*
 * Edits the macro name of one MacroTask inside a task row. A caller may assign Task before the
 * control loads, so that the Load handler copies its MacroName into the text box. Save later
 * checks the box and writes the text back, creating a MacroTask when none was assigned. Enter and
 * Leave swap the background colour to show which editor has focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Automate.Model;

namespace Automate.UI
{
	/// <summary>
	/// Summary description for RunMacroTask.
	/// </summary>
	public class RunMacroTask : System.Windows.Forms.UserControl
	{
		#region Member Variables
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtMacroName;
		private Automate.Model.MacroTask task;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructor
		public RunMacroTask()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.Enter += new EventHandler(RunMacroTask_Enter);
			this.Leave += new EventHandler(RunMacroTask_Leave);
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
            this.label2 = new System.Windows.Forms.Label();
            this.txtMacroName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 21);
            this.label2.TabIndex = 15;
            this.label2.Text = "Macro:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtMacroName
            // 
            this.txtMacroName.Location = new System.Drawing.Point(45, 3);
            this.txtMacroName.Name = "txtMacroName";
            this.txtMacroName.Size = new System.Drawing.Size(201, 20);
            this.txtMacroName.TabIndex = 16;
            this.txtMacroName.Text = "";
            // 
            // RunMacroTask
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.txtMacroName);
            this.Controls.Add(this.label2);
            this.Name = "RunMacroTask";
            this.Size = new System.Drawing.Size(354, 27);
            this.Load += new System.EventHandler(this.RunMacroTask_Load);
            this.ResumeLayout(false);

		}
		#endregion
		
		#region Properties

		public Automate.Model.MacroTask Task
		{
			get { return task; }
			set { task = value; }
		}

		#endregion
		
		#region Event Handlers

		private void RunMacroTask_Enter(object sender, EventArgs e)
		{
			this.BackColor = Color.WhiteSmoke;
		}

		private void RunMacroTask_Leave(object sender, EventArgs e)
		{
			this.BackColor = SystemColors.Window;
		}

		/// <summary>
		/// Load runs once, when the control is first shown, so a Task assigned after that is not
		/// copied into the box.
		/// </summary>
		private void RunMacroTask_Load(object sender, EventArgs e)
		{
			if(task != null)
			{
				txtMacroName.Text = task.MacroName;
			}
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// Warns the user and returns false when the box is empty, though text of spaces only
		/// passes. On success Task is non-null and holds the typed name, which the owning row reads
		/// back once Save returns true.
		/// </summary>
		public bool Save()
		{
			bool success = true;

			if(txtMacroName.Text == "")
			{
				MessageBox.Show("Please enter a valid Macro name.", "Macro missing.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			
			if(task == null)
				task = new MacroTask();

			task.MacroName = txtMacroName.Text;
			

			return success;
		}
		#endregion
	}
}
