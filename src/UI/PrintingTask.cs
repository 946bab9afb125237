/*
 * Edits a print task's settings: the target printer, whether to print a cover sheet from a Word
 * template, and whether to print a results summary. Load lists the printers reported by the
 * Windows utility and marks the one Word is using as default. It then copies an assigned Task into
 * the controls. Toggling the cover sheet box enables and fills or clears the template path. Save
 * validates the template and printer choice and writes everything into the same task object,
 * creating one if none was assigned.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;
using Automate.Model;

namespace Automate.UI
{
	public class PrintingTask : System.Windows.Forms.UserControl
	{
		#region definition of a class to hold information about a printer
		/// <summary>
		/// Combo box item for one printer; ToString shows the name with " (Default)" appended when
		/// isDefault is set, so a printer named "Office" shows as "Office (Default)".
		/// </summary>
		public class Printer
		{
			public string name;
			public bool	isDefault;

			public Printer()
			{
				this.name = "";
				this.isDefault = false;
			}

			public Printer(string name, bool isDefault)
			{
				this.name = name;
				this.isDefault = isDefault;
			}

			public override string ToString()
			{
				string s = name;
				if(isDefault)
				{
					s += " (Default)";
				}
				return s;
			}
		}
		#endregion
		#region class member variables

		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button cmdBrowse;
		private System.Windows.Forms.OpenFileDialog openFileDialogCoverSheet;
		private System.Windows.Forms.CheckBox checkBoxCoverSheet;
		private System.Windows.Forms.CheckBox checkBoxSummary;
		private System.Windows.Forms.TextBox txtCoverSheetPath;
		private System.Windows.Forms.Label lblCoverSheetTemplate;
		private System.Windows.Forms.ComboBox comboPrinterNames;

		/// <summary>
		/// Model task being edited; set it through Task before Load so its values appear, and Save
		/// fills it in place or creates it.
		/// </summary>
		private PrintTask task = null;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion


		#region constructors and Dispose
		public PrintingTask()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			this.Enter += new System.EventHandler(PrintingTask_Enter);
			this.Leave += new EventHandler(PrintingTask_Leave);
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

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label2 = new System.Windows.Forms.Label();
			this.checkBoxCoverSheet = new System.Windows.Forms.CheckBox();
			this.checkBoxSummary = new System.Windows.Forms.CheckBox();
			this.lblCoverSheetTemplate = new System.Windows.Forms.Label();
			this.cmdBrowse = new System.Windows.Forms.Button();
			this.txtCoverSheetPath = new System.Windows.Forms.TextBox();
			this.openFileDialogCoverSheet = new System.Windows.Forms.OpenFileDialog();
			this.comboPrinterNames = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(3, 3);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(42, 21);
			this.label2.TabIndex = 14;
			this.label2.Text = "Printer:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// checkBoxCoverSheet
			// 
			this.checkBoxCoverSheet.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxCoverSheet.Location = new System.Drawing.Point(6, 33);
			this.checkBoxCoverSheet.Name = "checkBoxCoverSheet";
			this.checkBoxCoverSheet.Size = new System.Drawing.Size(339, 21);
			this.checkBoxCoverSheet.TabIndex = 16;
			this.checkBoxCoverSheet.Text = "Print a cover sheet at the start of the task list.";
			this.checkBoxCoverSheet.CheckedChanged += new System.EventHandler(this.checkBoxCoverSheet_CheckedChanged);
			// 
			// checkBoxSummary
			// 
			this.checkBoxSummary.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxSummary.Location = new System.Drawing.Point(6, 81);
			this.checkBoxSummary.Name = "checkBoxSummary";
			this.checkBoxSummary.Size = new System.Drawing.Size(339, 21);
			this.checkBoxSummary.TabIndex = 17;
			this.checkBoxSummary.Text = "Print a results summary at the end of the task list.";
			// 
			// lblCoverSheetTemplate
			// 
			this.lblCoverSheetTemplate.BackColor = System.Drawing.Color.Transparent;
			this.lblCoverSheetTemplate.Enabled = false;
			this.lblCoverSheetTemplate.Location = new System.Drawing.Point(21, 54);
			this.lblCoverSheetTemplate.Name = "lblCoverSheetTemplate";
			this.lblCoverSheetTemplate.Size = new System.Drawing.Size(57, 21);
			this.lblCoverSheetTemplate.TabIndex = 23;
			this.lblCoverSheetTemplate.Text = "Template:";
			this.lblCoverSheetTemplate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmdBrowse
			// 
			this.cmdBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdBrowse.Enabled = false;
			this.cmdBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdBrowse.Location = new System.Drawing.Point(273, 54);
			this.cmdBrowse.Name = "cmdBrowse";
			this.cmdBrowse.Size = new System.Drawing.Size(72, 23);
			this.cmdBrowse.TabIndex = 22;
			this.cmdBrowse.Text = "Browse ...";
			this.cmdBrowse.Click += new System.EventHandler(this.cmdBrowse_Click);
			// 
			// txtCoverSheetPath
			// 
			this.txtCoverSheetPath.Enabled = false;
			this.txtCoverSheetPath.Location = new System.Drawing.Point(78, 54);
			this.txtCoverSheetPath.Name = "txtCoverSheetPath";
			this.txtCoverSheetPath.Size = new System.Drawing.Size(189, 20);
			this.txtCoverSheetPath.TabIndex = 21;
			this.txtCoverSheetPath.Text = "";
			// 
			// openFileDialogCoverSheet
			// 
			this.openFileDialogCoverSheet.DefaultExt = "*.dot";
			this.openFileDialogCoverSheet.Filter = "MS Word Template (*.dot)|*dot";
			this.openFileDialogCoverSheet.Title = "Select a Cover Sheet Template";
			// 
			// comboPrinterNames
			// 
			this.comboPrinterNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboPrinterNames.Location = new System.Drawing.Point(48, 3);
			this.comboPrinterNames.Name = "comboPrinterNames";
			this.comboPrinterNames.Size = new System.Drawing.Size(222, 21);
			this.comboPrinterNames.TabIndex = 24;
			// 
			// PrintingTask
			// 
			this.BackColor = SystemColors.Window;
			this.Controls.Add(this.comboPrinterNames);
			this.Controls.Add(this.lblCoverSheetTemplate);
			this.Controls.Add(this.cmdBrowse);
			this.Controls.Add(this.txtCoverSheetPath);
			this.Controls.Add(this.checkBoxSummary);
			this.Controls.Add(this.checkBoxCoverSheet);
			this.Controls.Add(this.label2);
			this.Name = "PrintingTask";
			this.Size = new System.Drawing.Size(354, 105);
			this.Load += new System.EventHandler(this.PrintingTask_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public Automate.Model.PrintTask Task
		{
			get
			{
				return task;
			}
			set
			{
				task = value;
			}
		}

		#region event processing methods

		private void PrintingTask_Enter(object sender, EventArgs e)
		{
			this.BackColor = Color.WhiteSmoke;
		}

		private void PrintingTask_Leave(object sender, EventArgs e)
		{
			this.BackColor = SystemColors.Window;
		}

		private void PrintingTask_Load(object sender, System.EventArgs e)
		{
			ArrayList printerList = WindowsUtil.getPrinterNames();
			Printer printer;
			foreach(string p in printerList)
			{
				printer = new Printer();
				printer.name = p;
				// This is a prefix match against Word's active printer string, which may carry
				// text after the name. More than one entry is marked if one printer name is a
				// prefix of another.
				if(IxneLiaApplication.WordController.getActivePrinter().StartsWith(p))
				{
					printer.isDefault = true;
				}
				comboPrinterNames.Items.Add(printer);
			}

			if(task!=null)
			{
				//we are displaying an existing command object
				bool found = false;
				foreach(Printer pr in comboPrinterNames.Items)
				{
					// Exact name match, unlike the prefix test used above to mark the default.
					if(pr.name==task.PrinterName)
					{
						comboPrinterNames.SelectedItem = pr;
						found = true;
					}
				}
				// When the stored printer is no longer listed, the first entry, if any, is selected.
				if(!found && comboPrinterNames.Items.Count > 0)
				{
					comboPrinterNames.SelectedIndex = 0;
				}
				// Checking the box fires CheckedChanged, which enables the template fields and may
				// fill in the default template path. The lines below then overwrite that path, so
				// this order must stay. Setting false when the box is already unchecked fires
				// nothing.
				checkBoxCoverSheet.Checked = Task.PrintCoverSheet;
				checkBoxSummary.Checked = Task.PrintSummary;

				//check to see if the cover sheet file is there; if not clear the field
				if(File.Exists(Task.CoverSheet))
				{
					txtCoverSheetPath.Text = Task.CoverSheet;
				}
				else
				{
					txtCoverSheetPath.Text = "";
				}
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// The template is checked only when the cover sheet box is checked. Its failures and a
		/// missing printer return false before the task is created or changed.
		/// </summary>
		public bool Save()
		{
			bool success = true;
			//make sure a cover sheet template was specified
			if(checkBoxCoverSheet.Checked && txtCoverSheetPath.Text=="")
			{
				MessageBox.Show("Please enter a valid cover sheet template.", "Cover Sheet template.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			//make sure the cover sheet template specified exists
			if(checkBoxCoverSheet.Checked && !File.Exists(txtCoverSheetPath.Text))
			{
				MessageBox.Show("The coversheet template you have specified does not exist.  Please enter a valid cover sheet template.", "Cover Sheet not found.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if(comboPrinterNames.SelectedItem==null)
			{
				MessageBox.Show("Please choose a printer.", "Printer missing.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			//check for whether we are updating an existing task
			if(task==null)
			{
				task = new PrintTask();
			}

			// The cast holds because Load adds only Printer items.
			Printer p = (Printer) comboPrinterNames.SelectedItem;
			task.PrinterName = p.name;
			Task.PrintCoverSheet = checkBoxCoverSheet.Checked;
			// The path is saved as shown even when the cover sheet is off. Unchecking clears it,
			// but Load can put an existing template into the field while the box stays unchecked.
			Task.CoverSheet = txtCoverSheetPath.Text;
			Task.PrintSummary = checkBoxSummary.Checked;

			return success;
		}
		#endregion

		#region private utility methods
		private void openOpenFileDialog()
		{
			// Each opening starts in the application's base folder, the same folder the default
			// template path points to.
			openFileDialogCoverSheet.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
			DialogResult result = openFileDialogCoverSheet.ShowDialog();

			if(result==DialogResult.OK)
			{
				txtCoverSheetPath.Text = openFileDialogCoverSheet.FileName;
			}
		}

		#endregion
		#region event handlers
		private void cmdBrowse_Click(object sender, System.EventArgs e)
		{
			openOpenFileDialog();
		}

		/// <summary>
		/// The label, text box and button follow the checkbox together. Checking with an empty path
		/// fills in CoverSheet.dot in the application folder. Unchecking clears the path, so
		/// re-checking later brings back that default rather than the earlier choice.
		/// </summary>
		private void checkBoxCoverSheet_CheckedChanged(object sender, System.EventArgs e)
		{
			lblCoverSheetTemplate.Enabled = checkBoxCoverSheet.Checked;
			txtCoverSheetPath.Enabled = checkBoxCoverSheet.Checked;
			cmdBrowse.Enabled = checkBoxCoverSheet.Checked;
			if(checkBoxCoverSheet.Checked)
			{
				if(txtCoverSheetPath.Text=="")
				{
					txtCoverSheetPath.Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CoverSheet.dot");
				}
			}
			else
			{
				txtCoverSheetPath.Text = "";
			}
		}
		#endregion
	}
}
