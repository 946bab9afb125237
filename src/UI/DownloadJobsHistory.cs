/*
 * Shows a read-only grid of past download job runs in a bordered panel below a title bar that has
 * a close button. The constructor builds the controls, relays the title bar's close click as this
 * control's own CloseBttnClicked event, and defines the grid columns. The Load event then fills
 * the rows from AutomateClient.DownloadJobHistoryManager. Each row keeps the whole history object
 * in a hidden Object column, which GetSelected reads back, while the visible cells copy its
 * fields. LoadHistoryEntries can be called again to rebuild the rows from the manager's current
 * list.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Automate.UI
{
    /// <summary>
    /// UserControl for historical Download Jobs
    /// </summary>
    public class DownloadJobsHistory : System.Windows.Forms.UserControl
    {
        private PanelTitle panelTitleJobsHistory;
        public delegate void CloseBttnClickedEventHandler(object sender, EventArgs e);
        private Xceed.Grid.DataRow dataRow1;
        private Xceed.Grid.GroupByRow groupByRow1;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private Xceed.Grid.GridControl gridJobHistory;
        private System.Windows.Forms.Panel panelBorder;
        private System.Windows.Forms.ImageList imageListDownloadHistory;
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Raised when the title bar's close button is clicked; the sender is this control, not the
        /// title panel.
        /// </summary>
        public event CloseBttnClickedEventHandler CloseBttnClicked;
        protected virtual void OnCloseBttnClicked(EventArgs e)
        {
            if (CloseBttnClicked != null)
                CloseBttnClicked(this, e);
        }

        public DownloadJobsHistory()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Wired after InitializeComponent, because the title panel only exists once that call
            // has created it.
            panelTitleJobsHistory.CloseBttnClicked += new PanelTitle.CloseBttnClickedEventHandler(panelTitleJobsHistory_CloseBttnClicked);
            // Columns must exist before Load runs LoadHistoryEntries, since AddHistoryEntry
            // addresses cells by these column names.
            InitializeGrid();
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DownloadJobsHistory));
            this.panelTitleJobsHistory = new PanelTitle();
            this.gridJobHistory = new Xceed.Grid.GridControl();
            this.dataRow1 = new Xceed.Grid.DataRow();
            this.groupByRow1 = new Xceed.Grid.GroupByRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.panelBorder = new System.Windows.Forms.Panel();
            this.imageListDownloadHistory = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridJobHistory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.panelBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTitleJobsHistory
            // 
            this.panelTitleJobsHistory.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTitleJobsHistory.Location = new System.Drawing.Point(0, 0);
            this.panelTitleJobsHistory.Name = "panelTitleJobsHistory";
            this.panelTitleJobsHistory.Size = new System.Drawing.Size(357, 24);
            this.panelTitleJobsHistory.TabIndex = 3;
            this.panelTitleJobsHistory.Title = "Download Job History";
            // 
            // gridJobHistory
            // 
            this.gridJobHistory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
            this.gridJobHistory.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridJobHistory.DataRowTemplate = this.dataRow1;
            this.gridJobHistory.FixedHeaderRows.Add(this.groupByRow1);
            this.gridJobHistory.FixedHeaderRows.Add(this.columnManagerRow1);
            this.gridJobHistory.GridLineBackColor = System.Drawing.Color.Gainsboro;
            this.gridJobHistory.GridLineColor = System.Drawing.Color.LightGray;
            this.gridJobHistory.Location = new System.Drawing.Point(1, 1);
            this.gridJobHistory.Name = "gridJobHistory";
            this.gridJobHistory.ReadOnly = true;
            this.gridJobHistory.RowSelectorPane.Visible = false;
            this.gridJobHistory.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.gridJobHistory.Size = new System.Drawing.Size(349, 151);
            this.gridJobHistory.TabIndex = 4;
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
            this.columnManagerRow1.AllowSort = true;
            // 
            // panelBorder
            // 
            this.panelBorder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
            this.panelBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelBorder.Controls.Add(this.gridJobHistory);
            this.panelBorder.Location = new System.Drawing.Point(3, 27);
            this.panelBorder.Name = "panelBorder";
            this.panelBorder.Size = new System.Drawing.Size(351, 153);
            this.panelBorder.TabIndex = 5;
            // 
            // imageListDownloadHistory
            // 
            this.imageListDownloadHistory.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListDownloadHistory.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDownloadHistory.ImageStream")));
            this.imageListDownloadHistory.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // DownloadJobsHistory
            // 
            this.Controls.Add(this.panelBorder);
            this.Controls.Add(this.panelTitleJobsHistory);
            this.Name = "DownloadJobsHistory";
            this.Size = new System.Drawing.Size(357, 186);
            this.Load += new System.EventHandler(this.DownloadJobsHistory_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridJobHistory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.panelBorder.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Total Rows of row collection.
        /// </summary>
        public int TotalRows
        {
            // Counts the rows now in the grid, so it reads zero until Load or LoadHistoryEntries
            // has filled it.
            get { return gridJobHistory.DataRows.Count;}
        }

        private void panelTitleJobsHistory_CloseBttnClicked(object sender, EventArgs e)
        {
            OnCloseBttnClicked(e);
        }

        private void DownloadJobsHistory_Load(object sender, System.EventArgs e)
        {
            LoadHistoryEntries();
        }

        /// <summary>
        /// Initialize the grid.
        /// </summary>
        private void InitializeGrid()
        {
            // The column additions are bracketed by BeginInit and EndInit so the grid takes them
            // as one batch.
            gridJobHistory.BeginInit();
            // Hidden column holding the DownloadJobHistory object itself, so GetSelected can map a
            // selected row back to its model entry.
            Xceed.Grid.Column objectColumn = new Xceed.Grid.Column("Object", typeof(Automate.Model.DownloadJobHistory));
            objectColumn.Visible = false;
            gridJobHistory.Columns.Add(objectColumn);

            Xceed.Grid.Column nameColumn = new Xceed.Grid.Column("Name");
            nameColumn.Title = "Download Job Name";
            nameColumn.Width = 150;
            gridJobHistory.Columns.Add(nameColumn);

            Xceed.Grid.Column startedColumn = new Xceed.Grid.Column("Started", typeof(DateTime));
            startedColumn.Width = 140;
            gridJobHistory.Columns.Add(startedColumn);

            Xceed.Grid.Column finishedColumn = new Xceed.Grid.Column("Finished", typeof(DateTime));
            finishedColumn.Width = 140;
            gridJobHistory.Columns.Add(finishedColumn);

            // Filled with the text Yes or No from CalledFromScheduler, so the column is created
            // without a type.
            Xceed.Grid.Column calledbySchedulerColumn = new Xceed.Grid.Column("Unattended");
            calledbySchedulerColumn.Width = 80;
            gridJobHistory.Columns.Add(calledbySchedulerColumn);

            Xceed.Grid.Column reportsColumn = new Xceed.Grid.Column("Reports", typeof(int));
            reportsColumn.Title = "Reports Downloaded";
            reportsColumn.Width = 130;
            gridJobHistory.Columns.Add(reportsColumn);

            Xceed.Grid.Column tasklistNameColumn = new Xceed.Grid.Column("TaskList");
            tasklistNameColumn.Title = "TaskList Executed";
            tasklistNameColumn.Width = 150;
            gridJobHistory.Columns.Add(tasklistNameColumn);

            // Holds one of two images from imageListDownloadHistory, chosen per row by whether the
            // batch file exists; the empty title and the 16-pixel width fit the 16x16 image size.
            Xceed.Grid.Column batchExistsColumn = new Xceed.Grid.Column("BatchExists", typeof(System.Drawing.Bitmap));
            batchExistsColumn.Title = "";
            batchExistsColumn.Width = 16;
            gridJobHistory.Columns.Add(batchExistsColumn);

            Xceed.Grid.Column xmlFilePathColumn = new Xceed.Grid.Column("Path");
            xmlFilePathColumn.Title = "Batch Filename";
            xmlFilePathColumn.Width = 240;
            // EllipsisPath trims a long path in the middle, which keeps the file name at its end
            // visible.
            xmlFilePathColumn.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            gridJobHistory.Columns.Add(xmlFilePathColumn);

            gridJobHistory.EndInit();
        }

        /// <summary>
        /// Load all the history entries known to the Download Job History Manager.
        /// </summary>
        public void LoadHistoryEntries()
        {
            // Clearing first means that repeated calls rebuild the grid instead of appending
            // duplicate rows.
            gridJobHistory.DataRows.Clear();
            
            // With no manager the grid is left empty.
            if(AutomateClient.DownloadJobHistoryManager != null)
            {
                foreach(Automate.Model.DownloadJobHistory historyEntry in AutomateClient.DownloadJobHistoryManager.DownloadJobHistoryList)
                    AddHistoryEntry(historyEntry);
            }
        }

        /// <summary>
        /// Gets the selected Download Job History entry, on the UI.
        /// </summary>
        /// <returns></returns>
        public Automate.Model.DownloadJobHistory GetSelected()
        {
            // Takes the first selected row; the grid's SelectionMode of One allows a single
            // selection, and this call expects one to be present.
            Xceed.Grid.DataRow dataRow = (Xceed.Grid.DataRow)gridJobHistory.SelectedRows[0];
            // The cell value is the model object that AddHistoryEntry stored, cast back to its
            // type.
            return (Automate.Model.DownloadJobHistory)dataRow.Cells["Object"].Value;
        }

        private void AddHistoryEntry(Automate.Model.DownloadJobHistory historyEntry)
        {
            // Null entries in the manager's list are skipped, so TotalRows can be lower than that
            // list's count.
            if(historyEntry != null)
            {
                // The new row is committed by EndEdit after all of its cells are set.
                Xceed.Grid.DataRow dataRow = gridJobHistory.DataRows.AddNew();
                dataRow.Cells["Object"].Value = historyEntry;
                dataRow.Cells["Name"].Value = historyEntry.Name;
                dataRow.Cells["Started"].Value = historyEntry.DateTimeStarted;
                dataRow.Cells["Finished"].Value = historyEntry.DateTimeFinished;
                dataRow.Cells["Unattended"].Value = historyEntry.CalledFromScheduler ? "Yes" : "No";
                dataRow.Cells["Reports"].Value = historyEntry.QuantityDownloaded;
                dataRow.Cells["TaskList"].Value = historyEntry.TaskListName;
                // File.Exists returns false for a null or empty path and for a directory, so those
                // rows get the second image; only a path to an existing file gets the first.
                dataRow.Cells["BatchExists"].Value = File.Exists(historyEntry.BatchFileDirectory) ? imageListDownloadHistory.Images[0] : imageListDownloadHistory.Images[1];
                dataRow.Cells["Path"].Value = historyEntry.BatchFileDirectory;
                dataRow.EndEdit();
            }
        }
    }
}
