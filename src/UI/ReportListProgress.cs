/*
 * A progress panel shows a status text above a progress bar that callers size and fill through
 * properties. Setting the value to exactly 100 starts a timer that hides the bar after two
 * seconds. The timer's SynchronizingObject is the control itself, so the Elapsed handler runs on
 * the UI thread and can change Visible.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;

namespace Automate.UI
{
	public class ReportListProgress : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox groupBoxProgress;
		private System.Windows.Forms.Label lblProgress;
		private System.Windows.Forms.ProgressBar progressBarRCF;
		private System.Timers.Timer timerHideProgressBar;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ReportListProgress()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The timer is disposed here directly because it is not added to components.
				timerHideProgressBar.Dispose();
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
			this.groupBoxProgress = new System.Windows.Forms.GroupBox();
			this.progressBarRCF = new System.Windows.Forms.ProgressBar();
			this.lblProgress = new System.Windows.Forms.Label();
			this.timerHideProgressBar = new System.Timers.Timer();
			this.groupBoxProgress.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timerHideProgressBar)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxProgress
			// 
			this.groupBoxProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxProgress.Controls.Add(this.progressBarRCF);
			this.groupBoxProgress.Controls.Add(this.lblProgress);
			this.groupBoxProgress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxProgress.Location = new System.Drawing.Point(6, 6);
			this.groupBoxProgress.Name = "groupBoxProgress";
			this.groupBoxProgress.Size = new System.Drawing.Size(399, 60);
			this.groupBoxProgress.TabIndex = 0;
			this.groupBoxProgress.TabStop = false;
			this.groupBoxProgress.Text = "Progress";
			// 
			// progressBarRCF
			// 
			this.progressBarRCF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBarRCF.Location = new System.Drawing.Point(6, 39);
			this.progressBarRCF.Name = "progressBarRCF";
			this.progressBarRCF.Size = new System.Drawing.Size(387, 15);
			this.progressBarRCF.Step = 1;
			this.progressBarRCF.TabIndex = 1;
			this.progressBarRCF.Value = 50;
			// 
			// lblProgress
			// 
			this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblProgress.Location = new System.Drawing.Point(6, 18);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(387, 21);
			this.lblProgress.TabIndex = 0;
			this.lblProgress.Text = "Display Progress Here";
			// 
			// timerHideProgressBar
			// 
			this.timerHideProgressBar.Enabled = false;
			this.timerHideProgressBar.SynchronizingObject = this;
			this.timerHideProgressBar.Elapsed += new System.Timers.ElapsedEventHandler(this.timerHideProgressBar_Elapsed);
			// 
			// ReportListProgress
			// 
			this.Controls.Add(this.groupBoxProgress);
			this.Name = "ReportListProgress";
			this.Size = new System.Drawing.Size(411, 69);
			this.groupBoxProgress.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.timerHideProgressBar)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		public string StatusText
		{
			get { return lblProgress.Text; }
			set { lblProgress.Text = value; }
		}

		public bool ShowProgressBar
		{
			get { return progressBarRCF.Visible; }
			set { progressBarRCF.Visible = value; }
		}

		public int ProgressBarMin
		{
			set { progressBarRCF.Minimum = value; }
		}

		public int ProgressBarMax
		{
			set { progressBarRCF.Maximum = value; }
		}

		public int ProgressBarValue
		{
			set {
				// ProgressBar rejects values outside ProgressBarMin to ProgressBarMax. Only a
				// value of exactly 100 triggers the delayed hide, whatever the maximum is.
				progressBarRCF.Value = value;
					
				// Hide the progress bar with a nice delay.
				if(value == 100)
				{
					HideProgressBarWithDelay();
				}
			}
		}		

		public void HideProgressBarWithDelay()
		{
			// Two seconds is the default delay.
			HideProgressBarWithDelay(2);
		}

		private void timerHideProgressBar_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// The timer restarts each interval by default, so it is stopped first to make the hide
			// happen once.
			timerHideProgressBar.Stop();
			timerHideProgressBar.Elapsed -= new ElapsedEventHandler(timerHideProgressBar_Elapsed);
			progressBarRCF.Visible = false;
		}

		public void HideProgressBarWithDelay(int delaySeconds)
		{
			timerHideProgressBar.Elapsed += new ElapsedEventHandler(timerHideProgressBar_Elapsed);
			// Interval is in milliseconds, so a delaySeconds of 2 gives 2000.
			timerHideProgressBar.Interval = delaySeconds * 1000;
			timerHideProgressBar.Start();
		}

	}
}
