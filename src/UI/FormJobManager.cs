/*
 * Each button handler follows the same order: read the selection from downloadJobsList1, run a
 * modal FormDownloadJob or a confirmation, change AutomateClient.DownloadJobManager, call
 * saveToPersistence, then LoadDownloadJobs so the grid shows the new state. New hands the dialog a
 * null job, and Edit hands it a clone. On OK, the handler takes back whatever JobToEdit then
 * holds. cmdClose carries DialogResult.Cancel and is the CancelButton, so Escape presses it too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Automate.Model;
using IxneLia.SharedCodeCS.Util;

namespace Automate.UI
{
  /// <summary>
  /// Tools -> Configure Download Jobs: lists the download jobs and creates, edits and deletes
  /// them. It is the only place where a new download job is created. Every change is saved at
  /// once; the main window's list follows DownloadJobManager.Changed by itself.
  /// </summary>
  public class FormJobManager : System.Windows.Forms.Form
  {
    /// <summary>
    /// Edit and Delete read SelectedDownloadJob from this list and do nothing when it is null.
    /// </summary>
    private Automate.UI.DownloadJobsList downloadJobsList1;
    private System.Windows.Forms.Button cmdNew;
    private System.Windows.Forms.Button cmdEdit;
    private System.Windows.Forms.Button cmdDelete;
    private System.Windows.Forms.Button cmdClose;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public FormJobManager()
    {
      // InitializeComponent creates downloadJobsList1, so the CloseBttnClicked handler can only be
      // attached after this call.
      InitializeComponent();

      // The list's own close button closes the dialog.
      downloadJobsList1.CloseBttnClicked += new DownloadJobsList.CloseBttnClickedEventHandler(downloadJobsList1_CloseBttnClicked);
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
      this.downloadJobsList1 = new Automate.UI.DownloadJobsList();
      this.cmdNew = new System.Windows.Forms.Button();
      this.cmdEdit = new System.Windows.Forms.Button();
      this.cmdDelete = new System.Windows.Forms.Button();
      this.cmdClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // downloadJobsList1
      //
      this.downloadJobsList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.downloadJobsList1.Location = new System.Drawing.Point(8, 8);
      this.downloadJobsList1.Name = "downloadJobsList1";
      this.downloadJobsList1.Size = new System.Drawing.Size(580, 284);
      this.downloadJobsList1.TabIndex = 0;
      //
      // cmdNew
      //
      this.cmdNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmdNew.Location = new System.Drawing.Point(598, 35);
      this.cmdNew.Name = "cmdNew";
      this.cmdNew.Size = new System.Drawing.Size(80, 23);
      this.cmdNew.TabIndex = 1;
      this.cmdNew.Text = "&New...";
      this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
      //
      // cmdEdit
      //
      this.cmdEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmdEdit.Location = new System.Drawing.Point(598, 65);
      this.cmdEdit.Name = "cmdEdit";
      this.cmdEdit.Size = new System.Drawing.Size(80, 23);
      this.cmdEdit.TabIndex = 2;
      this.cmdEdit.Text = "&Edit...";
      this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
      //
      // cmdDelete
      //
      this.cmdDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmdDelete.Location = new System.Drawing.Point(598, 95);
      this.cmdDelete.Name = "cmdDelete";
      this.cmdDelete.Size = new System.Drawing.Size(80, 23);
      this.cmdDelete.TabIndex = 3;
      this.cmdDelete.Text = "&Delete";
      this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
      //
      // cmdClose
      //
      this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cmdClose.Location = new System.Drawing.Point(598, 269);
      this.cmdClose.Name = "cmdClose";
      this.cmdClose.Size = new System.Drawing.Size(80, 23);
      this.cmdClose.TabIndex = 4;
      this.cmdClose.Text = "&Close";
      //
      // FormJobManager
      //
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.cmdClose;
      this.ClientSize = new System.Drawing.Size(686, 300);
      this.Controls.Add(this.cmdClose);
      this.Controls.Add(this.cmdDelete);
      this.Controls.Add(this.cmdEdit);
      this.Controls.Add(this.cmdNew);
      this.Controls.Add(this.downloadJobsList1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(400, 200);
      this.Name = "FormJobManager";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Configure Download Jobs";
      this.ResumeLayout(false);
    }
    #endregion

    private void downloadJobsList1_CloseBttnClicked(object sender, EventArgs e)
    {
      this.Close();
    }

    private void cmdNew_Click(object sender, System.EventArgs e)
    {
      FormDownloadJob frmDownloadJob = new FormDownloadJob();
      // A null JobToEdit is what New passes; on OK the job read back from JobToEdit is added as it
      // is.
      frmDownloadJob.JobToEdit = null;
      if (frmDownloadJob.ShowDialog() == DialogResult.OK)
      {
        AutomateClient.DownloadJobManager.addDownloadJob(frmDownloadJob.JobToEdit);
        // Saved right after the add, so the stored jobs match the manager before the grid reloads
        // from it.
        AutomateClient.DownloadJobManager.saveToPersistence();
        downloadJobsList1.LoadDownloadJobs();
      }
      // Disposed by hand because a form shown with ShowDialog is only hidden, not disposed, when
      // it closes.
      frmDownloadJob.Dispose();
    }

    /// <summary>
    /// As FormMain.mnuJobEdit_Click: the edit is made on a clone, so a cancelled dialog leaves
    /// the stored job unchanged.
    /// </summary>
    private void cmdEdit_Click(object sender, System.EventArgs e)
    {
      DownloadJob oldDownloadJob = downloadJobsList1.SelectedDownloadJob;
      if (oldDownloadJob == null)
      {
        return;
      }

      FormDownloadJob frmDownloadJob = new FormDownloadJob();
      frmDownloadJob.JobToEdit = (DownloadJob)oldDownloadJob.Clone();
      if (frmDownloadJob.ShowDialog() == DialogResult.OK)
      {
        // The original object is passed as the entry to replace and the edited clone as its new
        // value.
        AutomateClient.DownloadJobManager.replaceDownloadJob(oldDownloadJob, frmDownloadJob.JobToEdit);
        AutomateClient.DownloadJobManager.saveToPersistence();
        downloadJobsList1.LoadDownloadJobs();
      }
      frmDownloadJob.Dispose();
    }

    /// <summary>
    /// As FormMain.mnuJobRemove_Click: asks first, and shows an unexpected error.
    /// </summary>
    private void cmdDelete_Click(object sender, System.EventArgs e)
    {
      DownloadJob dj = downloadJobsList1.SelectedDownloadJob;
      if (dj == null)
      {
        return;
      }

      // The try covers the removal and the save alike, so a failure in either is shown in
      // DisplayError's dialog, owned by this form, instead of leaving the click handler.
      try
      {
        // Button2 makes No the default, so pressing Enter does not delete.
        DialogResult msgRes = MessageBox.Show("Are you sure you want to delete Download Job '" + dj.Name + "'?",
          "Delete Download Job?",
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button2);
        if (msgRes == DialogResult.Yes)
        {
          AutomateClient.DownloadJobManager.removeDownloadJob(dj);
          AutomateClient.DownloadJobManager.saveToPersistence();
          downloadJobsList1.LoadDownloadJobs();
        }
      }
      catch (Exception ex)
      {
        IxneLia.SharedCode.ErrorHandling.DisplayError.ShowError("Automate",
          IxneLiaApplication.AppVersion,
          "Unexpected Error while Deleting Download Job",
          ex.Message,
          ex,
          this);
      }
    }
  }
}
