/*
 * Draws a one-line title bar: a label inside two nested panels, with a single close button docked
 * to the right. The inner panel sits 1 pixel inside the outer one on every side (199x22 inside
 * 201x24), so the outer panel's dark colour shows as a border. Clicking the button raises
 * CloseBttnClicked, and Title reads or sets the label text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Automate.UI
{
	public class PanelTitle : System.Windows.Forms.UserControl
	{
		#region class member variables

		private System.Windows.Forms.Panel panelOutter;
		internal System.Windows.Forms.ImageList imglistConsoleToolbarClose;
		private System.Windows.Forms.Panel panelInner;
		private System.Windows.Forms.Label lblTitle;
		internal System.Windows.Forms.ToolBarButton toolbarBttnConsoleClose;
		private System.Windows.Forms.Panel panelToolBarClose;
		private System.Windows.Forms.ToolBar toolbarCloseBttn;
		private System.Windows.Forms.ToolBarButton toolBarBttnClose;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		#region constructors and Dispose
		public PanelTitle()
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
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PanelTitle));
			this.panelOutter = new System.Windows.Forms.Panel();
			this.panelInner = new System.Windows.Forms.Panel();
			this.panelToolBarClose = new System.Windows.Forms.Panel();
			this.toolbarCloseBttn = new System.Windows.Forms.ToolBar();
			this.toolBarBttnClose = new System.Windows.Forms.ToolBarButton();
			this.imglistConsoleToolbarClose = new System.Windows.Forms.ImageList(this.components);
			this.lblTitle = new System.Windows.Forms.Label();
			this.toolbarBttnConsoleClose = new System.Windows.Forms.ToolBarButton();
			this.panelOutter.SuspendLayout();
			this.panelInner.SuspendLayout();
			this.panelToolBarClose.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelOutter
			// 
			this.panelOutter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelOutter.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelOutter.Controls.Add(this.panelInner);
			this.panelOutter.Location = new System.Drawing.Point(3, 0);
			this.panelOutter.Name = "panelOutter";
			this.panelOutter.Size = new System.Drawing.Size(201, 24);
			this.panelOutter.TabIndex = 0;
			// 
			// panelInner
			// 
			this.panelInner.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelInner.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.panelInner.Controls.Add(this.panelToolBarClose);
			this.panelInner.Controls.Add(this.lblTitle);
			this.panelInner.Location = new System.Drawing.Point(1, 1);
			this.panelInner.Name = "panelInner";
			this.panelInner.Size = new System.Drawing.Size(199, 22);
			this.panelInner.TabIndex = 0;
			// 
			// panelToolBarClose
			// 
			this.panelToolBarClose.Controls.Add(this.toolbarCloseBttn);
			this.panelToolBarClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelToolBarClose.Location = new System.Drawing.Point(176, 0);
			this.panelToolBarClose.Name = "panelToolBarClose";
			this.panelToolBarClose.Size = new System.Drawing.Size(23, 22);
			this.panelToolBarClose.TabIndex = 1;
			// 
			// toolbarCloseBttn
			// 
			this.toolbarCloseBttn.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolbarCloseBttn.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																								this.toolBarBttnClose});
			this.toolbarCloseBttn.ButtonSize = new System.Drawing.Size(12, 12);
			this.toolbarCloseBttn.Divider = false;
			this.toolbarCloseBttn.Dock = System.Windows.Forms.DockStyle.None;
			this.toolbarCloseBttn.DropDownArrows = true;
			this.toolbarCloseBttn.ImageList = this.imglistConsoleToolbarClose;
			this.toolbarCloseBttn.Location = new System.Drawing.Point(0, 0);
			this.toolbarCloseBttn.Name = "toolbarCloseBttn";
			this.toolbarCloseBttn.ShowToolTips = true;
			this.toolbarCloseBttn.Size = new System.Drawing.Size(23, 26);
			this.toolbarCloseBttn.TabIndex = 0;
			this.toolbarCloseBttn.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolbarCloseBttn_ButtonClick);
			// 
			// toolBarBttnClose
			// 
			this.toolBarBttnClose.ImageIndex = 0;
			this.toolBarBttnClose.ToolTipText = "Close";
			// 
			// imglistConsoleToolbarClose
			// 
			this.imglistConsoleToolbarClose.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imglistConsoleToolbarClose.ImageSize = new System.Drawing.Size(16, 16);
			this.imglistConsoleToolbarClose.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglistConsoleToolbarClose.ImageStream")));
			this.imglistConsoleToolbarClose.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lblTitle
			// 
			this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(159, 21);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Title Here";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolbarBttnConsoleClose
			// 
			this.toolbarBttnConsoleClose.ImageIndex = 0;
			this.toolbarBttnConsoleClose.ToolTipText = "Hide Console";
			// 
			// PanelTitle
			// 
			this.Controls.Add(this.panelOutter);
			this.Name = "PanelTitle";
			this.Size = new System.Drawing.Size(207, 24);
			this.panelOutter.ResumeLayout(false);
			this.panelInner.ResumeLayout(false);
			this.panelToolBarClose.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region event handler delegates

		public delegate void CloseBttnClickedEventHandler(object sender, EventArgs e);

		#endregion

		#region events

		public event CloseBttnClickedEventHandler CloseBttnClicked;
		protected virtual void OnCloseBttnClicked(EventArgs e)
		{ 
			// With no subscribers the click is ignored; a subclass can override this to act before
			// or instead of raising the event.
			if (CloseBttnClicked != null) 
				CloseBttnClicked(this, e); 
		}

		#endregion

		#region eventhandlers
		private void toolbarCloseBttn_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The toolbar's ToolBarButtonClickEventArgs is passed on typed as EventArgs, so
			// handlers must cast it to see which toolbar button was hit.
			OnCloseBttnClicked(e);
		}

		#endregion

		#region properties

		/// <summary>
		/// Setting this replaces the placeholder text the label gets at design time.
		/// </summary>
		public string Title
		{
			get
			{
				return lblTitle.Text;
			}
			set
			{
				lblTitle.Text = value;
			}
		}
		#endregion


	}
	
}
