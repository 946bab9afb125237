/*
 * Dialog that searches for referring physicians by name and numeric ID on a background thread
 * through IxneLiaApplication.TransWrapper, lists the matches, and returns the rows the user picks.
 * The form raises its own SearchStarted, SearchCompleted, SearchCanceled and SearchFailed events
 * from the worker thread and also subscribes to them, so its handlers run on that thread and hand
 * their UI updates back through InvokeRequired/Invoke helpers. Callers set SearchAccounts and
 * JobHelper before showing it and read SelectedReferrings after an OK result. While a request is
 * active the search button acts as a cancel button, and closing the form cancels the search
 * instead of closing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using IxneLia.SharedCodeCS.WebService;
using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;
using Automate;
using Automate.UI.Components;

namespace Automate.UI.Forms
{
	public class FormReferringSearch : System.Windows.Forms.Form
	{
        #region Class Members
        /// <summary>
        /// Raised on the search thread, not the UI thread, so subscribers must marshal any control
        /// access themselves.
        /// </summary>
        public event SearchStartedEventHandler SearchStarted = null;
        public delegate void SearchStartedEventHandler(
            object sender, System.EventArgs e);
        public event SearchCompletedEventHandler SearchCompleted = null;
        public delegate void SearchCompletedEventHandler(
            object sender, SearchCompletedEventArgs e);
        public event SearchCanceledEventHandler SearchCanceled = null;
        public delegate void SearchCanceledEventHandler(
            object sender, System.EventArgs e);
        public event SearchFailedEventHandler SearchFailed = null;
        public delegate void SearchFailedEventHandler(
            object sender, FailedEventArgs e);
        public class SearchCompletedEventArgs
        {
            /// <summary>
            /// Left null until the search returns; the completed handler treats null the same as an
            /// empty array.
            /// </summary>
            public Physician[] physicians;

            public SearchCompletedEventArgs()
            {
                physicians = null;
            }
        }
        public class FailedEventArgs
        {
            public Exception Exception;

            public FailedEventArgs()
            {
                Exception = null;
            }
        }
        #endregion

        #region Class Events
        /// <summary>
        /// The On* methods invoke subscribers synchronously on the calling thread, which for all
        /// four events is the search thread started by BeginSearch.
        /// </summary>
        protected virtual void OnSearchStarted(System.EventArgs e)
        {
            if (SearchStarted != null)
                SearchStarted(this, e);
        }

        protected virtual void OnSearchCompleted(SearchCompletedEventArgs e)
        {
            if (SearchCompleted != null)
                SearchCompleted(this, e);
        }

        protected virtual void OnSearchCanceled(System.EventArgs e)
        {
            if (SearchCanceled != null)
                SearchCanceled(this, e);
        }

        protected virtual void OnSearchFailed(FailedEventArgs e)
        {
            if (SearchFailed != null)
                SearchFailed(this, e);
        }
        #endregion

		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.GroupBox groupBoxSearch;
		private Automate.UI.Components.ReferringsSearchResults referringsSearchResults1;
		private System.Windows.Forms.Button cmdSearch;
		internal System.Windows.Forms.Label lblID;
		internal System.Windows.Forms.TextBox txtID;
		internal System.Windows.Forms.TextBox txtMiddleName;
		internal System.Windows.Forms.Label lblLastName;
		internal System.Windows.Forms.Label lblFirstName;
		internal System.Windows.Forms.TextBox txtFirstName;
		internal System.Windows.Forms.TextBox txtLastName;
		internal System.Windows.Forms.Label lblMiddleName;
		private System.Windows.Forms.GroupBox groupBoxResults;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Copied from the text boxes on the UI thread before the worker starts, so Search never
		/// reads controls from the background thread.
		/// </summary>
		private string searchLastname = "";
		private string searchFirstname = "";
		private string searchMiddleName = "";
        /// <summary>
        /// Zero means no ID filter; BeginSearch resets it to zero on every search.
        /// </summary>
        private int searchId = 0;
        /// <summary>
        /// Keyed by string and holding FormDownloadJobHelper.SuperPhysician values filled by
        /// jobHelper.AddReferring; PopulateSearchResults casts both, so other key or value types
        /// throw there.
        /// </summary>
        private Hashtable htReferrings;
        /// <summary>
        /// Every element must be a string, because Search converts it with ToArray(typeof(String));
        /// any other element makes the cast fail and the search is reported as failed.
        /// </summary>
        private System.Collections.ArrayList accounts;
		private FormDownloadJobHelper jobHelper;
        /// <summary>
        /// Stays null until OK is clicked, so SelectedReferrings returns null after Cancel or
        /// closing.
        /// </summary>
        System.Collections.ArrayList selectedReferrings;
		/// <summary>
		/// Checked by the Closing handler to decide whether closing must be turned into a cancel.
		/// </summary>
		private System.Threading.Thread searchT;

		public FormReferringSearch()
		{
			InitializeComponent();
			accounts = new ArrayList();
			htReferrings = new Hashtable();

			// The form listens to its own events so that the worker thread's progress drives the
			// button, cursor and result-list state.
			SearchStarted +=new SearchStartedEventHandler(FormReferringSearch_SearchStarted);
			SearchCompleted +=new SearchCompletedEventHandler(FormReferringSearch_SearchCompleted);
			SearchCanceled +=new SearchCanceledEventHandler(FormReferringSearch_SearchCanceled);
			SearchFailed +=new SearchFailedEventHandler(FormReferringSearch_SearchFailed);
			Closing += new CancelEventHandler(FormReferringSearch_Closing);

		}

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

		/// <summary>
		/// Builds the search criteria group, the results group with its ReferringsSearchResults
		/// grid, the OK/Cancel buttons and the help keyword, and wires the Click and Load handlers.
		/// </summary>
		private void InitializeComponent()
		{
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.groupBoxSearch = new System.Windows.Forms.GroupBox();
            this.lblID = new System.Windows.Forms.Label();
            this.txtID = new System.Windows.Forms.TextBox();
            this.txtMiddleName = new System.Windows.Forms.TextBox();
            this.lblLastName = new System.Windows.Forms.Label();
            this.lblFirstName = new System.Windows.Forms.Label();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.lblMiddleName = new System.Windows.Forms.Label();
            this.cmdSearch = new System.Windows.Forms.Button();
            this.referringsSearchResults1 = new Automate.UI.Components.ReferringsSearchResults();
            this.groupBoxResults = new System.Windows.Forms.GroupBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.groupBoxSearch.SuspendLayout();
            this.groupBoxResults.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(460, 293);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.TabIndex = 44;
            this.cmdCancel.Text = "&Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdOK.Location = new System.Drawing.Point(378, 293);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.TabIndex = 43;
            this.cmdOK.Text = "&Ok";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // groupBoxSearch
            // 
            this.groupBoxSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSearch.Controls.Add(this.lblID);
            this.groupBoxSearch.Controls.Add(this.txtID);
            this.groupBoxSearch.Controls.Add(this.txtMiddleName);
            this.groupBoxSearch.Controls.Add(this.lblLastName);
            this.groupBoxSearch.Controls.Add(this.lblFirstName);
            this.groupBoxSearch.Controls.Add(this.txtFirstName);
            this.groupBoxSearch.Controls.Add(this.txtLastName);
            this.groupBoxSearch.Controls.Add(this.lblMiddleName);
            this.groupBoxSearch.Controls.Add(this.cmdSearch);
            this.groupBoxSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxSearch.Location = new System.Drawing.Point(6, 9);
            this.groupBoxSearch.Name = "groupBoxSearch";
            this.groupBoxSearch.Size = new System.Drawing.Size(528, 84);
            this.groupBoxSearch.TabIndex = 125;
            this.groupBoxSearch.TabStop = false;
            this.groupBoxSearch.Text = "Search for Referrings";
            // 
            // lblID
            // 
            this.lblID.Location = new System.Drawing.Point(221, 51);
            this.lblID.Name = "lblID";
            this.lblID.Size = new System.Drawing.Size(75, 20);
            this.lblID.TabIndex = 51;
            this.lblID.Text = "&ID:";
            this.lblID.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtID
            // 
            this.txtID.Location = new System.Drawing.Point(297, 51);
            this.txtID.Name = "txtID";
            this.txtID.Size = new System.Drawing.Size(135, 20);
            this.txtID.TabIndex = 52;
            this.txtID.Text = "";
            // 
            // txtMiddleName
            // 
            this.txtMiddleName.Location = new System.Drawing.Point(297, 24);
            this.txtMiddleName.Name = "txtMiddleName";
            this.txtMiddleName.Size = new System.Drawing.Size(135, 20);
            this.txtMiddleName.TabIndex = 50;
            this.txtMiddleName.Text = "";
            // 
            // lblLastName
            // 
            this.lblLastName.Location = new System.Drawing.Point(9, 24);
            this.lblLastName.Name = "lblLastName";
            this.lblLastName.Size = new System.Drawing.Size(63, 20);
            this.lblLastName.TabIndex = 45;
            this.lblLastName.Text = "&Last Name:";
            this.lblLastName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFirstName
            // 
            this.lblFirstName.Location = new System.Drawing.Point(9, 51);
            this.lblFirstName.Name = "lblFirstName";
            this.lblFirstName.Size = new System.Drawing.Size(63, 20);
            this.lblFirstName.TabIndex = 47;
            this.lblFirstName.Text = "&First Name:";
            this.lblFirstName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point(72, 51);
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.Size = new System.Drawing.Size(135, 20);
            this.txtFirstName.TabIndex = 48;
            this.txtFirstName.Text = "";
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(72, 24);
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.Size = new System.Drawing.Size(135, 20);
            this.txtLastName.TabIndex = 46;
            this.txtLastName.Text = "";
            // 
            // lblMiddleName
            // 
            this.lblMiddleName.Location = new System.Drawing.Point(225, 24);
            this.lblMiddleName.Name = "lblMiddleName";
            this.lblMiddleName.Size = new System.Drawing.Size(75, 20);
            this.lblMiddleName.TabIndex = 49;
            this.lblMiddleName.Text = "Mi&ddle Name:";
            this.lblMiddleName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmdSearch
            // 
            this.cmdSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdSearch.Location = new System.Drawing.Point(444, 24);
            this.cmdSearch.Name = "cmdSearch";
            this.cmdSearch.TabIndex = 44;
            this.cmdSearch.Text = "&Search";
            this.cmdSearch.Click += new System.EventHandler(this.cmdSearch_Click);
            // 
            // referringsSearchResults1
            // 
            this.referringsSearchResults1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.referringsSearchResults1.Location = new System.Drawing.Point(9, 18);
            this.referringsSearchResults1.Name = "referringsSearchResults1";
            this.referringsSearchResults1.Size = new System.Drawing.Size(510, 150);
            this.referringsSearchResults1.TabIndex = 1;
            // 
            // groupBoxResults
            // 
            this.groupBoxResults.Controls.Add(this.referringsSearchResults1);
            this.groupBoxResults.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxResults.Location = new System.Drawing.Point(6, 102);
            this.groupBoxResults.Name = "groupBoxResults";
            this.groupBoxResults.Size = new System.Drawing.Size(528, 180);
            this.groupBoxResults.TabIndex = 127;
            this.groupBoxResults.TabStop = false;
            this.groupBoxResults.Text = "Search Results";
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "Automate.chm";
            // 
            // FormReferringSearch
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(540, 322);
            this.ControlBox = false;
            this.Controls.Add(this.groupBoxResults);
            this.Controls.Add(this.groupBoxSearch);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.helpProvider1.SetHelpKeyword(this, "Configure Download Jobs");
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.Name = "FormReferringSearch";
            this.helpProvider1.SetShowHelp(this, true);
            this.ShowInTaskbar = false;
            this.Text = "Search for Referring Physicians";
            this.Load += new System.EventHandler(this.FormReferringSearch_Load);
            this.groupBoxSearch.ResumeLayout(false);
            this.groupBoxResults.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		public System.Collections.ArrayList SearchAccounts
		{
			set {accounts = value;}
		}

		/// <summary>
		/// Must be set before a search returns any physicians, because the completed handler calls
		/// jobHelper.AddReferring for each of them.
		/// </summary>
		public FormDownloadJobHelper JobHelper
		{
			set {jobHelper = value;}
		}

		#region UI Properties and Methods
		public System.Collections.ArrayList SelectedReferrings
		{
			get {return selectedReferrings;}
		}

		#endregion
		#region UI Events
		private void cmdSearch_Click(object sender, System.EventArgs e)
		{
			// The search button's role follows the shared request state: it starts a search when
			// idle, cancels when a request is active, and ignores clicks while a cancel is still
			// pending.
			switch (IxneLiaApplication.TransWrapper.StateOfRequest)
			{
				case TransWrapper.RequestState.Inactive:
					BeginSearch();
					break;
				case TransWrapper.RequestState.Active:
					CancelSearch();
					break;
				case TransWrapper.RequestState.Canceling:
					Console.WriteLine("Ignoring Cancel...");
					break;
			}
		}

        private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Goes through FormReferringSearch_Closing, so during a search this cancels the
			// request and the dialog stays open.
			Close();
		}

		/// <summary>
		/// A running search reports to this form when it ends, so the form does not close before
		/// then: closing cancels the search instead.
		/// </summary>
		private void FormReferringSearch_Closing(object sender, CancelEventArgs e)
		{
			if ((searchT != null) && searchT.IsAlive)
			{
				CancelSearch();
				e.Cancel = true;
			}
		}
		#endregion
		#region UI Methods
		private void CancelSearch()
		{
			// Only signals the request; the running SearchPhysicians call ends with
			// RequestCancelledException, which Search turns into SearchCanceled.
			IxneLiaApplication.TransWrapper.cancelRequest();
		}

		private void BeginSearch()
		{
			//validate input
            searchId = 0;
            try 
            {
                // An empty box keeps searchId at 0. "123" gives 123, while "12a" or a value beyond
                // Int32 throws and shows the message without starting a search. "-5" parses but
                // fails the later searchId > 0 check, so no ID filter is sent.
                if (txtID.Text != "")
                    searchId = Convert.ToInt32(txtID.Text);
            }
            catch
            {
                MessageBox.Show("Please enter a valid ID. Enter only numbers.", "Invalid ID.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }



			searchFirstname = txtFirstName.Text;
			searchLastname = txtLastName.Text;
			searchMiddleName = txtMiddleName.Text;

			DisableSearchCriteria();
			// The search button is disabled here and enabled again by the SearchStarted handler,
			// now labelled Cancel, once the worker thread is running.
			DisableSearchBttn();
			DisableResults();

			searchT = new Thread(new ThreadStart(Search));
			searchT.Name = "SearchReferrings";

			// As a background thread it does not keep the process alive if the application exits
			// mid-search.
			searchT.IsBackground = true;
			searchT.Start();
		}

		private void Search()
		{
			try 
			{
				// Raised before the request so the button becomes usable as Cancel while
				// SearchPhysicians blocks.
				OnSearchStarted(System.EventArgs.Empty);

                PhysicianSearchCriteria searchCriteria = new PhysicianSearchCriteria();
                searchCriteria.firstName = searchFirstname;
                searchCriteria.lastName = searchLastname;
                searchCriteria.middleName = searchMiddleName;
                String[] strAccounts = (String[])accounts.ToArray(typeof(String));
                searchCriteria.transAccounts = strAccounts;

                // IDs of zero or below leave searchCriteria.id unset, so the search runs on names
                // and accounts only.
                if (searchId > 0)
                {
                    searchCriteria.id = searchId.ToString();
                }


				SearchCompletedEventArgs ev = new SearchCompletedEventArgs();
                
                ArrayList alPhysicians = IxneLiaApplication.TransWrapper.SearchPhysicians(searchCriteria);

                ev.physicians = (Physician[])alPhysicians.ToArray(typeof(Physician));
                
				OnSearchCompleted(ev);
			}
			catch (RequestCancelledException)
			{
				OnSearchCanceled(System.EventArgs.Empty);
			}
			catch (Exception ex) 
			{
				// Every other exception, including bad accounts entries, is logged and passed to
				// SearchFailed, which shows its message and restores the controls.
				Log.logEvent("Error Downloading Data:: " + ex.ToString());
				FailedEventArgs ev = new FailedEventArgs();
				ev.Exception = ex;
				OnSearchFailed(ev);
			}
		}

		private void FormReferringSearch_Load(object sender, System.EventArgs e)
		{
			CenterToParent();
			// Enter confirms the current selection instead of starting a search; Esc closes
			// through the same Closing guard as the Cancel button.
			AcceptButton = cmdOK;
			CancelButton = cmdCancel;

			// The results group stays disabled until the first search completes, fails or is
			// cancelled.
			DisableResults();
		}

		/// <summary>
		/// Runs on the search thread: the htReferrings rebuild happens there, and the button and
		/// list updates are marshalled by the helpers it calls.
		/// </summary>
		private void FormReferringSearch_SearchCompleted(object sender, FormReferringSearch.SearchCompletedEventArgs e)
		{
			DisableSearchBttn();

            Physician[] physicians = e.physicians;

            // On a null or empty array the previous htReferrings is kept, so the list is refilled
            // with the prior results after the message box.
            if (physicians == null || physicians.Length == 0) {
                Log.logEvent("Index Data:: No Physicians where found.");
                NoPhysiciansFound();
            }
            else {
                // A fresh table per non-empty result replaces rather than merges with earlier
                // matches.
                htReferrings = new Hashtable();
                
                for (int i = 0; i < physicians.Length; i++)
                {
                    Physician p = physicians[i];
                    jobHelper.AddReferring(p, htReferrings);
                }
            }
            PopulateSearchResults();
        }

        private void FormReferringSearch_SearchFailed(object sender, FormReferringSearch.FailedEventArgs e)
		{
            PhysicianSearchFailed(e.Exception);
		}

		private delegate void PhysicianSearchStartedDel();
		private void PhysicianSearchStarted()
		{
			if (InvokeRequired)
			{
				PhysicianSearchStartedDel d = new PhysicianSearchStartedDel(PhysicianSearchStarted);
				Invoke(d);
			}
			else 
			{
				EnableSearchBttn();
				Cursor = Cursors.AppStarting;
			}
		}

		private void FormReferringSearch_SearchStarted(object sender, System.EventArgs e)
		{
            PhysicianSearchStarted();
		}

		private void FormReferringSearch_SearchCanceled(object sender, System.EventArgs e)
		{
            PhysicianSearchCancelled();
		}

		#region Service Plan Dels
		private delegate void NoPhysiciansFoundDel();
		private void NoPhysiciansFound()
		{
			if (InvokeRequired) 
			{
				NoPhysiciansFoundDel d = new NoPhysiciansFoundDel(NoPhysiciansFound);
				Invoke(d);
			}
			else
			{
				MessageBox.Show("No physicians matching your search criteria were found.",
								"Error.",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
				
			}
		}

		private delegate void PhysicianSearchCancelledDel();
		private void PhysicianSearchCancelled()
		{
			if (InvokeRequired) 
			{
				PhysicianSearchCancelledDel d = new PhysicianSearchCancelledDel(PhysicianSearchCancelled);
				Invoke(d);	
			}
			else 
			{
				// Restores the state that BeginSearch took away, without touching the previous
				// result list.
				EnableSearchCriteria();
				EnableSearchBttn();
				EnableResults();
				Cursor = Cursors.Default;
			}
		}

		private delegate void PhysicianSearchFailedDel(Exception ex);
		private void PhysicianSearchFailed(Exception ex)
		{
			if (InvokeRequired) 
			{
				PhysicianSearchFailedDel d = new PhysicianSearchFailedDel(PhysicianSearchFailed);
				Invoke(d, new object[]{ex});
			}
			else 
			{
				// The exception text is appended directly after the sentence.
				MessageBox.Show("Automate was unable to obtain the data from the server." + ex.Message,
								"Error.",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
				EnableSearchCriteria();
				EnableSearchBttn();
				EnableResults();
				Cursor = Cursors.Default;
			}
		}

		private delegate void EnableResultsDel();
		private void EnableResults()
		{
			if (InvokeRequired) 
			{
				EnableResultsDel d = new EnableResultsDel(EnableResults);
				Invoke(d);
			}
			else 
			{
                groupBoxResults.Enabled = true;
			}
		}

		private delegate void DisableResultsDel();
		private void DisableResults()
		{
			if (InvokeRequired) 
			{
				DisableResultsDel d = new DisableResultsDel(DisableResults);
				Invoke(d);
			}
			else 
			{
                groupBoxResults.Enabled = false;
			}
		}

		private delegate void EnableSearchBttnDel();
		private void EnableSearchBttn()
		{
			if (InvokeRequired) 
			{
				EnableSearchBttnDel d = new EnableSearchBttnDel(EnableSearchBttn);
				Invoke(d);
			}
			else 
			{
				cmdSearch.Enabled = true;
			}
		}
		
		private delegate void DisableSearchBttnDel();
		private void DisableSearchBttn()
		{
			if (InvokeRequired) 
			{
				DisableSearchBttnDel d = new DisableSearchBttnDel(DisableSearchBttn);
				Invoke(d);
			}
			else 
			{
				cmdSearch.Enabled = false;
			}
		}

		private delegate void EnableSearchCriteriaDel();
		private void EnableSearchCriteria()
		{
			if (InvokeRequired) 
			{
				EnableSearchCriteriaDel d = new EnableSearchCriteriaDel(EnableSearchCriteria);
				Invoke(d);
			}
			else 
			{
				txtFirstName.Enabled = true;
				txtLastName.Enabled = true;
				txtMiddleName.Enabled = true;
				txtID.Enabled = true;
			}

			cmdSearch.Text = "&Search";

		}

		private delegate void DisableSearchCriteriaDel();
		private void DisableSearchCriteria()
		{
			if (InvokeRequired) 
			{
				DisableSearchCriteriaDel d = new DisableSearchCriteriaDel(DisableSearchCriteria);
				Invoke(d);
			}
			else 
			{
				txtFirstName.Enabled = false;
				txtLastName.Enabled = false;
				txtMiddleName.Enabled = false;
				txtID.Enabled = false;
				
				cmdSearch.Text = "&Cancel";
			}
		}

		private delegate void PopulateSearchResultsDel();
		/// <summary>
		/// Copies the table values into a list and sorts it with the default comparer, so
		/// SuperPhysician must supply its own ordering, then fills the grid and lets the grid sort
		/// itself.
		/// </summary>
		private void PopulateSearchResults()
		{
			if (InvokeRequired)
			{
				PopulateSearchResultsDel d = new PopulateSearchResultsDel(PopulateSearchResults);
				Invoke(d);
			}
			else 
			{
				ArrayList alReferrings = new ArrayList();
				
				// Clearing first keeps rows from a previous search from piling up when the table
				// is shown again.
				referringsSearchResults1.ClearRows();
						foreach (String strKey in htReferrings.Keys)
						{
                            FormDownloadJobHelper.SuperPhysician p = (FormDownloadJobHelper.SuperPhysician)htReferrings[strKey];
							alReferrings.Add(p);
						}

				alReferrings.Sort();

				foreach (FormDownloadJobHelper.SuperPhysician physician in alReferrings)
				{
					referringsSearchResults1.AddRow(physician);
				}
				referringsSearchResults1.Sort();

				// Re-enables everything only after the rows are in place, which ends the busy
				// state set by BeginSearch.
				EnableResults();
				EnableSearchCriteria();
				EnableSearchBttn();
                Cursor = Cursors.Default;
                
			}
		}
		#endregion

		#endregion
		
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
            // Taken from the grid at click time, so the result reflects the last displayed search
            // only.
            selectedReferrings = referringsSearchResults1.GetSelected();
			DialogResult = DialogResult.OK;
			Close();
		}

	}
}
