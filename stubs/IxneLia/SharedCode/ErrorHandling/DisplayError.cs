// Replacement of the shared library's DisplayError: the error dialog.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxneLia.SharedCode.ErrorHandling
{
  public static class DisplayError
  {
    /// <summary>
    /// Logs the error and shows a modal dialog with the title, the message and the exception's
    /// details.
    /// </summary>
    public static void ShowError(string appName, string appVersion, string title, string message, Exception ex, IWin32Window owner)
    {
      Log.logEvent(title + ": " + ex);
      using (Form form = new Form())
      {
        form.Text = appName + " " + appVersion + " - " + title;
        form.ClientSize = new Size(520, 300);
        form.StartPosition = FormStartPosition.CenterParent;
        form.MinimizeBox = false;
        form.MaximizeBox = false;
        form.ShowInTaskbar = false;

        Label label = new Label();
        label.Text = message;
        label.Dock = DockStyle.Top;
        label.Height = 48;
        label.Padding = new Padding(8);

        TextBox details = new TextBox();
        details.Multiline = true;
        details.ReadOnly = true;
        details.ScrollBars = ScrollBars.Both;
        details.Dock = DockStyle.Fill;
        details.Text = ex == null ? "" : ex.ToString();

        Button ok = new Button();
        ok.Text = "OK";
        ok.DialogResult = DialogResult.OK;
        ok.Dock = DockStyle.Bottom;
        form.AcceptButton = ok;

        form.Controls.Add(details);
        form.Controls.Add(label);
        form.Controls.Add(ok);
        form.ShowDialog(owner);
      }
    }
  }
}
