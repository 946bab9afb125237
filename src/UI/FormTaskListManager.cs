/*
 * New, Edit and Delete each act on the selection of taskListListing1 and then on
 * AutomateClient.TaskListManager, in the order change, saveToPersistence, LoadTaskLists. Edit also
 * walks AutomateClient.DownloadJobManager, because jobs hold task list objects, and saves that
 * manager too when a job was changed. Delete checks the download jobs before it asks for
 * confirmation, so a list in use is refused without a prompt.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Automate.Model;

namespace Automate.UI
{
  /// <summary>
  /// Tools -> Manage Task Lists: lists the task lists of AutomateClient.TaskListManager and
  /// creates, edits and deletes them. Every change is saved at once.
  /// </summary>
  public class FormTaskListManager : System.Windows.Forms.Form
  {
    private Automate.UI.TaskListListing taskListListing1;
    private System.Windows.Forms.Button cmdNew;
    private System.Windows.Forms.Button cmdEdit;
    private System.Windows.Forms.Button cmdDelete;
    private System.Windows.Forms.Button cmdClose;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public FormTaskListManager()
    {
      InitializeComponent();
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
      this.taskListListing1 = new Automate.UI.TaskListListing();
      this.cmdNew = new System.Windows.Forms.Button();
      this.cmdEdit = new System.Windows.Forms.Button();
      this.cmdDelete = new System.Windows.Forms.Button();
      this.cmdClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // taskListListing1
      //
      this.taskListListing1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.taskListListing1.Location = new System.Drawing.Point(8, 8);
      this.taskListListing1.Name = "taskListListing1";
      this.taskListListing1.Size = new System.Drawing.Size(272, 234);
      this.taskListListing1.TabIndex = 0;
      //
      // cmdNew
      //
      this.cmdNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmdNew.Location = new System.Drawing.Point(290, 8);
      this.cmdNew.Name = "cmdNew";
      this.cmdNew.Size = new System.Drawing.Size(80, 23);
      this.cmdNew.TabIndex = 1;
      this.cmdNew.Text = "&New...";
      this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
      //
      // cmdEdit
      //
      this.cmdEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmdEdit.Location = new System.Drawing.Point(290, 38);
      this.cmdEdit.Name = "cmdEdit";
      this.cmdEdit.Size = new System.Drawing.Size(80, 23);
      this.cmdEdit.TabIndex = 2;
      this.cmdEdit.Text = "&Edit...";
      this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
      //
      // cmdDelete
      //
      this.cmdDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmdDelete.Location = new System.Drawing.Point(290, 68);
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
      this.cmdClose.Location = new System.Drawing.Point(290, 219);
      this.cmdClose.Name = "cmdClose";
      this.cmdClose.Size = new System.Drawing.Size(80, 23);
      this.cmdClose.TabIndex = 4;
      this.cmdClose.Text = "&Close";
      //
      // FormTaskListManager
      //
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.cmdClose;
      this.ClientSize = new System.Drawing.Size(378, 250);
      this.Controls.Add(this.cmdClose);
      this.Controls.Add(this.cmdDelete);
      this.Controls.Add(this.cmdEdit);
      this.Controls.Add(this.cmdNew);
      this.Controls.Add(this.taskListListing1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(300, 200);
      this.Name = "FormTaskListManager";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Manage Task Lists";
      this.ResumeLayout(false);
    }
    #endregion

    private void cmdNew_Click(object sender, System.EventArgs e)
    {
      FormTaskList frmTaskList = new FormTaskList();
      // A null TasklistToEdit is passed for a new list; on OK the list read back from the dialog
      // is added.
      frmTaskList.TasklistToEdit = null;
      if (frmTaskList.ShowDialog() == DialogResult.OK)
      {
        AutomateClient.TaskListManager.addTaskList(frmTaskList.TasklistToEdit);
        // Saved before the reload, so the file and the listing both show the added list.
        AutomateClient.TaskListManager.saveToPersistence();
        taskListListing1.LoadTaskLists();
      }
      // Disposed by hand because ShowDialog only hides the form when it closes.
      frmTaskList.Dispose();
    }

    /// <summary>
    /// The edit is made on a clone: the managed list refuses its own name as "already in use",
    /// and a cancelled dialog leaves it unchanged. Download jobs hold the list object itself, so
    /// those using the old one are pointed at the edited copy and saved under its name.
    /// </summary>
    private void cmdEdit_Click(object sender, System.EventArgs e)
    {
      TaskList oldTaskList = taskListListing1.SelectedTaskList;
      if (oldTaskList == null)
      {
        return;
      }

      FormTaskList frmTaskList = new FormTaskList();
      frmTaskList.TasklistToEdit = (TaskList)oldTaskList.Clone();
      if (frmTaskList.ShowDialog() == DialogResult.OK)
      {
        TaskList newTaskList = frmTaskList.TasklistToEdit;
        AutomateClient.TaskListManager.replaceTaskList(oldTaskList, newTaskList);
        AutomateClient.TaskListManager.saveToPersistence();

        // Limits the second save to the case where some job's TaskList was rewritten; when no job
        // uses the list, only the task lists are written.
        bool jobsChanged = false;
        foreach (DownloadJob job in AutomateClient.DownloadJobManager.DownloadJobs)
        {
          // Compared by reference, so only jobs holding this exact object move to the edited copy;
          // a job holding another object with the same name keeps it.
          if (job.TaskList == oldTaskList)
          {
            job.TaskList = newTaskList;
            jobsChanged = true;
          }
        }
        if (jobsChanged)
        {
          AutomateClient.DownloadJobManager.saveToPersistence();
        }
        taskListListing1.LoadTaskLists();
      }
      frmTaskList.Dispose();
    }

    /// <summary>
    /// A task list that a download job uses is not deleted.
    /// </summary>
    private void cmdDelete_Click(object sender, System.EventArgs e)
    {
      TaskList taskList = taskListListing1.SelectedTaskList;
      if (taskList == null)
      {
        return;
      }

      foreach (DownloadJob job in AutomateClient.DownloadJobManager.DownloadJobs)
      {
        // Here the match is by Name, not by reference as in Edit, and jobs without a TaskList are
        // skipped. The first matching job is named in the message, and the delete stops there.
        if (job.TaskList != null && job.TaskList.Name == taskList.Name)
        {
          MessageBox.Show("Task List '" + taskList.Name + "' is used by Download Job '" + job.Name + "' and cannot be deleted.",
            "Task List In Use", MessageBoxButtons.OK, MessageBoxIcon.Information);
          return;
        }
      }

      // Button2 makes No the default answer.
      DialogResult msgRes = MessageBox.Show("Are you sure you want to delete Task List '" + taskList.Name + "'?",
        "Delete Task List?",
        MessageBoxButtons.YesNo,
        MessageBoxIcon.Question,
        MessageBoxDefaultButton.Button2);
      if (msgRes == DialogResult.Yes)
      {
        AutomateClient.TaskListManager.removeTaskList(taskList);
        AutomateClient.TaskListManager.saveToPersistence();
        taskListListing1.LoadTaskLists();
      }
    }
  }
}
