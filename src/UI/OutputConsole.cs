/*
 * Shows the most recent status messages in a read-only text box below a title bar whose close
 * click is relayed as CloseBttnClicked. AddLine prefixes each message with the current short date
 * and time unless IncludeDateTime is turned off, and it keeps at most MAX_CONSOLE_LINES entries in
 * consoleLines. It then rewrites the whole box from that list and scrolls to the end, optionally
 * handing focus to another control afterward.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Automate.UI
{
    /// <summary>
    /// Summary description for OutputConsole.
    /// </summary>
    public class OutputConsole : UserControl
    {
        /// <summary>
        /// Size of the rolling window: with 3, adding a fourth line drops the first, so lines two
        /// to four stay on screen.
        /// </summary>
        public const int MAX_CONSOLE_LINES = 3;
        
        private RichTextBox richTextBoxConsole;
        ArrayList consoleLines = new ArrayList();
        private PanelTitle panelTitleConsole;
        public delegate void CloseBttnClickedEventHandler(object sender, EventArgs e);
        private bool includeDateTime;

        public event CloseBttnClickedEventHandler CloseBttnClicked;
        protected virtual void OnCloseBttnClicked(EventArgs e)
        {
            if (CloseBttnClicked != null)
                CloseBttnClicked(this, e);
        }
        private System.ComponentModel.Container components = null;

        public OutputConsole()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Timestamps are on by default; callers turn them off through IncludeDateTime.
            includeDateTime = true;

            panelTitleConsole.CloseBttnClicked += new PanelTitle.CloseBttnClickedEventHandler(panelTitleConsole_CloseBttnClicked);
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
            this.panelTitleConsole = new PanelTitle();
            this.richTextBoxConsole = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // panelTitleConsole
            // 
            this.panelTitleConsole.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTitleConsole.Location = new System.Drawing.Point(0, 0);
            this.panelTitleConsole.Name = "panelTitleConsole";
            this.panelTitleConsole.Size = new System.Drawing.Size(357, 24);
            this.panelTitleConsole.TabIndex = 3;
            this.panelTitleConsole.Title = "Console";
            // 
            // richTextBoxConsole
            // 
            this.richTextBoxConsole.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
            this.richTextBoxConsole.Location = new System.Drawing.Point(3, 27);
            this.richTextBoxConsole.Name = "richTextBoxConsole";
            this.richTextBoxConsole.ReadOnly = true;
            this.richTextBoxConsole.Size = new System.Drawing.Size(351, 153);
            this.richTextBoxConsole.TabIndex = 4;
            this.richTextBoxConsole.Text = "";
            // 
            // OutputConsole
            // 
            this.Controls.Add(this.richTextBoxConsole);
            this.Controls.Add(this.panelTitleConsole);
            this.Name = "OutputConsole";
            this.Size = new System.Drawing.Size(357, 186);
            this.ResumeLayout(false);

        }
		#endregion

        public bool IncludeDateTime
        {
            get { return includeDateTime; }
            set { includeDateTime = value; }
        }

        public void AddLine(string line)
        {
            // With no control to select, focus stays on the text box after scrolling.
            AddLine(line, null);
        }

        public void AddLine(string line, Control controlToSelect)
        {
            // The flag is read on each call, so changing IncludeDateTime affects only later lines,
            // and earlier entries keep their form.
            if (includeDateTime) 
                consoleLines.Add(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " - " + line);
            else
                consoleLines.Add(line);

            // The count is read from the list after the new entry is added, and at most one
            // oldest entry is dropped per call.
            if (consoleLines.Count> MAX_CONSOLE_LINES) 
                consoleLines.RemoveAt(0);

            // The box's Lines are replaced from the list on each call, so a dropped entry also
            // disappears from the display.
            string[] lines = (string[])consoleLines.ToArray(typeof(string));

            richTextBoxConsole.Lines = lines;
            richTextBoxConsole.Refresh();
            ScrollToEnd(controlToSelect);
        }

        private void ScrollToEnd(Control controlToSelect)
        {
            // The guard keeps TextLength - 1 from going negative on empty text; in that case
            // controlToSelect is not focused either.
            if (richTextBoxConsole.TextLength > 0)
            {
                // Focusing the text box first lets the caret move there for ScrollToCaret; the
                // caret is placed just before the last character.
                richTextBoxConsole.Select();
                richTextBoxConsole.Select(richTextBoxConsole.TextLength - 1, 0);
                richTextBoxConsole.ScrollToCaret();

                // Hands focus back to the caller's control, since the scroll above moved focus to
                // the text box.
                if (controlToSelect != null)
                    controlToSelect.Select();
            }
        }

        private void panelTitleConsole_CloseBttnClicked(object sender, EventArgs e)
        {
            OnCloseBttnClicked(e);
        }
    }
}
