/*
 * A user control that lists download jobs in a read-only, single-selection grid and keeps a
 * hashtable from job name to a DownloadJobRow, which pairs each job with its grid row. The
 * constructor builds the grid columns first. The Load event then calls LoadDownloadJobs, which
 * clears the grid and the index and re-adds each job from AutomateClient.DownloadJobManager
 * through AddDownloadJob. RefreshDownloadJob and the icon helpers find a row by name through that
 * hashtable, so a job can only be updated after AddDownloadJob has indexed it. A close click on
 * the title panel is passed on as this control's own CloseBttnClicked event.
 */
using System;
using System.Drawing;
using System.Collections;
using Automate.Model;

namespace Automate.UI
{

	/// <summary>
	/// Displays a list of download jobs with their schedule flag, last run time,
	/// status and an icon for the outcome of the last run.
	/// </summary>
	public class DownloadJobsList : System.Windows.Forms.UserControl
	{

		#region Member variables

		private PanelTitle panelTitleJobsList;
		private System.Windows.Forms.Panel panelBorder;
		private Xceed.Grid.GridControl gridDownloadJobs;
		private Xceed.Grid.DataRow dataRow1;
		private Xceed.Grid.GroupByRow groupByRow1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private System.Windows.Forms.ImageList imageListStatusIcons;

		#endregion

