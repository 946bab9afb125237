/*
 * Edits the settings of an export task: a destination folder, a filename mask and a file format
 * picked from a list supplied by the Word controller. On Load the combo box is filled from that
 * list, and when Task was set beforehand the fields show that task's values. Save checks the
 * inputs and writes them back into the same task object, creating one when none was assigned, so
 * callers read Task after a successful Save.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;

using Automate.Model;

namespace Automate.UI
{
	public class ExportTask : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button cmdBrowse;
		private System.Windows.Forms.TextBox txtFolderPath;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogExport;
		private System.Windows.Forms.ComboBox comboFormat;
		private System.Windows.Forms.TextBox txtFilenameMask;
		/// <summary>
		/// Maps each format id to its display text; Load replaces it with the controller's table,
		/// so the empty table made in the constructor only holds until then.
		/// </summary>
		private Hashtable htExportFormats;

		/// <summary>
		/// The model task being edited; it must be assigned through Task before Load for its values
		/// to be shown, and Save fills it in place or creates it.
		/// </summary>
		private Automate.Model.ExportTask task = null;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExportTask()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Focus entering any child control tints the whole panel, and leaving restores the
			// window colour, which marks the active task panel.
			this.Enter += new System.EventHandler(ExportTask_Enter);
			this.Leave += new EventHandler(ExportTask_Leave);

			htExportFormats = new Hashtable();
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
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.txtFilenameMask = new System.Windows.Forms.TextBox();
			this.comboFormat = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cmdBrowse = new System.Windows.Forms.Button();
			this.txtFolderPath = new System.Windows.Forms.TextBox();
			this.folderBrowserDialogExport = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Location = new System.Drawing.Point(315, 57);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(27, 21);
			this.label4.TabIndex = 18;
			this.label4.Text = ".doc";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(3, 57);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(84, 21);
			this.label3.TabIndex = 17;
			this.label3.Text = "Filename Mask:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtFilenameMask
			// 
			this.txtFilenameMask.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFilenameMask.Location = new System.Drawing.Point(90, 57);
			this.txtFilenameMask.Name = "txtFilenameMask";
			this.txtFilenameMask.Size = new System.Drawing.Size(222, 20);
			this.txtFilenameMask.TabIndex = 16;
			this.txtFilenameMask.Text = "";
			// 
			// comboFormat
			// 
			this.comboFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboFormat.Location = new System.Drawing.Point(51, 27);
			this.comboFormat.Name = "comboFormat";
			this.comboFormat.Size = new System.Drawing.Size(150, 21);
			this.comboFormat.TabIndex = 15;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(3, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(45, 21);
			this.label1.TabIndex = 14;
			this.label1.Text = "Format:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(3, 3);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(45, 21);
			this.label2.TabIndex = 13;
			this.label2.Text = "Folder:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmdBrowse
			// 
			this.cmdBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdBrowse.Location = new System.Drawing.Point(279, 3);
			this.cmdBrowse.Name = "cmdBrowse";
			this.cmdBrowse.Size = new System.Drawing.Size(72, 23);
			this.cmdBrowse.TabIndex = 12;
			this.cmdBrowse.Text = "Browse ...";
			this.cmdBrowse.Click += new System.EventHandler(this.cmdBrowse_Click);
			// 
			// txtFolderPath
			// 
			this.txtFolderPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFolderPath.Location = new System.Drawing.Point(51, 3);
			this.txtFolderPath.Name = "txtFolderPath";
			this.txtFolderPath.Size = new System.Drawing.Size(225, 20);
			this.txtFolderPath.TabIndex = 11;
			this.txtFolderPath.Text = "";
			// 
			// ExportTask
			// 
			this.BackColor = SystemColors.Window;
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtFilenameMask);
			this.Controls.Add(this.comboFormat);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmdBrowse);
			this.Controls.Add(this.txtFolderPath);
			this.Name = "ExportTask";
			this.Size = new System.Drawing.Size(354, 81);
			this.Load += new System.EventHandler(this.ExportTask_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public Automate.Model.ExportTask Task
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

		private void ExportTask_Enter(object sender, EventArgs e)
		{
			this.BackColor = Color.WhiteSmoke;
		}

		private void ExportTask_Leave(object sender, EventArgs e)
		{
			this.BackColor = SystemColors.Window;
		}

		private void ExportTask_Load(object sender, System.EventArgs e)
		{
			//get the list of formats from the smart controller
			htExportFormats = IxneLia.SharedCodeCS.Util.IxneLiaApplication.WordController.getFileFormats();

			//populate combo box
			foreach(int id in htExportFormats.Keys)
			{
				// Hashtable enumeration order is unspecified, so the combo lists formats in the
				// table's key order, not sorted by id or text.
				ExportFormat f = new ExportFormat();
				f.id = id;
				f.text = (string) htExportFormats[id];
				comboFormat.Items.Add(f);
			}

			//check if we are displaying settings for an existing task
			if(task!=null)
			{
				txtFolderPath.Text = task.DestinationDirectory;
				txtFilenameMask.Text = task.FilenameTemplate;

				//select appropriate item in the combobox
				foreach(ExportFormat f in comboFormat.Items)
				{
					// Hashtable keys are distinct, so at most one item matches; when none matches
					// the stored format, nothing is selected and Save refuses until the user picks
					// one.
					if(f.id == task.WordFormat)
					{
						comboFormat.SelectedItem = f;
					}
				}
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Returns false and leaves the task untouched when the folder is empty or missing or no
		/// format is chosen; otherwise writes to the assigned task or a new one.
		/// </summary>
		public bool Save()
		{
			bool success = true;
			if(txtFolderPath.Text=="")
			{
				MessageBox.Show("Please enter a valid folder for Export.", "Export Folder missing.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			//check to see if the folder exists
			if(!Directory.Exists(txtFolderPath.Text))
			{
				MessageBox.Show("The folder you specified for Export does not exist.  Please enter a valid folder.", "Export Folder not found.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if(comboFormat.SelectedItem==null)
			{
				MessageBox.Show("Please choose a format for Export.", "Export Format missing.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			//check for whether we are updating an existing task
			if(task==null)
			{
				task = new Automate.Model.ExportTask();
			}

			task.DestinationDirectory = txtFolderPath.Text;
			// Task returns the same field, so after the null check above these lines all write to
			// one object.
			Task.FilenameTemplate = txtFilenameMask.Text;
			// The cast holds because Load fills the combo only with ExportFormat items.
			ExportFormat f = (ExportFormat) comboFormat.SelectedItem;
			Task.WordFormat = f.id;
			return success;
		}
		#endregion

		#region private utility methods
		
		private void OpenFolderBrowser()
		{
			DialogResult result = folderBrowserDialogExport.ShowDialog();

			// Cancelling the dialog keeps whatever path was already typed.
			if(result==DialogResult.OK)
			{
				txtFolderPath.Text = folderBrowserDialogExport.SelectedPath;
			}
		}

		#endregion

		#region definition of a class to hold export format information
		/// <summary>
		/// Combo box item pairing a format id with its name; ToString supplies the text the
		/// ComboBox displays, while id is what gets compared and saved.
		/// </summary>
		public class ExportFormat
		{
			public int id;
			public string text;
			public ExportFormat()
			{
				this.id = 0;
				this.text = "";
			}

			public override string ToString()
			{
				return text;
			}
		}
		#endregion

		#region event handlers
		private void cmdBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFolderBrowser();
		}
		#endregion
	}
}
