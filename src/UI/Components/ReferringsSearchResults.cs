/*
 * A read-only, multi-select grid lists physician search results. The constructor builds the
 * designer controls and then the grid's columns. AddRow fills one row per SuperPhysician and
 * records it by physician id, and GetSelected hands back the objects stored in the selected rows.
 * Each row keeps the whole SuperPhysician in a hidden "Object" column, so callers get their own
 * objects back rather than cell text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Grid;

namespace Automate.UI.Components
{
	public class ReferringsSearchResults : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panelBorder;

		private Xceed.Grid.DataRow dataRow1;
		private Xceed.Grid.GroupByRow groupByRow1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Xceed.Grid.GridControl gridReferrings;
		/// <summary>
		/// Maps a physician id to the grid row AddRow created for it; when an id repeats, the row
		/// added first stays in the map.
		/// </summary>
		private Hashtable htReferringsIndex;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ReferringsSearchResults()
		{
			InitializeComponent();
			// InitializeGrid must run after InitializeComponent, because it adds columns to the
			// grid control that InitializeComponent creates.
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
			this.panelBorder = new System.Windows.Forms.Panel();
			this.gridReferrings = new Xceed.Grid.GridControl();
			this.dataRow1 = new Xceed.Grid.DataRow();
			this.groupByRow1 = new Xceed.Grid.GroupByRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this.panelBorder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridReferrings)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelBorder
			// 
			this.panelBorder.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelBorder.Controls.Add(this.gridReferrings);
			this.panelBorder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBorder.Location = new System.Drawing.Point(0, 0);
			this.panelBorder.Name = "panelBorder";
			this.panelBorder.Size = new System.Drawing.Size(258, 126);
			this.panelBorder.TabIndex = 0;
			// 
			// gridReferrings
			// 
			this.gridReferrings.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gridReferrings.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gridReferrings.DataRowTemplate = this.dataRow1;
			this.gridReferrings.FixedHeaderRows.Add(this.groupByRow1);
			this.gridReferrings.FixedHeaderRows.Add(this.columnManagerRow1);
			this.gridReferrings.GridLineBackColor = System.Drawing.Color.Gainsboro;
			this.gridReferrings.GridLineColor = System.Drawing.Color.LightGray;
			this.gridReferrings.Location = new System.Drawing.Point(1, 1);
			this.gridReferrings.Name = "gridReferrings";
			this.gridReferrings.ReadOnly = true;
			this.gridReferrings.RowSelectorPane.Visible = false;
			this.gridReferrings.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.gridReferrings.Size = new System.Drawing.Size(256, 124);
			this.gridReferrings.TabIndex = 2;
			this.dataRow1.AllowCellNavigation = false;
			this.groupByRow1.Visible = false;
			this.columnManagerRow1.AllowColumnReorder = false;
			this.columnManagerRow1.AllowSort = true;
			// 
			// ReferringsSearchResults
			// 
			this.Controls.Add(this.panelBorder);
			this.Name = "ReferringsSearchResults";
			this.Size = new System.Drawing.Size(258, 126);
			this.Load += new System.EventHandler(this.ReferringsSearchResults_Load);
			this.panelBorder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridReferrings)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void ReferringsSearchResults_Load(object sender, System.EventArgs e)
		{
			
		}

		private void InitializeGrid()
		{
			htReferringsIndex = new Hashtable();

			// Column additions sit between BeginInit and EndInit, the ISupportInitialize pair, so
			// the grid finishes its setup once, after all columns exist.
			gridReferrings.BeginInit();

			// This hidden column holds the SuperPhysician itself, which lets GetSelected return
			// the objects rather than displayed values.
			Xceed.Grid.Column objectColumn = new Xceed.Grid.Column("Object", typeof(Automate.UI.Forms.FormDownloadJobHelper.SuperPhysician));
			objectColumn.Width = 200;
			objectColumn.Visible = false;
			gridReferrings.Columns.Add(objectColumn);

			Xceed.Grid.Column idColumn = new Xceed.Grid.Column("ID", typeof(int));
			gridReferrings.Columns.Add(idColumn);

			Xceed.Grid.Column lastNameColumn = new Xceed.Grid.Column("LastName");
			lastNameColumn.Title = "Last Name";
			gridReferrings.Columns.Add(lastNameColumn);

			Xceed.Grid.Column firstNameColumn = new Xceed.Grid.Column("FirstName");
			firstNameColumn.Title = "First Name";
			gridReferrings.Columns.Add(firstNameColumn);

			Xceed.Grid.Column faxNumberColumn = new Xceed.Grid.Column("FaxNumber");
			faxNumberColumn.Title = "Fax Number";
			gridReferrings.Columns.Add(faxNumberColumn);

			Xceed.Grid.Column accountsColumn = new Xceed.Grid.Column("Accounts");
			gridReferrings.Columns.Add(accountsColumn);

			gridReferrings.EndInit();
		}

		public void AddRow(Automate.UI.Forms.FormDownloadJobHelper.SuperPhysician superPhys)
		{			
			// A null argument is ignored, so no empty row is ever added.
			if(superPhys != null)
			{
				Xceed.Grid.DataRow dr = gridReferrings.DataRows.AddNew();

				dr.Cells["Object"].Value = superPhys;
				// The id is converted so the cell value matches the int type declared for the ID
				// column.
				dr.Cells["ID"].Value = Convert.ToInt32(superPhys.Physician.id);
				dr.Cells["LastName"].Value = superPhys.Physician.lastName;
				dr.Cells["FirstName"].Value = superPhys.Physician.firstName;		
				dr.Cells["FaxNumber"].Value = superPhys.Physician.faxNumber;
				// Join the accounts into an "x, y, z" string
				dr.Cells["Accounts"].Value = IxneLia.SharedCode.CollectionUtil.StringArrayListToString(superPhys.TransAccounts);
		
				// Commits the values written to the new row's cells; the row is then indexed by
				// physician id.
				dr.EndEdit();

				// Index by the id
				if(!htReferringsIndex.Contains(superPhys.Physician.id))
					htReferringsIndex.Add(superPhys.Physician.id, dr);
			}
		}

		public void Sort()
		{
			// Setting SortDirection on the LastName column orders the rows by last name, A to Z.
			gridReferrings.Columns["LastName"].SortDirection = Xceed.Grid.SortDirection.Ascending;
		}

		public void ClearRows()
		{
			gridReferrings.DataRows.Clear();
		}

		public ArrayList GetSelected()
		{
			ArrayList al = new ArrayList();

			// Builds the list in the order the grid enumerates its selection; with nothing
			// selected the list is empty.
			foreach(DataRow dr in gridReferrings.SelectedRows)
				al.Add(dr.Cells["Object"].Value);

			return al;

		}
		
		private void SortList()
		{
		}
	}
}
