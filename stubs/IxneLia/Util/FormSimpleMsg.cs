// Replacement of the shared library's FormSimpleMsg.
using System.Drawing;
using System.Windows.Forms;

namespace IxneLia.SharedCodeCS.Util
{
  /// <summary>
  /// A small modeless window with a title and a message, such as "Please wait while Automate
  /// exits...".
  /// </summary>
  public class FormSimpleMsg : Form
  {
    private Label labelMessage = new Label();

    public FormSimpleMsg()
    {
      ClientSize = new Size(320, 80);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ControlBox = false;
      ShowInTaskbar = false;
      labelMessage.Dock = DockStyle.Fill;
      labelMessage.TextAlign = ContentAlignment.MiddleCenter;
      Controls.Add(labelMessage);
    }

    public string Title
    {
      set { Text = value; }
    }

    public string Message
    {
      set { labelMessage.Text = value; }
    }
  }
}
