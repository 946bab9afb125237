/*
 * Edits the program's settings in a dialog: on load it copies values from Model.Options, the
 * shared Log and the TransWrapper timeout into four tab pages, and OK validates them, writes them
 * back and closes with DialogResult.OK. The Authentication tab can test the entered credentials on
 * a background thread. That thread reports through the form's own events, and their handlers
 * marshal every control update back to the UI thread with Invoke. A FormState value, shared by the
 * Closing handler and those updates, keeps the form open while a test runs: a close request
 * cancels the request, and the form closes itself once the worker reports back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using IxneLia.SharedCode;
using IxneLia.SharedCode.ErrorHandling;

using IxneLia.SharedCodeCS.Util;

namespace Automate.UI
{
public class FormOptions : Form
{
	
//Form overrides dispose to clean up the component list.
    [DebuggerStepThrough()]
    protected override void Dispose( bool disposing )
    {
        // Only an explicit Dispose call releases the designer's component container; a finalizer
        // call (disposing false) must not touch other managed objects.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        // Always runs, so the Form base class releases its window handle and child controls
        // whichever branch was taken.
        base.Dispose( disposing );
    }
	
//Required by the Windows Form Designer
    private IContainer components = null;
	
//NOTE: The following procedure is required by the Windows Form Designer
//It can be modified using the Windows Form Designer.  
//Do not modify it using the code editor.
    
	internal CheckBox checkShowExitWarning;
	internal GroupBox groupAutoUpdate;
	internal Label Label14;
	internal RadioButton radioInstallUpdateAuto;
	internal RadioButton radioNotifyBeforeUpdate;
	internal GroupBox groupAppearance;
	internal Button cmdClearLog;
	internal CheckBox checkHideFromTaskbar;
	internal CheckBox checkStartMinimized;
	/// <summary>
	/// Groups the archived-file cleanup toggle with its day count, which is bounded to 5..60 days
	/// in InitializeComponent.
	/// </summary>
	internal GroupBox groupFileCleanup;
	internal CheckBox checkCleanFiles;
	internal Label Label16;
	/// <summary>
	/// Number of days after which archived files are deleted; the designer limits it to 5..60 and
	/// starts it at 5.
	/// </summary>
	internal NumericUpDown updwnCleanFiles;
	internal GroupBox groupLogCleanup;
	internal Label Label17;
	internal Label Label15;
	/// <summary>
	/// Maximum log size in kilobytes, limited to 300..5000 in steps of 50.
	/// </summary>
	internal NumericUpDown updwnMaxLogSize;
	internal GroupBox groupWebservices;
	private TabControl tabOptions;
	private TabPage tabpgGeneral;
	private TabPage tabpgCleanup;
	internal Label Label19;
	internal Label Label21;
	internal Button cmdCancel;
	internal Button cmdOK;
	/// <summary>
	/// Web service timeout shown in seconds, limited to 1..1800 in steps of 30; it is stored in
	/// milliseconds, so the populate and save methods multiply or divide by 1000.
	/// </summary>
	internal NumericUpDown updwnWebServTimeout;
	private TabPage tabpgNetwork;
	private TabPage tabpgAuthentication;
	/// <summary>
	/// Holds the exit-warning checkbox; the group is created hidden, but its checkbox is still
	/// populated on load and saved on OK.
	/// </summary>
	internal GroupBox groupMisc;
	internal Label lblUserName;
	internal Label lblPasswordConfirm;
	internal Label lblPassword;
	private TextBox txtUsername;
	private TextBox txtPassword;
	private TextBox txtPasswordConfirm;
	internal Button cmdTestAuth;
	internal GroupBox groupBoxAuthentication;
	/// <summary>
	/// Status strip docked at the top of the Authentication tab; it stays hidden until a test
	/// starts and is hidden again by every completion path.
	/// </summary>
	private Panel panelStatusContainer;
	private Label lblTopDivider;
	private Label lblStatusText;
	/// <summary>
	/// Disabled when a test begins and enabled only after the worker raises AuthenticationStarted,
	/// so a cancel cannot be sent before the request is under way.
	/// </summary>
	private Button cmdCancelAuthentication;
    private HelpProvider helpProvider1;
    /// <summary>
    /// Worker thread for the most recent authentication test; a new thread is created for every
    /// test.
    /// </summary>
    private Thread authenticationThread;
    /// <summary>
    /// Credentials are copied here on the UI thread before the worker starts, so the worker never
    /// reads TextBox controls from another thread.
    /// </summary>
    private string authenticationTestUsername = "";
    private string authenticationTestPassword = "";
    /// <summary>
    /// Builds every control, sets the numeric ranges, masks both password boxes with '*', wires the
    /// button Click handlers and the form's Load handler, and sets F1 help to open the help file's
    /// keyword index at the options entry. SuspendLayout and BeginInit at the start are paired with
    /// ResumeLayout and EndInit at the end, so layout and range checks run once all properties are
    /// set.
    /// </summary>
    [DebuggerStepThrough()]
    private void InitializeComponent() 
    {
        this.tabOptions = new System.Windows.Forms.TabControl();
        this.tabpgGeneral = new System.Windows.Forms.TabPage();
        this.groupMisc = new System.Windows.Forms.GroupBox();
        this.checkShowExitWarning = new System.Windows.Forms.CheckBox();
        this.groupAutoUpdate = new System.Windows.Forms.GroupBox();
        this.Label14 = new System.Windows.Forms.Label();
        this.radioInstallUpdateAuto = new System.Windows.Forms.RadioButton();
        this.radioNotifyBeforeUpdate = new System.Windows.Forms.RadioButton();
        this.groupAppearance = new System.Windows.Forms.GroupBox();
        this.checkHideFromTaskbar = new System.Windows.Forms.CheckBox();
        this.checkStartMinimized = new System.Windows.Forms.CheckBox();
        this.tabpgCleanup = new System.Windows.Forms.TabPage();
        this.groupFileCleanup = new System.Windows.Forms.GroupBox();
        this.checkCleanFiles = new System.Windows.Forms.CheckBox();
        this.Label16 = new System.Windows.Forms.Label();
        this.updwnCleanFiles = new System.Windows.Forms.NumericUpDown();
        this.groupLogCleanup = new System.Windows.Forms.GroupBox();
        this.Label17 = new System.Windows.Forms.Label();
        this.cmdClearLog = new System.Windows.Forms.Button();
        this.Label15 = new System.Windows.Forms.Label();
        this.updwnMaxLogSize = new System.Windows.Forms.NumericUpDown();
        this.tabpgNetwork = new System.Windows.Forms.TabPage();
        this.groupWebservices = new System.Windows.Forms.GroupBox();
        this.Label19 = new System.Windows.Forms.Label();
        this.Label21 = new System.Windows.Forms.Label();
        this.updwnWebServTimeout = new System.Windows.Forms.NumericUpDown();
        this.tabpgAuthentication = new System.Windows.Forms.TabPage();
        this.panelStatusContainer = new System.Windows.Forms.Panel();
        this.lblTopDivider = new System.Windows.Forms.Label();
        this.cmdCancelAuthentication = new System.Windows.Forms.Button();
        this.lblStatusText = new System.Windows.Forms.Label();
        this.groupBoxAuthentication = new System.Windows.Forms.GroupBox();
        this.cmdTestAuth = new System.Windows.Forms.Button();
        this.txtPasswordConfirm = new System.Windows.Forms.TextBox();
        this.txtPassword = new System.Windows.Forms.TextBox();
        this.txtUsername = new System.Windows.Forms.TextBox();
        this.lblPassword = new System.Windows.Forms.Label();
        this.lblPasswordConfirm = new System.Windows.Forms.Label();
        this.lblUserName = new System.Windows.Forms.Label();
        this.cmdCancel = new System.Windows.Forms.Button();
        this.cmdOK = new System.Windows.Forms.Button();
        this.helpProvider1 = new System.Windows.Forms.HelpProvider();
        this.tabOptions.SuspendLayout();
        this.tabpgGeneral.SuspendLayout();
        this.groupMisc.SuspendLayout();
        this.groupAutoUpdate.SuspendLayout();
        this.groupAppearance.SuspendLayout();
        this.tabpgCleanup.SuspendLayout();
        this.groupFileCleanup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.updwnCleanFiles)).BeginInit();
        this.groupLogCleanup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.updwnMaxLogSize)).BeginInit();
        this.tabpgNetwork.SuspendLayout();
        this.groupWebservices.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.updwnWebServTimeout)).BeginInit();
        this.tabpgAuthentication.SuspendLayout();
        this.panelStatusContainer.SuspendLayout();
        this.groupBoxAuthentication.SuspendLayout();
        this.SuspendLayout();
        // 
        // tabOptions
        // 
        this.tabOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.tabOptions.Controls.Add(this.tabpgGeneral);
        this.tabOptions.Controls.Add(this.tabpgCleanup);
        this.tabOptions.Controls.Add(this.tabpgNetwork);
        this.tabOptions.Controls.Add(this.tabpgAuthentication);
        this.tabOptions.Location = new System.Drawing.Point(5, 6);
        this.tabOptions.Name = "tabOptions";
        this.tabOptions.SelectedIndex = 0;
        this.tabOptions.Size = new System.Drawing.Size(409, 289);
        this.tabOptions.TabIndex = 107;
        // 
        // tabpgGeneral
        // 
        this.tabpgGeneral.Controls.Add(this.groupMisc);
        this.tabpgGeneral.Controls.Add(this.groupAutoUpdate);
        this.tabpgGeneral.Controls.Add(this.groupAppearance);
        this.tabpgGeneral.Location = new System.Drawing.Point(4, 22);
        this.tabpgGeneral.Name = "tabpgGeneral";
        this.tabpgGeneral.Size = new System.Drawing.Size(401, 263);
        this.tabpgGeneral.TabIndex = 0;
        this.tabpgGeneral.Text = "General";
        // 
        // groupMisc
        // 
        this.groupMisc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupMisc.Controls.Add(this.checkShowExitWarning);
        this.groupMisc.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.groupMisc.Location = new System.Drawing.Point(6, 189);
        this.groupMisc.Name = "groupMisc";
        this.groupMisc.Size = new System.Drawing.Size(390, 51);
        this.groupMisc.TabIndex = 9;
        this.groupMisc.TabStop = false;
        this.groupMisc.Text = "Misc";
        this.groupMisc.Visible = false;
        // 
        // checkShowExitWarning
        // 
        this.checkShowExitWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.checkShowExitWarning.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkShowExitWarning.Location = new System.Drawing.Point(12, 18);
        this.checkShowExitWarning.Name = "checkShowExitWarning";
        this.checkShowExitWarning.Size = new System.Drawing.Size(351, 21);
        this.checkShowExitWarning.TabIndex = 5;
        this.checkShowExitWarning.Text = "Show a warning message when exiting.";
        // 
        // groupAutoUpdate
        // 
        this.groupAutoUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupAutoUpdate.Controls.Add(this.Label14);
        this.groupAutoUpdate.Controls.Add(this.radioInstallUpdateAuto);
        this.groupAutoUpdate.Controls.Add(this.radioNotifyBeforeUpdate);
        this.groupAutoUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.groupAutoUpdate.Location = new System.Drawing.Point(6, 87);
        this.groupAutoUpdate.Name = "groupAutoUpdate";
        this.groupAutoUpdate.Size = new System.Drawing.Size(390, 93);
        this.groupAutoUpdate.TabIndex = 8;
        this.groupAutoUpdate.TabStop = false;
        this.groupAutoUpdate.Text = "Automatic Updates";
        // 
        // Label14
        // 
        this.Label14.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.Label14.Location = new System.Drawing.Point(6, 18);
        this.Label14.Name = "Label14";
        this.Label14.Size = new System.Drawing.Size(369, 21);
        this.Label14.TabIndex = 2;
        this.Label14.Text = "When Updates are available";
        this.Label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // radioInstallUpdateAuto
        // 
        this.radioInstallUpdateAuto.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.radioInstallUpdateAuto.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.radioInstallUpdateAuto.Location = new System.Drawing.Point(15, 60);
        this.radioInstallUpdateAuto.Name = "radioInstallUpdateAuto";
        this.radioInstallUpdateAuto.Size = new System.Drawing.Size(360, 21);
        this.radioInstallUpdateAuto.TabIndex = 1;
        this.radioInstallUpdateAuto.Text = "Install updates automatically.";
        // 
        // radioNotifyBeforeUpdate
        // 
        this.radioNotifyBeforeUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.radioNotifyBeforeUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.radioNotifyBeforeUpdate.Location = new System.Drawing.Point(15, 39);
        this.radioNotifyBeforeUpdate.Name = "radioNotifyBeforeUpdate";
        this.radioNotifyBeforeUpdate.Size = new System.Drawing.Size(360, 21);
        this.radioNotifyBeforeUpdate.TabIndex = 0;
        this.radioNotifyBeforeUpdate.Text = "Notify me before installing any updates.";
        // 
        // groupAppearance
        // 
        this.groupAppearance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupAppearance.Controls.Add(this.checkHideFromTaskbar);
        this.groupAppearance.Controls.Add(this.checkStartMinimized);
        this.groupAppearance.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.groupAppearance.Location = new System.Drawing.Point(6, 9);
        this.groupAppearance.Name = "groupAppearance";
        this.groupAppearance.Size = new System.Drawing.Size(390, 72);
        this.groupAppearance.TabIndex = 6;
        this.groupAppearance.TabStop = false;
        this.groupAppearance.Text = "Appearance ";
        // 
        // checkHideFromTaskbar
        // 
        this.checkHideFromTaskbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.checkHideFromTaskbar.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkHideFromTaskbar.Location = new System.Drawing.Point(12, 39);
        this.checkHideFromTaskbar.Name = "checkHideFromTaskbar";
        this.checkHideFromTaskbar.Size = new System.Drawing.Size(351, 21);
        this.checkHideFromTaskbar.TabIndex = 5;
        this.checkHideFromTaskbar.Text = "Hide from Taskbar when minimized.";
        // 
        // checkStartMinimized
        // 
        this.checkStartMinimized.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.checkStartMinimized.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkStartMinimized.Location = new System.Drawing.Point(12, 18);
        this.checkStartMinimized.Name = "checkStartMinimized";
        this.checkStartMinimized.Size = new System.Drawing.Size(351, 21);
        this.checkStartMinimized.TabIndex = 4;
        this.checkStartMinimized.Text = "Start minimized.";
        // 
        // tabpgCleanup
        // 
        this.tabpgCleanup.Controls.Add(this.groupFileCleanup);
        this.tabpgCleanup.Controls.Add(this.groupLogCleanup);
        this.tabpgCleanup.Location = new System.Drawing.Point(4, 22);
        this.tabpgCleanup.Name = "tabpgCleanup";
        this.tabpgCleanup.Size = new System.Drawing.Size(401, 263);
        this.tabpgCleanup.TabIndex = 1;
        this.tabpgCleanup.Text = "Cleanup";
        this.tabpgCleanup.Visible = false;
        // 
        // groupFileCleanup
        // 
        this.groupFileCleanup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupFileCleanup.Controls.Add(this.checkCleanFiles);
        this.groupFileCleanup.Controls.Add(this.Label16);
        this.groupFileCleanup.Controls.Add(this.updwnCleanFiles);
        this.groupFileCleanup.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.groupFileCleanup.Location = new System.Drawing.Point(6, 9);
        this.groupFileCleanup.Name = "groupFileCleanup";
        this.groupFileCleanup.Size = new System.Drawing.Size(390, 63);
        this.groupFileCleanup.TabIndex = 9;
        this.groupFileCleanup.TabStop = false;
        this.groupFileCleanup.Text = "Archived Files";
        // 
        // checkCleanFiles
        // 
        this.checkCleanFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkCleanFiles.Location = new System.Drawing.Point(9, 18);
        this.checkCleanFiles.Name = "checkCleanFiles";
        this.checkCleanFiles.Size = new System.Drawing.Size(243, 24);
        this.checkCleanFiles.TabIndex = 7;
        this.checkCleanFiles.Text = "Automatically delete archived files older than";
        // 
        // Label16
        // 
        this.Label16.Location = new System.Drawing.Point(303, 18);
        this.Label16.Name = "Label16";
        this.Label16.Size = new System.Drawing.Size(45, 24);
        this.Label16.TabIndex = 5;
        this.Label16.Text = "Days";
        this.Label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // updwnCleanFiles
        // 
        this.updwnCleanFiles.Location = new System.Drawing.Point(258, 21);
        this.updwnCleanFiles.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
        this.updwnCleanFiles.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
        this.updwnCleanFiles.Name = "updwnCleanFiles";
        this.updwnCleanFiles.Size = new System.Drawing.Size(45, 20);
        this.updwnCleanFiles.TabIndex = 4;
        this.updwnCleanFiles.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
        // 
        // groupLogCleanup
        // 
        this.groupLogCleanup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupLogCleanup.Controls.Add(this.Label17);
        this.groupLogCleanup.Controls.Add(this.cmdClearLog);
        this.groupLogCleanup.Controls.Add(this.Label15);
        this.groupLogCleanup.Controls.Add(this.updwnMaxLogSize);
        this.groupLogCleanup.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.groupLogCleanup.Location = new System.Drawing.Point(6, 75);
        this.groupLogCleanup.Name = "groupLogCleanup";
        this.groupLogCleanup.Size = new System.Drawing.Size(390, 63);
        this.groupLogCleanup.TabIndex = 8;
        this.groupLogCleanup.TabStop = false;
        this.groupLogCleanup.Text = "Log File";
        // 
        // Label17
        // 
        this.Label17.Location = new System.Drawing.Point(9, 18);
        this.Label17.Name = "Label17";
        this.Label17.Size = new System.Drawing.Size(108, 24);
        this.Label17.TabIndex = 107;
        this.Label17.Text = "Maximum Log Size:";
        this.Label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cmdClearLog
        // 
        this.cmdClearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cmdClearLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cmdClearLog.Location = new System.Drawing.Point(291, 19);
        this.cmdClearLog.Name = "cmdClearLog";
        this.cmdClearLog.Size = new System.Drawing.Size(90, 24);
        this.cmdClearLog.TabIndex = 106;
        this.cmdClearLog.Text = "Clear Now...";
        this.cmdClearLog.Click += new System.EventHandler(this.cmdClearLog_Click);
        // 
        // Label15
        // 
        this.Label15.Location = new System.Drawing.Point(183, 18);
        this.Label15.Name = "Label15";
        this.Label15.Size = new System.Drawing.Size(51, 23);
        this.Label15.TabIndex = 9;
        this.Label15.Text = "KBytes";
        this.Label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // updwnMaxLogSize
        // 
        this.updwnMaxLogSize.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
        this.updwnMaxLogSize.Location = new System.Drawing.Point(117, 21);
        this.updwnMaxLogSize.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
        this.updwnMaxLogSize.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            0});
        this.updwnMaxLogSize.Name = "updwnMaxLogSize";
        this.updwnMaxLogSize.Size = new System.Drawing.Size(66, 20);
        this.updwnMaxLogSize.TabIndex = 8;
        this.updwnMaxLogSize.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
        // 
        // tabpgNetwork
        // 
        this.tabpgNetwork.Controls.Add(this.groupWebservices);
        this.tabpgNetwork.Location = new System.Drawing.Point(4, 22);
        this.tabpgNetwork.Name = "tabpgNetwork";
        this.tabpgNetwork.Size = new System.Drawing.Size(401, 263);
        this.tabpgNetwork.TabIndex = 2;
        this.tabpgNetwork.Text = "Network";
        this.tabpgNetwork.Visible = false;
        // 
        // groupWebservices
        // 
        this.groupWebservices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupWebservices.Controls.Add(this.Label19);
        this.groupWebservices.Controls.Add(this.Label21);
        this.groupWebservices.Controls.Add(this.updwnWebServTimeout);
        this.groupWebservices.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.groupWebservices.Location = new System.Drawing.Point(6, 9);
        this.groupWebservices.Name = "groupWebservices";
        this.groupWebservices.Size = new System.Drawing.Size(390, 69);
        this.groupWebservices.TabIndex = 9;
        this.groupWebservices.TabStop = false;
        this.groupWebservices.Text = "Web Services";
        // 
        // Label19
        // 
        this.Label19.Location = new System.Drawing.Point(9, 18);
        this.Label19.Name = "Label19";
        this.Label19.Size = new System.Drawing.Size(111, 24);
        this.Label19.TabIndex = 107;
        this.Label19.Text = "Connection Timeout:";
        this.Label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // Label21
        // 
        this.Label21.Location = new System.Drawing.Point(177, 18);
        this.Label21.Name = "Label21";
        this.Label21.Size = new System.Drawing.Size(60, 23);
        this.Label21.TabIndex = 9;
        this.Label21.Text = "Seconds.";
        this.Label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // updwnWebServTimeout
        // 
        this.updwnWebServTimeout.Increment = new decimal(new int[] {
            30,
            0,
            0,
            0});
        this.updwnWebServTimeout.Location = new System.Drawing.Point(120, 21);
        this.updwnWebServTimeout.Maximum = new decimal(new int[] {
            1800,
            0,
            0,
            0});
        this.updwnWebServTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.updwnWebServTimeout.Name = "updwnWebServTimeout";
        this.updwnWebServTimeout.Size = new System.Drawing.Size(57, 20);
        this.updwnWebServTimeout.TabIndex = 8;
        this.updwnWebServTimeout.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
        // 
        // tabpgAuthentication
        // 
        this.tabpgAuthentication.Controls.Add(this.panelStatusContainer);
        this.tabpgAuthentication.Controls.Add(this.groupBoxAuthentication);
        this.tabpgAuthentication.Location = new System.Drawing.Point(4, 22);
        this.tabpgAuthentication.Name = "tabpgAuthentication";
        this.tabpgAuthentication.Size = new System.Drawing.Size(401, 263);
        this.tabpgAuthentication.TabIndex = 3;
        this.tabpgAuthentication.Text = "Authentication";
        // 
        // panelStatusContainer
        // 
        this.panelStatusContainer.BackColor = System.Drawing.SystemColors.Window;
        this.panelStatusContainer.Controls.Add(this.lblTopDivider);
        this.panelStatusContainer.Controls.Add(this.cmdCancelAuthentication);
        this.panelStatusContainer.Controls.Add(this.lblStatusText);
        this.panelStatusContainer.Dock = System.Windows.Forms.DockStyle.Top;
        this.panelStatusContainer.Location = new System.Drawing.Point(0, 0);
        this.panelStatusContainer.Name = "panelStatusContainer";
        this.panelStatusContainer.Size = new System.Drawing.Size(401, 45);
        this.panelStatusContainer.TabIndex = 45;
        this.panelStatusContainer.Visible = false;
        // 
        // lblTopDivider
        // 
        this.lblTopDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.lblTopDivider.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.lblTopDivider.Location = new System.Drawing.Point(0, 42);
        this.lblTopDivider.Name = "lblTopDivider";
        this.lblTopDivider.Size = new System.Drawing.Size(401, 3);
        this.lblTopDivider.TabIndex = 45;
        this.lblTopDivider.Text = "Label1";
        // 
        // cmdCancelAuthentication
        // 
        this.cmdCancelAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cmdCancelAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cmdCancelAuthentication.Location = new System.Drawing.Point(318, 12);
        this.cmdCancelAuthentication.Name = "cmdCancelAuthentication";
        this.cmdCancelAuthentication.TabIndex = 44;
        this.cmdCancelAuthentication.Text = "Cancel";
        this.cmdCancelAuthentication.Click += new System.EventHandler(this.cmdCancelAuthentication_Click);
        // 
        // lblStatusText
        // 
        this.lblStatusText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lblStatusText.Location = new System.Drawing.Point(15, 12);
        this.lblStatusText.Name = "lblStatusText";
        this.lblStatusText.Size = new System.Drawing.Size(297, 23);
        this.lblStatusText.TabIndex = 43;
        this.lblStatusText.Text = "Status Text Here";
        this.lblStatusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // groupBoxAuthentication
        // 
        this.groupBoxAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBoxAuthentication.Controls.Add(this.cmdTestAuth);
        this.groupBoxAuthentication.Controls.Add(this.txtPasswordConfirm);
        this.groupBoxAuthentication.Controls.Add(this.txtPassword);
        this.groupBoxAuthentication.Controls.Add(this.txtUsername);
        this.groupBoxAuthentication.Controls.Add(this.lblPassword);
        this.groupBoxAuthentication.Controls.Add(this.lblPasswordConfirm);
        this.groupBoxAuthentication.Controls.Add(this.lblUserName);
        this.groupBoxAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.groupBoxAuthentication.Location = new System.Drawing.Point(8, 8);
        this.groupBoxAuthentication.Name = "groupBoxAuthentication";
        this.groupBoxAuthentication.Size = new System.Drawing.Size(384, 128);
        this.groupBoxAuthentication.TabIndex = 10;
        this.groupBoxAuthentication.TabStop = false;
        this.groupBoxAuthentication.Text = "Account Information";
        // 
        // cmdTestAuth
        // 
        this.cmdTestAuth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cmdTestAuth.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cmdTestAuth.Location = new System.Drawing.Point(306, 24);
        this.cmdTestAuth.Name = "cmdTestAuth";
        this.cmdTestAuth.Size = new System.Drawing.Size(69, 24);
        this.cmdTestAuth.TabIndex = 113;
        this.cmdTestAuth.Text = "Test";
        this.cmdTestAuth.Click += new System.EventHandler(this.cmdTestAuth_Click);
        // 
        // txtPasswordConfirm
        // 
        this.txtPasswordConfirm.Location = new System.Drawing.Point(108, 88);
        this.txtPasswordConfirm.Name = "txtPasswordConfirm";
        this.txtPasswordConfirm.PasswordChar = '*';
        this.txtPasswordConfirm.Size = new System.Drawing.Size(186, 20);
        this.txtPasswordConfirm.TabIndex = 112;
        this.txtPasswordConfirm.Text = "";
        // 
        // txtPassword
        // 
        this.txtPassword.Location = new System.Drawing.Point(108, 56);
        this.txtPassword.Name = "txtPassword";
        this.txtPassword.PasswordChar = '*';
        this.txtPassword.Size = new System.Drawing.Size(186, 20);
        this.txtPassword.TabIndex = 111;
        this.txtPassword.Text = "";
        // 
        // txtUsername
        // 
        this.txtUsername.Location = new System.Drawing.Point(108, 24);
        this.txtUsername.Name = "txtUsername";
        this.txtUsername.Size = new System.Drawing.Size(186, 20);
        this.txtUsername.TabIndex = 110;
        this.txtUsername.Text = "";
        // 
        // lblPassword
        // 
        this.lblPassword.Location = new System.Drawing.Point(8, 56);
        this.lblPassword.Name = "lblPassword";
        this.lblPassword.Size = new System.Drawing.Size(100, 24);
        this.lblPassword.TabIndex = 109;
        this.lblPassword.Text = "Password:";
        this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblPasswordConfirm
        // 
        this.lblPasswordConfirm.Location = new System.Drawing.Point(8, 88);
        this.lblPasswordConfirm.Name = "lblPasswordConfirm";
        this.lblPasswordConfirm.Size = new System.Drawing.Size(100, 24);
        this.lblPasswordConfirm.TabIndex = 108;
        this.lblPasswordConfirm.Text = "Password Confirm:";
        this.lblPasswordConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblUserName
        // 
        this.lblUserName.Location = new System.Drawing.Point(9, 24);
        this.lblUserName.Name = "lblUserName";
        this.lblUserName.Size = new System.Drawing.Size(99, 24);
        this.lblUserName.TabIndex = 107;
        this.lblUserName.Text = "Username:";
        this.lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cmdCancel
        // 
        this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cmdCancel.Location = new System.Drawing.Point(339, 300);
        this.cmdCancel.Name = "cmdCancel";
        this.cmdCancel.Size = new System.Drawing.Size(74, 24);
        this.cmdCancel.TabIndex = 109;
        this.cmdCancel.Text = "Ca&ncel";
        this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
        // 
        // cmdOK
        // 
        this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cmdOK.Location = new System.Drawing.Point(258, 300);
        this.cmdOK.Name = "cmdOK";
        this.cmdOK.Size = new System.Drawing.Size(74, 24);
        this.cmdOK.TabIndex = 108;
        this.cmdOK.Text = "&OK";
        this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
        // 
        // helpProvider1
        // 
        this.helpProvider1.HelpNamespace = "Automate.chm";
        // 
        // FormOptions
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.ClientSize = new System.Drawing.Size(418, 328);
        this.Controls.Add(this.cmdCancel);
        this.Controls.Add(this.cmdOK);
        this.Controls.Add(this.tabOptions);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.helpProvider1.SetHelpKeyword(this, "Main Options");
        this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.KeywordIndex);
        this.Name = "FormOptions";
        this.helpProvider1.SetShowHelp(this, true);
        this.ShowInTaskbar = false;
        this.Text = "Options";
        this.Load += new System.EventHandler(this.FormOptions_Load);
        this.tabOptions.ResumeLayout(false);
        this.tabpgGeneral.ResumeLayout(false);
        this.groupMisc.ResumeLayout(false);
        this.groupAutoUpdate.ResumeLayout(false);
        this.groupAppearance.ResumeLayout(false);
        this.tabpgCleanup.ResumeLayout(false);
        this.groupFileCleanup.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.updwnCleanFiles)).EndInit();
        this.groupLogCleanup.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.updwnMaxLogSize)).EndInit();
        this.tabpgNetwork.ResumeLayout(false);
        this.groupWebservices.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.updwnWebServTimeout)).EndInit();
        this.tabpgAuthentication.ResumeLayout(false);
        this.panelStatusContainer.ResumeLayout(false);
        this.groupBoxAuthentication.ResumeLayout(false);
        this.ResumeLayout(false);

    }
	
#region "Event-handling Methods"
    /// <summary>
    /// Nothing is saved unless validation passes, so a password mismatch leaves the dialog open
    /// with the stored options unchanged.
    /// </summary>
    private void cmdOK_Click(System.Object sender, System.EventArgs e)
    {
        if (DataIsValid())
        {
            // Each save method catches and reports its own errors, so a failure in one section
            // does not stop the later sections or the close.
            saveGeneralSettings();
            saveCleanUpSettings();
            saveNetworkSettings();
            saveAuthenticationSettings();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }

    /// <summary>
    /// Validate User Input
    /// </summary>
    private bool DataIsValid()
    {
        if (this.updwnCleanFiles.Value < 5)
            this.updwnCleanFiles.Value = 5;

        if (this.updwnMaxLogSize.Value < 300)
            this.updwnCleanFiles.Value = 300;

        if (this.updwnWebServTimeout.Value < 1)
            this.updwnWebServTimeout.Value = 1;

        // Matching is checked here as well as before a test, because OK can be pressed without
        // ever running a test.
        if (!(txtPassword.Text.Equals(txtPasswordConfirm.Text)))
        {
            System.Windows.Forms.MessageBox.Show("Passwords entered do not match, please try again.", "Invalid Passwords Entered");
            return false;
        }

        return true;
    }

    private void FormOptions_Load(System.Object sender, System.EventArgs e)
    {
        // The dialog opens centred on its parent; Enter then triggers OK and Esc triggers Cancel.
        this.CenterToParent();
        this.AcceptButton = this.cmdOK;
        this.CancelButton = this.cmdCancel;
        // Each populate method reads the current stored value into its tab, so the controls
        // reflect the settings as they were when the form opened.
        populateGeneralSettings();
        populateCleanUpSettings();
        populateNetworkSettings();
        populateAuthenticationSettings();
    }
#endregion
	
#region "Form Events"

    #region " FormEvents "
    /// <summary>
    /// provides a state mechanism for the form ...
    /// We should use this to determine if we can close the form etc
    /// </summary>
    private enum FormState
    {
        Idle,
        Busy,
        Closing,
        Closed,
    }
    /// <summary>
    /// Shared between the Closing handler, which reads it, and the UI updates that finish a test,
    /// which reset it.
    /// </summary>
    FormState State = FormState.Idle;

    public FormOptions()
    {
        //This call is required by the Windows Form Designer.
        InitializeComponent();
        // The Closing handler is attached here rather than in InitializeComponent, so it is always
        // present once the form exists.
        this.Closing += new System.ComponentModel.CancelEventHandler(this.FormOptions_Closing);
        //Add any initialization after the InitializeComponent() call
    }

    /// <summary>
    /// Vetoes closing while a test is in flight. The first close attempt during Busy cancels the
    /// request and moves to Closing; further attempts are refused until CloseIfClosing moves the
    /// state to Closed and closes the form itself.
    /// </summary>
    private void FormOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        switch (State)
        {
            case FormState.Idle:
                e.Cancel = false;
                break;
            case FormState.Closing:
                e.Cancel = true;
                break;
            case FormState.Closed:
                e.Cancel = false;
                break;
            case FormState.Busy:
                // Cancelling first lets the blocked Authenticate call return, so the worker can
                // report back and trigger the deferred close.
                CancelAuthenticationTest();
                State = FormState.Closing;
                e.Cancel = true;
                break;
        }
    }
    #endregion

    #region " General "
    private void populateGeneralSettings()
    {
        checkStartMinimized.Checked = Model.Options.StartMinimized;
        checkHideFromTaskbar.Checked = Model.Options.HideOnMinimized;
        // Only INSTALL_AUTOMATICALLY selects the automatic radio button; any other stored action
        // shows as notify-before-install.
        if (Model.Options.UpdateAction.Equals(Model.Options.UPDATE_ACTION.INSTALL_AUTOMATICALLY))
        {
            radioInstallUpdateAuto.Checked = true;
            radioNotifyBeforeUpdate.Checked = false;
        }
        else
        {
            radioInstallUpdateAuto.Checked = false;
            radioNotifyBeforeUpdate.Checked = true;
        }
        checkShowExitWarning.Checked = Model.Options.ShowExitWarning; // checks if we have to be prompting the 'are you sure?' message on exit
    }

    /// <summary>
    /// Writes the General tab back; exactly one radio button is checked after populate, so the
    /// update action always maps to one of the two values.
    /// </summary>
    private void saveGeneralSettings()
    {
        Model.Options.StartMinimized = checkStartMinimized.Checked;
        Model.Options.HideOnMinimized = checkHideFromTaskbar.Checked;
        if (radioInstallUpdateAuto.Checked){
            Model.Options.UpdateAction = Model.Options.UPDATE_ACTION.INSTALL_AUTOMATICALLY;
        }else{
            Model.Options.UpdateAction = Model.Options.UPDATE_ACTION.NOTIFY_BEFORE_INSTALL;
        }
        Model.Options.ShowExitWarning = checkShowExitWarning.Checked; // checks if we have to be prompting the 'are you sure?' message on exit
    }
    #endregion

    #region " Clean up "
    /// <summary>
    /// The day count is assigned without clamping, so the stored value must lie within 5..60 or
    /// NumericUpDown throws ArgumentOutOfRangeException. A stored log size below 300 KB is shown as
    /// 300; for example 100 becomes 300, while 1200 is shown unchanged.
    /// </summary>
    private void populateCleanUpSettings()
    {
        checkCleanFiles.Checked = Model.Options.AutomaticDeleteArchiveFiles;
        updwnCleanFiles.Value = Model.Options.AutomaticDeleteDays;
        if (IxneLia.SharedCode.Log.MaxSize < Convert.ToInt32(updwnMaxLogSize.Minimum))
        {
            updwnMaxLogSize.Value = updwnMaxLogSize.Minimum;
        }
        else
        {
            updwnMaxLogSize.Value = IxneLia.SharedCode.Log.MaxSize;
        }
    }

    /// <summary>
    /// Pushes the day count to the running cleaner before deciding whether to start or stop it, so
    /// a cleaner started here uses the new age. Start happens only when cleanup is checked and the
    /// cleaner is not running, and stop only in the reverse case; the other two combinations
    /// already match and are left alone.
    /// </summary>
    private void saveCleanUpSettings()
    {
        Model.Options.AutomaticDeleteArchiveFiles = checkCleanFiles.Checked;
        Model.Options.AutomaticDeleteDays = Convert.ToInt32(updwnCleanFiles.Value);
        AutomateClient.batchDirectoryCleaner.MaxAgeDays = Model.Options.AutomaticDeleteDays;
        if (checkCleanFiles.Checked && !AutomateClient.batchDirectoryCleaner.DirectoryCleanerRunning)
        {
            try
            {
                AutomateClient.batchDirectoryCleaner.start();
            }
            catch (Exception ex)
            {
                DisplayError.ShowError("Automate", IxneLiaApplication.AppVersion, "Unexpected Error while Starting Directory Cleaner", ex.Message, ex, this);
            }
        }
        else if (!checkCleanFiles.Checked && AutomateClient.batchDirectoryCleaner.DirectoryCleanerRunning)
        {
            try
            {
                AutomateClient.batchDirectoryCleaner.stop();
            }
            catch (Exception ex)
            {
                DisplayError.ShowError("Automate", IxneLiaApplication.AppVersion, "Unexpected Error while Stopping Directory Cleaner", ex.Message, ex, this);
            }
        }

        try
        {
            // The log size is converted to an int in kilobytes, matching the value read from
            // Log.MaxSize on load.
            IxneLia.SharedCode.Log.MaxSize = Convert.ToInt32(updwnMaxLogSize.Value);
        }
        catch (Exception ex)
        {
            DisplayError.ShowError("Automate", IxneLiaApplication.AppVersion, "Unexpected Error while Saving Log Settings", ex.Message, ex, this);
        }


    }

    /// <summary>
    /// The default button is No (Button2), so pressing Enter does not delete the log. After a
    /// clean, one event is logged straight away so the new log starts with a record of the clean.
    /// </summary>
    private void cmdClearLog_Click(System.Object sender, System.EventArgs e)
    {
        try
        {
            DialogResult resp = MessageBox.Show("Are you sure you want to Clean the log file? Automate will delete the current logfile and re-create a one.\n\nIt is OK if you want to delete the current log.  This operation will not affect the use of Automate in any way.\nHowever, once you delete the logfile there is no way to get it back.", "Clean Log File?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (resp == DialogResult.Yes)
            {
                IxneLia.SharedCode.Log.clean();
                IxneLia.SharedCode.Log.logEvent("Log File Cleaned Successfuly.");
                MessageBox.Show("The log file was successfully re-created.\nAutomate will start logging to a new logfile now.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }
        catch (Exception ex)
        {
            DisplayError.ShowError("Automate", IxneLiaApplication.AppVersion, "Unexpected Error while Cleaning Log File", ex.Message, ex, this);
        }
    }
    #endregion

    #region " Network "
    /// <summary>
    /// TransWrapper stores milliseconds and the control shows seconds. For example, 30000 ms is
    /// shown as 30, and anything under 1000 ms is shown as the 1-second minimum. A value above 1800
    /// seconds would fall outside the control's range and make the Value setter throw.
    /// </summary>
    private void populateNetworkSettings()
    {
        if (IxneLiaApplication.TransWrapper.ServerTimeout < System.Convert.ToInt32(updwnWebServTimeout.Minimum) * 1000){
            updwnWebServTimeout.Value = updwnWebServTimeout.Minimum;
        }else {
            updwnWebServTimeout.Value = IxneLiaApplication.TransWrapper.ServerTimeout / 1000;
        }
    }

    private void saveNetworkSettings()
    {
        try
        {
            // Seconds are converted back to milliseconds; for example, 90 in the control is stored
            // as 90000.
            IxneLiaApplication.TransWrapper.ServerTimeout = System.Convert.ToInt32(updwnWebServTimeout.Value) * 1000;
        }
        catch (Exception ex)
        {
            DisplayError.ShowError("Automate", IxneLiaApplication.AppVersion, "Unexpected Error while Saving Network Settings", ex.Message, ex, this);
        }
    }

    #endregion

    #region " Authentication "

    /// <summary>
    /// Both the password and its confirmation are loaded, so an unchanged dialog passes the match
    /// check on OK.
    /// </summary>
    private void populateAuthenticationSettings()
    {
        txtUsername.Text = Model.Options.UserName;
        txtPassword.Text = Model.Options.Password;
        txtPasswordConfirm.Text = Model.Options.PasswordConfirm;
    }

    private void saveAuthenticationSettings()
    {
        Model.Options.UserName = txtUsername.Text;
        Model.Options.Password = txtPassword.Text;
        Model.Options.PasswordConfirm = txtPasswordConfirm.Text;
    }

    #endregion

    /// <summary>
    /// Goes through the normal Close path, so the Closing handler can still defer the close while a
    /// test is running.
    /// </summary>
    private void cmdCancel_Click(System.Object sender, System.EventArgs e)
    {
        this.Close();
    }

#endregion

#region " Make test authentication testing Asynch and non blocking "

    /// <summary>
    /// The four events below are raised on the worker thread, not the UI thread; the form
    /// subscribes to them only for the length of one test.
    /// </summary>
    public delegate void AuthenticationStartedEventHandler(System.Object sender, System.EventArgs e);
    public event AuthenticationStartedEventHandler AuthenticationStarted;

    public delegate void AuthenticationCancelledEventHandler(System.Object sender, System.EventArgs e);
    public event AuthenticationCancelledEventHandler AuthenticationCancelled;


    public delegate void AuthenticationCompleteEventHandler(System.Object sender, AuthenticationCompleteEventArgs e);
    public event AuthenticationCompleteEventHandler AuthenticationComplete;
    /// <summary>
    /// Carries the true or false result returned by Authenticate.
    /// </summary>
    public class AuthenticationCompleteEventArgs : EventArgs
    {
        public System.Boolean authenticationSuccessfull = false;
    }

    public delegate void AuthenticationFailedEventHandler(System.Object sender, AuthenticationFailedEventArgs e);
    public event AuthenticationFailedEventHandler AuthenticationFailed;
    /// <summary>
    /// Carries the exception that ended the test, other than a cancellation.
    /// </summary>
    public class AuthenticationFailedEventArgs : EventArgs
    {
        public System.Exception exception = null;
    }

    /// <summary>
    /// Copies nothing and checks for null only, so the handlers run synchronously on the raising
    /// thread; with no subscribers the event is skipped.
    /// </summary>
    protected virtual void OnAuthenticationStarted(EventArgs e)
    {
        if (AuthenticationStarted != null)
            AuthenticationStarted(this, e);
    }

    protected virtual void OnAuthenticationCancelled(EventArgs e)
    {
        if (AuthenticationCancelled != null)
            AuthenticationCancelled(this, e);
    }

    protected virtual void OnAuthenticationComplete(AuthenticationCompleteEventArgs e)
    {
        if (AuthenticationComplete != null)
            AuthenticationComplete(this, e);
    }

    protected virtual void OnAuthenticationFailed(AuthenticationFailedEventArgs e)
    {
        if (AuthenticationFailed != null)
            AuthenticationFailed(this, e);
    }

    private void cmdTestAuth_Click(object sender, EventArgs e)
    {
        // The click handler hands off straight away and returns, so the UI stays responsive while
        // the worker blocks on the network call.
        BeginAuthenticationTest(txtUsername.Text, txtPassword.Text);
    }

    /// <summary>
    /// Subscribe to the events of this class ...
    /// </summary>
    private void SubscribeToAuthenticationEvents()
    {
        AuthenticationStarted += new AuthenticationStartedEventHandler(FormOptions_AuthenticationStarted);
        AuthenticationComplete += new AuthenticationCompleteEventHandler(FormOptions_AuthenticationComplete);
        AuthenticationFailed += new AuthenticationFailedEventHandler(FormOptions_AuthenticationFailed);
        AuthenticationCancelled += new AuthenticationCancelledEventHandler(FormOptions_AuthenticationCancelled);
    }

    /// <summary>
    /// unSubscribe to the events of this class ...
    /// </summary>
    private void UnSubscribeToAuthenticationEvents()
    {
        AuthenticationStarted -= new AuthenticationStartedEventHandler(FormOptions_AuthenticationStarted);
        AuthenticationComplete -= new AuthenticationCompleteEventHandler(FormOptions_AuthenticationComplete);
        AuthenticationFailed -= new AuthenticationFailedEventHandler(FormOptions_AuthenticationFailed);
        AuthenticationCancelled -= new AuthenticationCancelledEventHandler(FormOptions_AuthenticationCancelled);
    }


    /// <summary>
    /// Update the status ...
    /// </summary>
    private void FormOptions_AuthenticationStarted(object sender, System.EventArgs e)
    {
        AuthenticationWasStarted();
    }

    /// <summary>
    /// Update the status ..
    /// </summary>
    private void FormOptions_AuthenticationCancelled(object sender, System.EventArgs e)
    {
        AuthenticationWasCancelled();
        // The unsubscribe runs only after the UI update returns, because Invoke waits for the UI
        // thread to finish the marshalled call.
        UnSubscribeToAuthenticationEvents();
    }

    /// <summary>
    /// Clear the status .. and check to see if we are Authenticated ... 
    /// </summary>
    private void FormOptions_AuthenticationComplete(object sender, AuthenticationCompleteEventArgs e)
    {
        AuthenticationWasComplete(e.authenticationSuccessfull);
        UnSubscribeToAuthenticationEvents();
    }

    /// <summary>
    /// Show an error dialog...
    /// </summary>
    private void FormOptions_AuthenticationFailed(object sender, AuthenticationFailedEventArgs e)
    {
        AuthenticationError(e.exception);
        UnSubscribeToAuthenticationEvents();
    }

    #region " delegates for thread safe updates to the GUI"
    private delegate void AuthenticationWasStartedDel();
    private delegate void AuthenticationWasCompleteDel(bool result);
    private delegate void AuthenticateWasCancelledDel();
    private delegate void AuthenticationErrorDel(Exception ex);
    #endregion

    /// <summary>
    /// update the status ...
    /// </summary>
    /// <remarks></remarks>
    private void AuthenticationWasStarted()
    {
        if (this.InvokeRequired)
        {
            AuthenticationWasStartedDel d = AuthenticationWasStarted;
            this.Invoke(d);
        }
        else
        {
            Log.logEvent("Authentication was stated");
            cmdCancelAuthentication.Enabled = true;
            lblStatusText.Text = "Attempting to Authenticate...";
            this.Cursor = Cursors.AppStarting;
        }
    }

    /// <summary>
    /// update the gui ..
    /// </summary>
    private void AuthenticationWasComplete(bool result)
    {
        // The same pattern applies here: the worker thread waits through Invoke while the result
        // message box is open.
        if (this.InvokeRequired)
        {
            AuthenticationWasCompleteDel d = AuthenticationWasComplete;
            this.Invoke(d, result);
        }
        else
        {
            this.Cursor = Cursors.Default;
            //update the status ...
            if (result)
            {
                MessageBox.Show("Authentication was successfull.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("Authentication failed. Please make sure you have the correct username and password.  Remember that passwords are case sensitive.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Restores the controls that BeginAuthenticationTest disabled, then lets a deferred
            // close go through.
            panelStatusContainer.Visible = false;
            groupBoxAuthentication.Enabled = true;
            CloseIfClosing();
            cmdOK.Enabled = true;
            State = FormState.Idle;
        }
    }

    /// <summary>
    /// The authentication was cancelled ..
    /// </summary>
    private void AuthenticationWasCancelled()
    {
        if (this.InvokeRequired)
        {
            AuthenticateWasCancelledDel d = AuthenticationWasCancelled;
            this.Invoke(d);
        }
        else
        {
            Log.logEvent("Authentication was cancelled");
            this.Cursor = Cursors.Default;
            panelStatusContainer.Visible = false;
            groupBoxAuthentication.Enabled = true;
            CloseIfClosing();
            cmdOK.Enabled = true;
            State = FormState.Idle;
        }

    }

    /// <summary>
    /// The authentication failed ..
    /// </summary>
    private void AuthenticationError(Exception ex)
    {
        if (this.InvokeRequired)
        {
            AuthenticationErrorDel d = AuthenticationError;
            this.Invoke(d, ex);
        }
        else
        {
            this.Cursor = Cursors.Default;
            DisplayError.ShowError("Automate", IxneLiaApplication.AppVersion, "Unexpected Error while Testing Authentication", ex.Message, ex, this);
            panelStatusContainer.Visible = false;
            groupBoxAuthentication.Enabled = true;
            CloseIfClosing();
            cmdOK.Enabled = true;
            State = FormState.Idle;
        }

    }

    /// <summary>
    /// This is the clickhandler for the the test authentication
    /// </summary>
    private void BeginAuthenticationTest(string username, string password)
    {
        if (txtPassword.Text != txtPasswordConfirm.Text)
        {
            MessageBox.Show("The Password and Confirm Password fields do not match.  Please make sure you enter the same password in both fields.", "Password Mismatch", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        else
        {
            groupBoxAuthentication.Enabled = false;
            cmdCancelAuthentication.Enabled = false;
            cmdOK.Enabled = false;
            panelStatusContainer.Visible = true;
            //start an asynch call ...hence the thread ...
            authenticationTestUsername = txtUsername.Text;
            authenticationTestPassword = txtPassword.Text;
            SubscribeToAuthenticationEvents();
            State = FormState.Busy;
            authenticationThread = new Thread(RunAuthenticationThread);
            authenticationThread.Name = "AuthenticationTest";
            // As a background thread it does not keep the process alive if the application exits
            // while Authenticate is still blocked.
            authenticationThread.IsBackground = true;
            authenticationThread.Start();
        }
    }


    /// <summary>
    /// This is the who kit and gooboodi ... Authentication is blocking so we have workaround it .. 
    /// We need to handle errors and events ... and pass them via custom events back to the UI thread.  
    /// We can only update the gui FROM the gui thread. 
    /// </summary>
    private void RunAuthenticationThread()
    {
        try
        {
            //fire an event .. that informs 'the world' that we have commenced authenticating ...
            OnAuthenticationStarted(EventArgs.Empty);
            AuthenticationCompleteEventArgs e = new AuthenticationCompleteEventArgs();
            e.authenticationSuccessfull = IxneLiaApplication.TransWrapper.Authenticate(authenticationTestUsername, authenticationTestPassword, "");
            OnAuthenticationComplete(e);
        }
        catch (RequestCancelledException)
        {
            OnAuthenticationCancelled(EventArgs.Empty);
        }
        catch (Exception ex)
        {
            // The full exception text, including the stack trace, goes to the log before the UI is
            // told about the failure.
            Log.logEvent("Error Testing Authentication:: " + ex.ToString());
            //uh-oh we errored out ...
            AuthenticationFailedEventArgs errorEventArgs = new AuthenticationFailedEventArgs();
            errorEventArgs.exception = ex;
            OnAuthenticationFailed(errorEventArgs);
        }
    }

    /// <summary>
    /// Cancel the test authentication proces ...
    /// </summary>
    private void CancelAuthenticationTest()
    {
        IxneLiaApplication.TransWrapper.cancelRequest();
    }

    private void cmdCancelAuthentication_Click(object sender, System.EventArgs e)
    {
        CancelAuthenticationTest();
    }

    /// <summary>
    /// Check to see if the user has changed his mind and has click X or close  .. so we have to close the edit form too ...
    /// </summary>
    private delegate void CloseIfClosingDel();
    /// <summary>
    /// Acts only when a close was deferred during a test. State is set to Closed before calling
    /// Close, because the Closing handler would cancel the close again while State is still
    /// Closing.
    /// </summary>
    private void CloseIfClosing()
    {
        if (this.InvokeRequired)
        {
            CloseIfClosingDel d = CloseIfClosing;
            this.Invoke(d);
        }
        else
        {
            if (State == FormState.Closing)
            {
                State = FormState.Closed;
                this.Close();
            }
        }
    }

#endregion 
}

}
