/*
 * A read-only grid shows one row per batch entry, with an outcome icon, an action text and report,
 * patient, order and voice details. AddBatchEntry builds each row and stores a BatchEntryRow, the
 * entry paired with its grid row, in htBatchIndex under the report id. The lookup methods find
 * that pair again by report id to update the icon or action text, select rows, or flag entries as
 * selected. ClearBatchEntries empties the grid and the index together.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Automate.Model;
using Xceed.Grid;
using IxneLia.SharedCode;

namespace Automate.UI
{
	public class ReportList : System.Windows.Forms.UserControl
	{	
		private Xceed.Grid.GridControl gridReports;
		private Xceed.Grid.GroupByRow groupByRow1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Xceed.Grid.DataRow dataRowTemplate1;
		private System.Windows.Forms.ImageList imageListReports;
		private System.Windows.Forms.Panel panelBorder;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Written by AddBatchEntry. The lookup methods read it with the key reportID.ToString(),
		/// so report 42 is looked up under "42".
		/// </summary>
		private Hashtable htBatchIndex;
		
		public ReportList()
		{
			InitializeComponent();
			// InitializeGrid needs the grid that InitializeComponent creates, so the two calls
			// must stay in this order.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReportList));
            this.gridReports = new Xceed.Grid.GridControl();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.groupByRow1 = new Xceed.Grid.GroupByRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.imageListReports = new System.Windows.Forms.ImageList(this.components);
            this.panelBorder = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.gridReports)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.panelBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridReports
            // 
            this.gridReports.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridReports.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridReports.DataRowTemplate = this.dataRowTemplate1;
            this.gridReports.FixedHeaderRows.Add(this.groupByRow1);
            this.gridReports.FixedHeaderRows.Add(this.columnManagerRow1);
            this.gridReports.GridLineBackColor = System.Drawing.Color.Gainsboro;
            this.gridReports.GridLineColor = System.Drawing.Color.LightGray;
            this.gridReports.GridLineStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
            this.gridReports.Location = new System.Drawing.Point(1, 1);
            this.gridReports.Name = "gridReports";
            this.gridReports.ReadOnly = true;
            this.gridReports.RowSelectorPane.Visible = false;
            this.gridReports.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.gridReports.Size = new System.Drawing.Size(508, 280);
            this.gridReports.TabIndex = 0;
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.AllowCellNavigation = false;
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
            // imageListReports
            // 
            this.imageListReports.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListReports.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListReports.ImageStream")));
            this.imageListReports.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panelBorder
            // 
            this.panelBorder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelBorder.Controls.Add(this.gridReports);
            this.panelBorder.Location = new System.Drawing.Point(6, 6);
            this.panelBorder.Name = "panelBorder";
            this.panelBorder.Size = new System.Drawing.Size(510, 282);
            this.panelBorder.TabIndex = 1;
            // 
            // ReportList
            // 
            this.Controls.Add(this.panelBorder);
            this.Name = "ReportList";
            this.Size = new System.Drawing.Size(522, 294);
            ((System.ComponentModel.ISupportInitialize)(this.gridReports)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.panelBorder.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

		private void InitializeGrid()
		{
			htBatchIndex = new Hashtable();

			gridReports.BeginInit();

			// Holds an icon bitmap taken from imageListReports. The width of 16 matches the list's
			// 16x16 images, and the title is left blank.
			Xceed.Grid.Column outcomeColumn = new Xceed.Grid.Column("Outcome", typeof(Bitmap));
			outcomeColumn.Title = "";
			outcomeColumn.Width = 16;
			gridReports.Columns.Add(outcomeColumn);

			Xceed.Grid.Column reportIDColumn = new Xceed.Grid.Column("ReportID", typeof(int));
			reportIDColumn.Title = "Report ID";
            reportIDColumn.Width = 80;
			gridReports.Columns.Add(reportIDColumn);

			Xceed.Grid.Column taskStatusColumn = new Xceed.Grid.Column("TaskStatus");
			taskStatusColumn.Title = "Action";
			taskStatusColumn.Width = 100;
		    // Hidden until UpdateTaskStatus or AddBatchEntry writes an action text. Nothing in
		    // this class hides it again once it is shown.
		    taskStatusColumn.Visible = false;
			gridReports.Columns.Add(taskStatusColumn);

			Xceed.Grid.Column worktypeColumn = new Xceed.Grid.Column("Worktype");
			gridReports.Columns.Add(worktypeColumn);

			Xceed.Grid.Column mrnColumn = new Xceed.Grid.Column("MRN");
			gridReports.Columns.Add(mrnColumn);

			Xceed.Grid.Column patientColumn = new Xceed.Grid.Column("Patient");
			gridReports.Columns.Add(patientColumn);

			Xceed.Grid.Column transAccountColumn = new Xceed.Grid.Column("Account");
			transAccountColumn.Title = "Trans Account";
            transAccountColumn.Width = 80;
			gridReports.Columns.Add(transAccountColumn);
			
			Xceed.Grid.Column dictatingColumn = new Xceed.Grid.Column("Dictating");
			dictatingColumn.Title = "Dictating Physician";			
			gridReports.Columns.Add(dictatingColumn);

			Xceed.Grid.Column transcriptionistColumn = new Xceed.Grid.Column("MT");
			gridReports.Columns.Add(transcriptionistColumn);

			Xceed.Grid.Column creationDateColumn = new Xceed.Grid.Column("CreationDate", typeof(DateTime));
			creationDateColumn.Title = "Creation Date";			
			gridReports.Columns.Add(creationDateColumn);			

			Xceed.Grid.Column lastModifiedDateColumn = new Xceed.Grid.Column("ModifiedDate", typeof(DateTime));
			lastModifiedDateColumn.Title = "Last Modified";
			gridReports.Columns.Add(lastModifiedDateColumn);

			Xceed.Grid.Column dateOfServiceColumn = new Xceed.Grid.Column("DOS", typeof(DateTime));
			dateOfServiceColumn.Title = "Date of Service";
			gridReports.Columns.Add(dateOfServiceColumn);

			Xceed.Grid.Column statusColumn = new Xceed.Grid.Column("Status");
			gridReports.Columns.Add(statusColumn);

			Xceed.Grid.Column orderIDColumn = new Xceed.Grid.Column("OrderID");
			orderIDColumn.Title = "Order ID";
			gridReports.Columns.Add(orderIDColumn);

			Xceed.Grid.Column orderDescColumn = new Xceed.Grid.Column("OrderDesc");
			orderDescColumn.Title = "Order Description";
			gridReports.Columns.Add(orderDescColumn);

            Xceed.Grid.Column voiceIDColumn = new Xceed.Grid.Column("VoiceID");
            voiceIDColumn.Title = "Voice ID";
            gridReports.Columns.Add(voiceIDColumn);
			
			gridReports.EndInit();
		}

		public void SelectAllRows()
		{
			// Adds every data row to the selection, one row at a time.
			foreach(DataRow dr in gridReports.DataRows)
				gridReports.SelectedRows.Add(dr);			
		}

		public void ClearBatchEntries()
		{
			gridReports.DataRows.Clear();
			// Clearing the index together with the rows keeps lookups from returning rows that are
			// no longer in the grid.
			htBatchIndex.Clear();
		}

		public BatchEntry GetBatchEntry(int reportID)
		{
			// Fetches the pair stored under the string form of the id and returns its entry, or
			// null when the pair holds no entry.
			BatchEntryRow ber = (BatchEntryRow) htBatchIndex[reportID.ToString()];
			if(ber.Entry != null)
			{					
				return ber.Entry;				
			}
			return null;
		}

		public BatchEntryRow GetBatchEntryRow(int reportID)
		{
			return (BatchEntryRow) htBatchIndex[reportID.ToString()];
		}

		public void UpdateTaskStatus(int reportID, string text)
		{
			// Writes the action text into the report's row and shows the Action column so the text
			// can be seen.
			DataRow dr = GetBatchEntryRow(reportID).Row;
			dr.Cells["TaskStatus"].Value = text;
		    gridReports.Columns["TaskStatus"].Visible = true;
		}

		public void UpdateOutcome(int reportID, BatchEntry.TaskListSuccessfullAnswer taskSuccessfull)
		{
			BatchEntryRow ber = GetBatchEntryRow(reportID);
			// Uses the same icon choice as AddBatchEntry: Yes gives image 1, No gives image 2, and
			// any other answer gives image 0.
			switch(taskSuccessfull)
			{
				case BatchEntry.TaskListSuccessfullAnswer.Yes:
					ber.Row.Cells["Outcome"].Value = imageListReports.Images[1];
					break;
				case BatchEntry.TaskListSuccessfullAnswer.No:					
					ber.Row.Cells["Outcome"].Value = imageListReports.Images[2];
					break;
				default:
					ber.Row.Cells["Outcome"].Value = imageListReports.Images[0];
					break;
			}
		}

		public void MarkSelectedReports()
		{
			foreach(DataRow dr in gridReports.SelectedRows)
			{
				// AddBatchEntry stores ReportID cells as boxed ints through Convert.ToInt32, so
				// this cast back to int matches.
				int reportID = (int) dr.Cells["ReportID"].Value;
				BatchEntry be = GetBatchEntry(reportID);
				// Sets Selected on the entry object returned by the index, the same object that
				// AddBatchEntry stored.
				be.Selected = true;
			}
		}
	
		public void SelectRows(ArrayList reportsToSelect)
		{
			// Each element must be a boxed int report id, because foreach casts every element to
			// int.
			foreach(int reportID in reportsToSelect)
			{
				BatchEntryRow ber = GetBatchEntryRow(reportID);			
				gridReports.SelectedRows.Add(ber.Row);
			}
		}

		public ArrayList GetSelectedReports()
		{
			ArrayList al = new ArrayList();

			// Returns the grid's DataRow objects, not BatchEntry values; callers read cells such
			// as ReportID from them.
			foreach(DataRow dr in gridReports.SelectedRows)
				al.Add(dr);			

			return al;
		}

		public void ClearActionsColumn()
		{
			// Resets every row to a blank action text and icon 0, the icon used for answers other
			// than Yes or No. The Action column keeps its visibility.
			foreach(DataRow dr in gridReports.DataRows)
			{
				dr.Cells["TaskStatus"].Value = "";	
				dr.Cells["Outcome"].Value = imageListReports.Images[0];
			}
		}	
	
		public void AddBatchEntry(BatchEntry batchEntry)
		{
			if(batchEntry != null)
			{
				// The entry comes from the constructor and the row from AddNew. Both are set
				// before the struct is boxed into the index.
				BatchEntryRow ber = new BatchEntryRow(batchEntry);
				ber.Row = gridReports.DataRows.AddNew();

				switch(batchEntry.TaskListSuccessfull)
				{
					case BatchEntry.TaskListSuccessfullAnswer.Yes:
						ber.Row.Cells["Outcome"].Value = imageListReports.Images[1];
						break;
					case BatchEntry.TaskListSuccessfullAnswer.No:						
						ber.Row.Cells["Outcome"].Value = imageListReports.Images[2];
						break;
					default:
						ber.Row.Cells["Outcome"].Value = imageListReports.Images[0];
						break;
				}

				// The status is written only when its NothingToBlank result is not empty, and only
				// then is the Action column made visible.
				if(TextUtil.NothingToBlank(batchEntry.StatusOfTask) != "")
				{
					ber.Row.Cells["TaskStatus"].Value = batchEntry.StatusOfTask;
					gridReports.Columns["TaskStatus"].Visible = true;
				}

				// Without a report, the row keeps only its outcome icon and any status. It is
				// committed but never indexed or selected.
				if(batchEntry.Report != null)
				{
					ber.Row.Cells["ReportID"].Value = Convert.ToInt32(batchEntry.Report.id);					
					ber.Row.Cells["Worktype"].Value = IxneLia.SharedCodeCS.WebService.Util.getWorktypeIDorDesc(batchEntry.Report.reportWorktype);
					ber.Row.Cells["MRN"].Value = batchEntry.Report.patient.mrn;
					ber.Row.Cells["Patient"].Value = IxneLia.SharedCodeCS.WebService.Util.getPatientFullName(batchEntry.Report.patient);
					ber.Row.Cells["Account"].Value = batchEntry.Report.transAccount;					
					ber.Row.Cells["Dictating"].Value = IxneLia.SharedCodeCS.WebService.Util.getPhysicianFullName(batchEntry.Report.dictating);
					ber.Row.Cells["MT"].Value = IxneLia.SharedCodeCS.WebService.Util.getMTFullName(batchEntry.Report.transcriptionist);
					
					// Each date is parsed only when its text is not blank, so a blank date leaves
					// the cell empty rather than reaching Convert.ToDateTime.
					if(TextUtil.NothingToBlank(batchEntry.Report.reportCreationDate) != "")
					{
						ber.Row.Cells["CreationDate"].Value = Convert.ToDateTime(batchEntry.Report.reportCreationDate);	
					}

					if(TextUtil.NothingToBlank(batchEntry.Report.lastModifiedDate) != "")
					{						
						ber.Row.Cells["ModifiedDate"].Value = Convert.ToDateTime(batchEntry.Report.lastModifiedDate);	
					}

					// Date of service, order ID and description are filled only when the report
					// has an order.
					if(batchEntry.Report.order != null)
					{
						if(TextUtil.NothingToBlank(batchEntry.Report.order.dateOfService) != "")
						{						
							ber.Row.Cells["DOS"].Value = Convert.ToDateTime(batchEntry.Report.order.dateOfService);	
						}
						
						ber.Row.Cells["OrderID"].Value = batchEntry.Report.order.id;
						ber.Row.Cells["OrderDesc"].Value = batchEntry.Report.order.description;
					}

					ber.Row.Cells["Status"].Value = batchEntry.Report.status;

					if(batchEntry.Report.voice != null)
					{
						ber.Row.Cells["VoiceID"].Value = batchEntry.Report.voice.voiceId;
					}
                    
					// Commits the row before it is indexed and selected.
					ber.Row.EndEdit();

					// Index the batchentry, so we can find it later by the reportID
					if(!htBatchIndex.Contains(batchEntry.Report.id))
						htBatchIndex.Add(batchEntry.Report.id, ber);
					
					// Entries already flagged Selected, for example by MarkSelectedReports, start
					// out selected in the grid.
					if(batchEntry.Selected)
					{
						gridReports.SelectedRows.Add(ber.Row);
					}
				}
				else
				{
					ber.Row.EndEdit();
				}
			}
		}
	}

	/// <summary>
	/// Pairs a BatchEntry with the grid row that shows it. As a struct it is copied on assignment,
	/// so Row must be set before the pair is stored; the boxed copy in htBatchIndex does not see
	/// later changes to a local copy.
	/// </summary>
	public struct BatchEntryRow
	{
		BatchEntry entry;
		DataRow row;

		public BatchEntry Entry
		{
			get { return entry; }
			set { entry = value; }
		}

		public DataRow Row
		{
			get { return row; }
			set { row = value; }
		}

		public BatchEntryRow(BatchEntry batchEntry)
		{
			entry = batchEntry;
			row = null;
		}
	}
}