		// end of Member variables

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DownloadJobsList));
			this.panelTitleJobsList = new Automate.UI.PanelTitle();
			this.panelBorder = new System.Windows.Forms.Panel();
			this.gridDownloadJobs = new Xceed.Grid.GridControl();
			this.dataRow1 = new Xceed.Grid.DataRow();
			this.groupByRow1 = new Xceed.Grid.GroupByRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this.imageListStatusIcons = new System.Windows.Forms.ImageList(this.components);
			this.panelBorder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridDownloadJobs)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelTitleJobsList
			// 
			this.panelTitleJobsList.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTitleJobsList.Location = new System.Drawing.Point(0, 0);
			this.panelTitleJobsList.Name = "panelTitleJobsList";
			this.panelTitleJobsList.Size = new System.Drawing.Size(357, 24);
			this.panelTitleJobsList.TabIndex = 2;
			this.panelTitleJobsList.Title = "Download Job List";
			// 
			// panelBorder
			// 
			this.panelBorder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.panelBorder.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelBorder.Controls.Add(this.gridDownloadJobs);
			this.panelBorder.Location = new System.Drawing.Point(3, 27);
			this.panelBorder.Name = "panelBorder";
			this.panelBorder.Size = new System.Drawing.Size(351, 153);
			this.panelBorder.TabIndex = 3;
			// 
			// gridDownloadJobs
			// 
			this.gridDownloadJobs.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.gridDownloadJobs.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gridDownloadJobs.DataRowTemplate = this.dataRow1;
			this.gridDownloadJobs.FixedHeaderRows.Add(this.groupByRow1);
			this.gridDownloadJobs.FixedHeaderRows.Add(this.columnManagerRow1);
			this.gridDownloadJobs.GridLineBackColor = System.Drawing.Color.Gainsboro;
			this.gridDownloadJobs.GridLineColor = System.Drawing.Color.LightGray;
			this.gridDownloadJobs.HideSelection = false;
			this.gridDownloadJobs.Location = new System.Drawing.Point(1, 1);
			this.gridDownloadJobs.Name = "gridDownloadJobs";
			this.gridDownloadJobs.ReadOnly = true;
			this.gridDownloadJobs.RowSelectorPane.Visible = false;
			this.gridDownloadJobs.SelectionMode = System.Windows.Forms.SelectionMode.One;
			this.gridDownloadJobs.Size = new System.Drawing.Size(349, 151);
			this.gridDownloadJobs.TabIndex = 3;
			// 
			// dataRow1
			// 
			this.dataRow1.AllowCellNavigation = false;
			// 
			// groupByRow1
			// 
			this.groupByRow1.Visible = false;
			// 
			// columnManagerRow1
			// 
			this.columnManagerRow1.AllowCellNavigation = false;
			this.columnManagerRow1.AllowColumnReorder = false;
			this.columnManagerRow1.AllowSort = false;
			// 
			// imageListStatusIcons
			// 
			this.imageListStatusIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListStatusIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatusIcons.ImageStream")));
			this.imageListStatusIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// DownloadJobsList
			// 
			this.Controls.Add(this.panelBorder);
			this.Controls.Add(this.panelTitleJobsList);
			this.Name = "DownloadJobsList";
			this.Size = new System.Drawing.Size(357, 186);
			this.Load += new System.EventHandler(this.DownloadJobsList_Load);
			this.panelBorder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridDownloadJobs)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		// end of Component Designer generated code

		
		#region Constructor

		/// <summary>
		/// This control loads a list of download jobs and
		/// raises an event when the user closes it.
		/// </summary>
		public DownloadJobsList()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Must follow InitializeComponent, because it adds columns to gridDownloadJobs and
			// creates htDownloadJobIndex, which LoadDownloadJobs and every lookup depend on.
			InitializeGrid();

			panelTitleJobsList.CloseBttnClicked += new
				Automate.UI.PanelTitle.CloseBttnClickedEventHandler(panelTitleJobsList_CloseBttnClicked);
		}

		#endregion
		// end of Constructor


		#region Events

		public delegate void CloseBttnClickedEventHandler(object sender, EventArgs e);
		
		/// <summary>
		/// Raised through OnCloseBttnClicked, which does nothing when there are no subscribers.
		/// </summary>
		public event CloseBttnClickedEventHandler CloseBttnClicked;
		
		protected virtual void OnCloseBttnClicked(EventArgs e)
		{
			if (CloseBttnClicked != null)
				CloseBttnClicked(this, e);
		}
		#endregion
		// end of Events


		#region Properties

		public Automate.Model.DownloadJob SelectedDownloadJob
		{
			get
			{
				// With single selection this loop runs at most once. It stores the row's name in
				// lastSelectedJobName, so reading this property decides which row a later reload
				// reselects. Returns null when no row is selected or the name is not in the index.
				foreach (Xceed.Grid.DataRow row in gridDownloadJobs.SelectedRows)
				{
					lastSelectedJobName = (string)row.Cells["Name"].Value;
					return GetDownloadJob(row.Cells["Name"].Value.ToString());
				}
				return null;
			}
		}

		public int TotalRows
		{
			get { return gridDownloadJobs.DataRows.Count; }
		}

		#endregion
		// end of Properties


		#region Member variables

		private Hashtable htDownloadJobIndex;
		/// <summary>
		/// Starts empty and is set only by the SelectedDownloadJob getter. AddDownloadJob compares
		/// each job name with it to restore the selection after LoadDownloadJobs rebuilds the rows.
		/// </summary>
		private string lastSelectedJobName = "";

		#endregion


		#region Methods

		/// <summary>
		/// Create and configure grid columns visble and invisible.
		/// </summary>
		private void InitializeGrid()
		{
			htDownloadJobIndex = new Hashtable();

			gridDownloadJobs.BeginInit();

			// Holds an image from imageListStatusIcons, or null for no icon. Its 16-pixel width
			// matches the 16x16 image size.
			Xceed.Grid.Column columnStatusIcon = new Xceed.Grid.Column("StatusIcon",
				typeof(System.Drawing.Bitmap));
			columnStatusIcon.Title = "";
			columnStatusIcon.Width = 16;
			gridDownloadJobs.Columns.Add(columnStatusIcon);

			// The column names double as cell keys in AddDownloadJob and RefreshDownloadJob, so
			// renaming a column means changing those strings too.
			Xceed.Grid.Column columnName = new Xceed.Grid.Column("Name");
			columnName.Title = "Download Job Name";
			columnName.Width = 150;
			gridDownloadJobs.Columns.Add(columnName);

			Xceed.Grid.Column columnScheduled = new Xceed.Grid.Column("Scheduled");
			columnScheduled.Title = "Scheduled";
			columnScheduled.Width = 80;
			gridDownloadJobs.Columns.Add(columnScheduled);

			Xceed.Grid.Column columnLastRun = new Xceed.Grid.Column("LastRun");
			columnLastRun.Title = "Last Run";
			columnLastRun.Width = 120;
			gridDownloadJobs.Columns.Add(columnLastRun);

			Xceed.Grid.Column columnStatus = new Xceed.Grid.Column("Status");
			columnStatus.Title = "Status";
			columnStatus.Width = 220;
			gridDownloadJobs.Columns.Add(columnStatus);
			
			gridDownloadJobs.EndInit();
		}
		
		/// <summary>
		/// Does a reverse lookup on the hashtable to get the download job, which is an automate object.
		/// </summary>
		public DownloadJob GetDownloadJob(string downloadJobName) 
		{
			// The hashtable indexer returns null for an unknown name, so a missing job gives null
			// here rather than an exception.
			DownloadJobRow downloadJobRow = ((DownloadJobRow)htDownloadJobIndex[downloadJobName]);
			if (downloadJobRow != null && downloadJobRow.Job != null) 
			{
				return downloadJobRow.Job;
			}
			
			return null;
		}

		/// <summary>
		/// Does a reverse lookup on the hashtable to get the download job, which is an automate object.
		/// </summary>
		public DownloadJobRow GetDownloadJobRow(string downloadJobName) 
		{
			// Returns null for an unindexed name. RefreshDownloadJob and the SetIcon helpers use
			// the result without a null check.
			return ((DownloadJobRow)htDownloadJobIndex[downloadJobName]);
		}
					
		/// <summary>
		/// Loads a list of jobs that are in the DownloadJob table
		/// </summary>
		public void LoadDownloadJobs()
		{
			// Clears only the grid selection. lastSelectedJobName is kept so AddDownloadJob can
			// select the same job again.
			gridDownloadJobs.SelectedRows.Clear();

			htDownloadJobIndex.Clear();
			gridDownloadJobs.DataRows.Clear();
			// When there is no manager, the grid is simply left empty.
			if(AutomateClient.DownloadJobManager != null)
			{
				foreach (DownloadJob downloadJob in AutomateClient.DownloadJobManager.DownloadJobs)
				{
					this.AddDownloadJob(downloadJob);
				}
			}
			gridDownloadJobs.Refresh();
		}


		/// <summary>
		/// Event that occurs when the user selects the X on the title bar.
		/// </summary>
		private void panelTitleJobsList_CloseBttnClicked(object sender, EventArgs e)
		{
			this.OnCloseBttnClicked(e);
		}

		private void DownloadJobsList_Load(object sender, EventArgs e)
		{
			LoadDownloadJobs();
		}

		public void RefreshDownloadJob(string jobName)
		{
			// jobName must already be in the index, otherwise jobRow is null and the next
			// line throws.
			DownloadJobRow jobRow = GetDownloadJobRow(jobName);
			jobRow.Row.Cells["Status"].Value = jobRow.Job.JobStatus;
			// Uses the same icon mapping as AddDownloadJob: index 0 for Success, 1 for Failure, 2
			// for Unknown, and no icon for NotSet. Change both together. Only Status, the icon and
			// LastRun are updated here; the Scheduled cell keeps its old value.
			switch(jobRow.Job.Outcome)
			{
				case Automate.Model.DownloadJob.DownloadJobOutcome.Success:
					jobRow.Row.Cells["StatusIcon"].Value = this.imageListStatusIcons.Images[0];
					break;
				case Automate.Model.DownloadJob.DownloadJobOutcome.Failure:
					jobRow.Row.Cells["StatusIcon"].Value = this.imageListStatusIcons.Images[1];
					break;
				case Automate.Model.DownloadJob.DownloadJobOutcome.Unknown:
					jobRow.Row.Cells["StatusIcon"].Value = this.imageListStatusIcons.Images[2];
					break;
				case Automate.Model.DownloadJob.DownloadJobOutcome.NotSet:
					jobRow.Row.Cells["StatusIcon"].Value = null;
					break;
			}
			// DateTime.MinValue means the job has never started, so the cell is blank. Any other
			// value shows as the short date, a space and the short time in the current culture.
			if(DateTime.MinValue == jobRow.Job.DateLastStarted)
			{
				jobRow.Row.Cells["LastRun"].Value = "";
			}
			else
			{
				jobRow.Row.Cells["LastRun"].Value = jobRow.Job.DateLastStarted.ToShortDateString() + " " + jobRow.Job.DateLastStarted.ToShortTimeString();
			}
			this.gridDownloadJobs.Refresh();
		}

		/// <summary>
		/// The three helpers below set only the icon cell, with the same indices as the outcome
		/// switch. They do not refresh the grid.
		/// </summary>
		private void SetIconToSuccess(string jobName)
		{
			DownloadJobRow jobRow = GetDownloadJobRow(jobName);
			jobRow.Row.Cells["StatusIcon"].Value = this.imageListStatusIcons.Images[0];
		}

		private void SetIconToError(string jobName)
		{
			DownloadJobRow jobRow = GetDownloadJobRow(jobName);
			jobRow.Row.Cells["StatusIcon"].Value = this.imageListStatusIcons.Images[1];
		}

		private void SetIconToNothing(string jobName)
		{
			DownloadJobRow jobRow = GetDownloadJobRow(jobName);
			jobRow.Row.Cells["StatusIcon"].Value = null;
		}

		#endregion
		// end of Methods

		
		#region Private Methods

		/// <summary>
		/// Add a new jobto grid control and hashtable
		/// </summary>
		private void AddDownloadJob(DownloadJob job)
		{
			// A null job is skipped, with no row and no index entry.
			if (job != null)
			{
				//Add to grid
				DownloadJobRow downloadJobRow = new DownloadJobRow(job);
				// The new row's cells are filled in below and then committed by EndEdit.
				downloadJobRow.Row = this.gridDownloadJobs.DataRows.AddNew();
				switch(job.Outcome)
				{
					case Automate.Model.DownloadJob.DownloadJobOutcome.Success:
						downloadJobRow.Row.Cells["StatusIcon"].Value = this.imageListStatusIcons.Images[0];
						break;
					case Automate.Model.DownloadJob.DownloadJobOutcome.Failure:
						downloadJobRow.Row.Cells["StatusIcon"].Value = this.imageListStatusIcons.Images[1];
						break;
					case Automate.Model.DownloadJob.DownloadJobOutcome.Unknown:
						downloadJobRow.Row.Cells["StatusIcon"].Value = this.imageListStatusIcons.Images[2];
						break;
					case Automate.Model.DownloadJob.DownloadJobOutcome.NotSet:
						downloadJobRow.Row.Cells["StatusIcon"].Value = null;
						break;
				}
				downloadJobRow.Row.Cells["Name"].Value = job.Name;
				// With no schedule, the Scheduled cell stays empty rather than showing "No".
				if (job.Schedule != null)
				{
					downloadJobRow.Row.Cells["Scheduled"].Value = (job.Schedule.Enabled ? "Yes" : "No");
				}
				if(DateTime.MinValue == downloadJobRow.Job.DateLastStarted)
				{
					downloadJobRow.Row.Cells["LastRun"].Value = "";
				}
				else
				{
					downloadJobRow.Row.Cells["LastRun"].Value = job.DateLastStarted.ToShortDateString() + " " + job.DateLastStarted.ToShortTimeString();
				}
				downloadJobRow.Row.Cells["Status"].Value = job.JobStatus;
				downloadJobRow.Row.EndEdit();

				//Add item to the hastable for lookup by name
				if (!htDownloadJobIndex.Contains(job.Name))
				{
					htDownloadJobIndex.Add(job.Name, downloadJobRow);
				}

				// Moves the selection to the row named like the last one read. With duplicate
				// names, the last matching row ends up selected, because the selection is cleared
				// before each add.
				if(this.lastSelectedJobName == job.Name)
				{
					gridDownloadJobs.SelectedRows.Clear();
					gridDownloadJobs.SelectedRows.Add(downloadJobRow.Row);
				}
				// Repaints after every added row. LoadDownloadJobs also refreshes once after the
				// whole loop.
				gridDownloadJobs.Refresh();
			}
		}


		#endregion
		// end of Private Methods

		
	}
}
