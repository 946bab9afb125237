/*
 * A user control pairs a checkbox with a thin sunken label docked along its top edge as a divider
 * line. Callers read and set the checkbox's text and checked state, and show or hide the divider,
 * through three properties that forward directly to the child controls.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IxneLia.SharedCode;

namespace Automate.UI {
	/// <summary>
	/// Summary description for CheckboxIndented.
	/// </summary>
	public class CheckboxIndented : System.Windows.Forms.UserControl {
		public System.Windows.Forms.CheckBox checkBox;
		private System.Windows.Forms.Label lblTopDivider;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CheckboxIndented() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container only when disposing is true, then lets the base class
		/// release the child controls.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null )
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
		private void InitializeComponent() {
			this.checkBox = new System.Windows.Forms.CheckBox();
			this.lblTopDivider = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// checkBox
			// 
			this.checkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.checkBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox.Location = new System.Drawing.Point(6, 3);
			this.checkBox.Name = "checkBox";
			this.checkBox.Size = new System.Drawing.Size(84, 24);
			this.checkBox.TabIndex = 3;
			this.checkBox.Text = "Text Here";
			// 
			// lblTopDivider
			// 
			this.lblTopDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblTopDivider.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTopDivider.Location = new System.Drawing.Point(0, 0);
			this.lblTopDivider.Name = "lblTopDivider";
			this.lblTopDivider.Size = new System.Drawing.Size(90, 2);
			this.lblTopDivider.TabIndex = 22;
			this.lblTopDivider.Text = "Label1";
			// 
			// CheckboxIndented
			// 
			this.Controls.Add(this.lblTopDivider);
			this.Controls.Add(this.checkBox);
			this.Name = "CheckboxIndented";
			this.Size = new System.Drawing.Size(90, 27);
			this.ResumeLayout(false);

		}
		#endregion

		public string CheckBoxText {
			get { return this.checkBox.Text; }
			set { this.checkBox.Text = value; }
		}
		public bool Checked {
			get { return this.checkBox.Checked; }
			set { this.checkBox.Checked = value; }
		}
		/// <summary>
		/// Hiding the divider leaves the checkbox where it is.
		/// </summary>
		public bool ShowTopDivider {
			get { return this.lblTopDivider.Visible; }
			set { this.lblTopDivider.Visible = value; }
		}
	}
}
