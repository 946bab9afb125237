/*
 * The constructor overwrites the designer's placeholder texts with Application.ProductName and
 * IxneLiaApplication.AppVersion. The picture shows this form's Icon, which InitializeComponent
 * loads from FormMain's resources.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using IxneLia.SharedCodeCS.Util;

namespace Automate.UI.Forms
{
  /// <summary>
  /// Help -> About: the product name, version and icon.
  /// </summary>
  public class FormAbout : System.Windows.Forms.Form
  {
    private System.Windows.Forms.PictureBox pictureIcon;
    private System.Windows.Forms.Label lblProduct;
    private System.Windows.Forms.Label lblVersion;
    private System.Windows.Forms.Button cmdOK;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public FormAbout()
    {
      InitializeComponent();

      lblProduct.Text = Application.ProductName;
      lblVersion.Text = "Version " + IxneLiaApplication.AppVersion;
      // ToBitmap uses the Icon that InitializeComponent has just set, so this line must stay after
      // that call.
      pictureIcon.Image = this.Icon.ToBitmap();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      // The icon is the main window's, read from its resources.
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Automate.UI.FormMain));
      this.pictureIcon = new System.Windows.Forms.PictureBox();
      this.lblProduct = new System.Windows.Forms.Label();
      this.lblVersion = new System.Windows.Forms.Label();
      this.cmdOK = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
      this.SuspendLayout();
      //
      // pictureIcon
      //
      this.pictureIcon.Location = new System.Drawing.Point(16, 16);
      this.pictureIcon.Name = "pictureIcon";
      this.pictureIcon.Size = new System.Drawing.Size(32, 32);
      this.pictureIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureIcon.TabIndex = 0;
      this.pictureIcon.TabStop = false;
      //
      // lblProduct
      //
      this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
      this.lblProduct.Location = new System.Drawing.Point(64, 16);
      this.lblProduct.Name = "lblProduct";
      this.lblProduct.Size = new System.Drawing.Size(200, 20);
      this.lblProduct.TabIndex = 1;
      this.lblProduct.Text = "Automate 2";
      //
      // lblVersion
      //
      this.lblVersion.Location = new System.Drawing.Point(64, 40);
      this.lblVersion.Name = "lblVersion";
      this.lblVersion.Size = new System.Drawing.Size(200, 16);
      this.lblVersion.TabIndex = 2;
      this.lblVersion.Text = "Version";
      //
      // cmdOK
      //
      this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.cmdOK.Location = new System.Drawing.Point(190, 72);
      this.cmdOK.Name = "cmdOK";
      this.cmdOK.Size = new System.Drawing.Size(75, 23);
      this.cmdOK.TabIndex = 3;
      this.cmdOK.Text = "OK";
      //
      // FormAbout
      //
      this.AcceptButton = this.cmdOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.cmdOK;
      this.ClientSize = new System.Drawing.Size(280, 106);
      this.Controls.Add(this.cmdOK);
      this.Controls.Add(this.lblVersion);
      this.Controls.Add(this.lblProduct);
      this.Controls.Add(this.pictureIcon);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormAbout";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "About Automate";
      ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
