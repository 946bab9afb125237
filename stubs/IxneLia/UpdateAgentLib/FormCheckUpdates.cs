// Stand-in for the update server's manual update check dialog.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxneLia.SharedCodeCS.UpdateAgentLib
{
  /// <summary>Shows the installed and the latest version; Yes means the user chose to update.</summary>
  public class FormCheckUpdates : Form
  {
    /// <summary>
    /// Builds a fixed-size dialog. Its ShowDialog overload reads the version from UpdateAgentUtil's
    /// feed file, uses clusterUrl only in the message text, and shows Update only when that version
    /// is newer.
    /// </summary>
    private Label lblMessage = new Label();
    private Button btnUpdate = new Button();
    private Button btnClose = new Button();

    public FormCheckUpdates()
    {
      Text = "Check for Updates";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(360, 130);

      lblMessage.SetBounds(12, 12, 336, 70);
      btnUpdate.SetBounds(180, 92, 80, 26);
      btnUpdate.Text = "&Update";
      btnUpdate.DialogResult = DialogResult.Yes;
      btnClose.SetBounds(268, 92, 80, 26);
      btnClose.Text = "&Close";
      btnClose.DialogResult = DialogResult.No;
      Controls.AddRange(new Control[] { lblMessage, btnUpdate, btnClose });
      AcceptButton = btnClose;
      CancelButton = btnClose;
    }

    /// <summary>Checks the update server at clusterUrl for a version newer than appVersion.</summary>
    public DialogResult ShowDialog(string productName, string appVersion, string clusterUrl)
    {
      Version latest = UpdateAgentUtil.LatestVersion();
      bool available = UpdateAgentUtil.IsUpdateAvailable(appVersion);
      string message = productName + " " + appVersion + " is installed.\n";
      if (latest == null)
        message += "No newer version is available from " + clusterUrl + ": " + productName + " is up to date.";
      else if (available)
        message += "Version " + latest + " is available. Choose Update to close " + productName + " and install it.";
      else
        message += "The latest version is " + latest + ": " + productName + " is up to date.";
      lblMessage.Text = message;
      btnUpdate.Visible = available;
      if (available)
        AcceptButton = btnUpdate;
      return ShowDialog();
    }
  }
}
