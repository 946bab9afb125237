/*
 * Fetches a user's trans accounts from the server, then the dictating physicians and report
 * worktypes for those accounts, and merges them into lookup tables that list and selection code
 * reads from. LoadData runs two steps in order: DownloadAccounts, then
 * DownloadPhysiciansAndWorkTypes, and the second runs only if the first returns true. Each step
 * reports start, completion, cancellation or failure through the events declared below. The
 * constructor subscribes IndexData to DataDownloadCompleted, so downloaded records are folded into
 * htDictatings and htWorktypes as part of raising that event. GetDictatings, GetWorktypes and the
 * GetAll methods then read those tables back as sorted lists.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using IxneLia.SharedCodeCS.Util;
using IxneLia.SharedCodeCS.WebService;

namespace Automate.UI.Forms

{
	public class FormDownloadJobHelper
	{
		#region delegates  and event handlers
		public delegate void AccountsDownloadCanceledEventHandler (object sender, EventArgs e);
		public delegate void AccountsDownloadCompletedEventHandler (object sender, EventArgs e);
		
		public delegate void AccountsDownloadFailedEventHandler (object sender, FailedEventArgs e);
		
		public delegate void AccountsDownloadStartedEventHandler (object sender, EventArgs e);
		
		public delegate void DataDownloadCanceledEventHandler (object sender, EventArgs e);
		
		public delegate void DataDownloadCompletedEventHandler (object sender, DownloadCompletedEventArgs e);
		
		public delegate void DataDownloadFailedEventHandler (object sender, FailedEventArgs e);
		
		public delegate void DataDownloadStartedEventHandler (object sender, EventArgs e);
		
		public delegate void IndexingCompletedEventHandler(object sender, EventArgs e);
		
		public delegate void IndexingFailedEventHandler (object sender, FailedEventArgs e);
		
		public delegate void IndexingStartedEventHandler (object sender, EventArgs e);
		#endregion
		
		#region event handler accessors
		public event AccountsDownloadStartedEventHandler AccountsDownloadStarted;
		public event AccountsDownloadCompletedEventHandler AccountsDownloadCompleted;
		public event AccountsDownloadCanceledEventHandler AccountsDownloadCanceled;
		public event AccountsDownloadFailedEventHandler AccountsDownloadFailed;
		public event DataDownloadStartedEventHandler DataDownloadStarted;
		public event DataDownloadCompletedEventHandler DataDownloadCompleted;
		public event DataDownloadCanceledEventHandler DataDownloadCanceled;
		public event DataDownloadFailedEventHandler DataDownloadFailed;
		public event IndexingStartedEventHandler IndexingStarted;
		public event IndexingCompletedEventHandler IndexingCompleted;
		public event IndexingFailedEventHandler IndexingFailed;
		#endregion
		
		#region protected methods to notify any listeners
		/// <summary>
		/// Each raiser below invokes its event only when at least one handler is subscribed. They
		/// are virtual so a subclass can intercept a notification before listeners see it.
		/// </summary>
		protected virtual void OnAccountsDownloadStarted(EventArgs e)
		{
			if(this.AccountsDownloadStarted!=null)
				AccountsDownloadStarted(this,e);
		}
		protected virtual void OnAccountsDownloadCompleted(EventArgs e)
		{
			if(this.AccountsDownloadCompleted!=null)
				AccountsDownloadCompleted(this,e);
		}
		protected virtual void OnAccountsDownloadCanceled(EventArgs e)
		{
			if(this.AccountsDownloadCanceled!=null)
				AccountsDownloadCanceled(this,e);
		}
		protected virtual void OnAccountsDownloadFailed(FailedEventArgs e)
		{
			if(this.AccountsDownloadFailed!=null)
				AccountsDownloadFailed(this,e);
		}
		
		protected virtual void OnDataDownloadStarted(EventArgs e)
		{
			if(this.DataDownloadStarted!=null)
				DataDownloadStarted(this,e);
		}
		protected virtual void OnDataDownloadCompleted(DownloadCompletedEventArgs e)
		{
			if(this.DataDownloadCompleted!=null)
				DataDownloadCompleted(this,e);
		}
		protected virtual void OnDataDownloadCanceled(EventArgs e)
		{
			if(this.DataDownloadCanceled!=null)
				DataDownloadCanceled(this,e);
		}
		protected virtual void OnDataDownloadFailed(FailedEventArgs e)
		{
			if(this.DataDownloadFailed!=null)
				DataDownloadFailed(this,e);
		}
		
		protected virtual void OnIndexingStarted(EventArgs e)
		{
			if(this.IndexingStarted!=null)
				IndexingStarted(this, e);
		}

		protected virtual void OnIndexingCompleted(EventArgs e)
		{
			if(this.IndexingCompleted!=null)
				this.IndexingCompleted(this, e);
		}

		protected virtual void OnIndexingFailed(FailedEventArgs e)
		{
			if(this.IndexingFailed!=null)
				IndexingFailed(this,e);
		}
		#endregion
				
		/// <summary>
		/// Wraps one physician together with every trans account it was downloaded under, plus a
		/// selection flag used by list code.
		/// </summary>
		public class SuperPhysician : IComparable
		{
			public ArrayList TransAccounts; 
			public Physician Physician;
			public bool Selected;
			
			public SuperPhysician()
			{
				TransAccounts = new ArrayList();
				Physician = new Physician();
				Selected = false;
			}
			
			public SuperPhysician(Physician physician)
			{
				TransAccounts = new ArrayList();
				Physician = physician;
				Selected = false;
			}
			
			/// <summary>
			/// Produces the physician's full name followed by its accounts in parentheses, or the
			/// text "null" when no physician is set.
			/// </summary>
			public override string ToString()
			{
				string s = "";
				
				if(Physician != null)
				{					
					s = Util.getPhysicianFullName(Physician) + " (" + IxneLia.SharedCode.CollectionUtil.StringArrayListToString(TransAccounts) + ")";
				}
				else
					s = "null";
				
				return s;
			}
			
			/// <summary>
			/// Sorting uses physician last name only, so two physicians with the same last name
			/// keep no defined order relative to each other. A null argument returns 1, which
			/// places the non-null entry after it. Any other type fails the cast.
			/// </summary>
			public int CompareTo(object obj)
			{
				if(obj == null) return 1;
				
				SuperPhysician sup = (SuperPhysician )obj;
				
				return Physician.lastName.CompareTo(sup.Physician.lastName);
			}
		}
		
		/// <summary>
		/// Wraps one report worktype with every trans account it appeared under and a selection
		/// flag.
		/// </summary>
		public class SuperWorktype : IComparable
		{
			public ArrayList TransAccounts;
			public ReportWorktype Worktype;
			public bool Selected;
			
			public SuperWorktype()
			{
				TransAccounts = new ArrayList();				
				Worktype = new ReportWorktype();
				Selected = false;
			}
			
			public SuperWorktype(ReportWorktype worktype)
			{
				TransAccounts = new ArrayList();
				Worktype = worktype;
				Selected = false;
			}
			
			/// <summary>
			/// The account list comes first in this text, which CompareTo relies on for its sort
			/// order.
			/// </summary>
			public override string ToString()
			{
				string s = "";
				
				if(Worktype != null)
				{					
					s = IxneLia.SharedCode.CollectionUtil.StringArrayListToString(TransAccounts) + " - " + Util.getWorktypeIDorDesc(Worktype);
				}
				else
					s = "null";
				
				return s;
			}
			
			/// <summary>
			/// Because the accounts lead the text, an entry shown as "A1 - Z" sorts before "A2 - B"
			/// even though Z comes after B.
			/// </summary>
			public int CompareTo(object obj)
			{
				if(obj == null) return 1;
				
				SuperWorktype sup = (SuperWorktype )obj;
				
				// compare whole toString because we want sorted by TransAccount then description
				
				return ToString().CompareTo(sup.ToString());
			}
		}
				
		/// <summary>
		/// Both tables map an id to its wrapper. htDictatings is keyed by physician id and
		/// htWorktypes by mditGlobalId, so a record seen under several accounts is kept once.
		/// </summary>
		private Hashtable htDictatings;
		private Hashtable htWorktypes;
		private TransWrapper transWrapper;
		
		private ArrayList accounts;
		/// <summary>
		/// These hold ids that should start out selected. They are read only when a wrapper is
		/// first created, so they must be set before indexing runs.
		/// </summary>
		private ArrayList dictatingsToSelect;
		private ArrayList worktypesToSelect;
	
		public FormDownloadJobHelper()
		{
			accounts = new ArrayList();
			htDictatings = new Hashtable();
			htWorktypes = new Hashtable();
			dictatingsToSelect = new ArrayList();
			worktypesToSelect = new ArrayList();
			
			// Indexing is wired here, before any outside subscriber can attach, so IndexData runs
			// first each time DataDownloadCompleted is raised and the tables are filled before
			// later handlers read them.
			DataDownloadCompleted += new DataDownloadCompletedEventHandler(IndexData);
		}
	
		#region classes for sending data with events

		public class DownloadCompletedEventArgs
		{
			/// <summary>
			/// Both arrays stay null until a download fills them. IndexData logs a null array and
			/// skips it rather than failing.
			/// </summary>
			public Physician[]		physicians;
			public ReportWorktype[] worktypes;
			
			public DownloadCompletedEventArgs()
			{
				physicians = null;
				worktypes = null;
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

		public TransWrapper TransWrapper
		{
			set{ transWrapper = value;}
		}
		
		public ArrayList Accounts
		{			
			get{ return accounts;}
		}

		public ArrayList DictatingsToSelect
		{
			set{ dictatingsToSelect = value;}
		}
		
		public ArrayList WorktypesToSelect
		{
			set{ worktypesToSelect = value;}
		}
				
		/// <summary>
		/// Takes the caller's own table, so referring physicians can be merged the same way as
		/// dictating ones. The initial Selected flag still comes from dictatingsToSelect.
		/// </summary>
		public void AddReferring(Physician referring, Hashtable referringHashtable)
		{	
			AddPhysician(referring, referringHashtable);
		}

		/// <summary>
		/// If the id is already present, only a trans account not yet listed is appended. The
		/// stored physician and its Selected flag remain those of the first record seen.
		/// </summary>
		private void AddPhysician( Physician physician, Hashtable hashtable)
		{
			if(hashtable.ContainsKey(physician.id))
			{				
				SuperPhysician sup = (SuperPhysician )hashtable[physician.id];

				if(!sup.TransAccounts.Contains(physician.transAccount))
				{
					sup.TransAccounts.Add(physician.transAccount);
				}
			}
			else
			{
				SuperPhysician sup = new SuperPhysician(physician);			
				sup.TransAccounts.Add(physician.transAccount);
				sup.Selected = dictatingsToSelect.Contains(physician.id);
				hashtable.Add(sup.Physician.id, sup);
			}
		}

		/// <summary>
		/// Merges by mditGlobalId the same way AddPhysician merges by physician id, adding each new
		/// trans account to the existing entry.
		/// </summary>
		private void AddWorktype(ReportWorktype worktype)
		{
		
			if(htWorktypes.ContainsKey(worktype.mditGlobalId))
			{				
				SuperWorktype sup = (SuperWorktype )htWorktypes[worktype.mditGlobalId];

				if(!sup.TransAccounts.Contains(worktype.transAccount))
				{
					sup.TransAccounts.Add(worktype.transAccount);
				}
			}
			else
			{
				SuperWorktype sup = new SuperWorktype(worktype);			
				sup.TransAccounts.Add(worktype.transAccount);
				sup.Selected = worktypesToSelect.Contains(worktype.mditGlobalId);
				htWorktypes.Add(sup.Worktype.mditGlobalId, sup);
			}
		}

		/// <summary>
		/// Runs on whichever thread raised DataDownloadCompleted. Records are merged into the
		/// existing tables rather than replacing them, so repeated loads accumulate unless Reset is
		/// called first. Exceptions are caught here and reported as IndexingFailed, so they do not
		/// reach the DataDownloadFailed handler.
		/// </summary>
		private void IndexData(object sender, DownloadCompletedEventArgs e)
		{
		
			try
			{
				IxneLia.SharedCode.Log.logEvent("Begin Index Data...");
				OnIndexingStarted(EventArgs.Empty);
	
				Physician[] physicians = e.physicians;
				ReportWorktype[] worktypes = e.worktypes;
				
				if(physicians == null)
				{
					IxneLia.SharedCode.Log.logEvent("Index Data:: No Physicians where found.");
				}
				else
				{			
					for(int i=0; i<physicians.Length; i++)
					{
						Physician physician = physicians[i];		
						
						AddPhysician(physician, htDictatings);
					}
				}
			// end if

				if(worktypes == null) 
				{
					IxneLia.SharedCode.Log.logEvent("Index Data:: No Worktypes where found.");
				}
				else
				{				
					for(int i=0; i<worktypes.Length; i++)
					{	
						ReportWorktype worktype = worktypes[i];
						
						AddWorktype(worktype);
					}
				}
			// end if
				
				OnIndexingCompleted(EventArgs.Empty);
			}
			catch(Exception ex)
			{
				IxneLia.SharedCode.Log.logEvent("Error While Indexing Downloaded Data:: " + ex.ToString());
				
				FailedEventArgs evts = new FailedEventArgs();
				evts.Exception = ex;
				
				OnIndexingFailed(evts);
			}
		}

		
		/// <summary>
		/// Keeps each physician listed under at least one of the given accounts. The inner break
		/// stops it from being added twice when it matches several accounts. An empty account list
		/// returns an empty list.
		/// </summary>
		public ArrayList GetDictatings(ArrayList accounts)
		{	
			IxneLia.SharedCode.LogEntry logEntry = IxneLia.SharedCode.Log.createLogEntry("Job Helper - Getting Dictatings (" + accounts.Count + " accounts) ... ");
			
			ArrayList list = new ArrayList();
			
			foreach(string key in htDictatings.Keys)
			{				
				SuperPhysician sup = (SuperPhysician )htDictatings[key];		
				
				foreach(string account in accounts)
				{
					if(sup.TransAccounts.Contains(account))
					{		
						list.Add(sup);
						break;
					}
				}		
			}
			
			// A null comparer makes the sort use each wrapper's own CompareTo.
			list.Sort(0, list.Count,null);	
			logEntry.Flush("Done. ");		
			return list;
		}
		
		/// <summary>
		/// Returns every indexed physician regardless of account, sorted by last name.
		/// </summary>
		public ArrayList GetAllDictatings()
		{
			ArrayList list = new ArrayList();
			
			foreach(string key in htDictatings.Keys)
			{				
				SuperPhysician sup = (SuperPhysician )htDictatings[key];		
				list.Add(sup);
			}
			
			list.Sort(0, list.Count,null);			
			return list;
		}
	
		/// <summary>
		/// Returns every indexed worktype, sorted by account text and then by worktype text.
		/// </summary>
		public ArrayList GetAllWorktypes()
		{
			ArrayList list = new ArrayList();
			
			foreach(string key in htWorktypes.Keys)
			{				
				SuperWorktype sup = (SuperWorktype )htWorktypes[key];		
				list.Add(sup);
			}
			
			list.Sort(0, list.Count,null);			
			return list;
		}

		/// <summary>
		/// Uses the same account filter as GetDictatings, but the result is sorted by
		/// SuperWorktype's text order.
		/// </summary>
		public ArrayList GetWorktypes(ArrayList accounts)
		{		
			ArrayList list = new ArrayList();
			
			foreach(string key in htWorktypes.Keys)
			{				
				SuperWorktype sup = (SuperWorktype )htWorktypes[key];		
				
				foreach(string account in accounts)
				{
					if(sup.TransAccounts.Contains(account))
					{		
						list.Add(sup);
						break;
					}
				}		
			}
			
			list.Sort(0, list.Count,null);			
			return list;
		}
		
		/// <summary>
		/// Acts on the shared application wrapper used by both download steps. Those steps report a
		/// RequestCancelledException as their Canceled event rather than as a failure.
		/// </summary>
		public void CancelDownload()
		{
			IxneLiaApplication.TransWrapper.cancelRequest();
		}

		/// <summary>
		/// Clears accounts, physicians and worktypes, so a later load starts from empty tables.
		/// </summary>
		public void Reset()
		{
			// Fresh instances replace the old ones, so a list previously returned by Accounts
			// keeps its old contents. The two select lists are left unchanged.
			accounts = new ArrayList();			
			htDictatings = new Hashtable();
			htWorktypes = new Hashtable();
		}

		/// <summary>
		/// Each account is followed by a newline, so an empty account list gives an empty string.
		/// </summary>
		public string GetContentsOfAccounts()
		{
			string s = "";
			
			foreach(string account in accounts)
			{
				s = s + account + "\n"; 
			}
			
			return s;
		}
		
		/// <summary>
		/// Entries come in hashtable order, not sorted, and the text ends with the entry count.
		/// </summary>
		public string GetContentsOfDictatings()
		{
			string s = "";
			
			foreach(string key in htDictatings.Keys)
			{				
				SuperPhysician sup = (SuperPhysician )htDictatings[key];
				s = s + sup.ToString() + "\n";
			}
			
			s = s + "\nTotal Items: " + htDictatings.Count + "\n";
			
			return s;
		}
		
		/// <summary>
		/// Stops after step 1 when it reports failure or cancellation, so no data-download events
		/// are raised in that case.
		/// </summary>
		public void LoadData()
		{
			if(this.DownloadAccounts())
				this.DownloadPhysiciansAndWorkTypes();
		}
		
		private Thread loadDataT;
		/// <summary>
		/// Starts LoadData on a background thread, so every download and indexing event is raised
		/// off the UI thread and handlers must marshal to the form themselves.
		/// AccountsDownloadStarted is raised before Start, so it comes ahead of the worker's
		/// events.
		/// </summary>
		public void BeginLoadData()
		{
			loadDataT = new Thread(new ThreadStart(LoadData));
			loadDataT.Name="LoadData";
			// A background thread does not keep the process alive after all foreground threads
			// have ended.
			loadDataT.IsBackground = true;
			this.OnAccountsDownloadStarted(System.EventArgs.Empty);
			
			loadDataT.Start();
		}

		/// <summary>
		/// A rejected login is turned into an exception, so it is reported through
		/// AccountsDownloadFailed like any other error.
		/// </summary>
		public bool DownloadAccounts()
		{// step 1
			
			try
			{	
				bool authorized = IxneLiaApplication.TransWrapper.Authenticate( AutomateClient.Username, AutomateClient.Password, "");

				if(!authorized)
				{
					throw new Exception("Unable to authenticate to server as '" + AutomateClient.Username + "'. Please make sure the username and password are correct.  Authentication settings can be changed in Tools -> Options --> Authentication.");
				}			
				
				string[] accountsStrArr = IxneLiaApplication.TransWrapper.GetAutomateTransAccounts();
								
				// The stored accounts are replaced only when the server returns at least one. An
				// empty result keeps the previous list and is still reported as completed,
				// returning true.
				if(accountsStrArr.Length > 0)
				{
					accounts.Clear();
					
					for(int i=0; i<accountsStrArr.Length; i++)
					{
						System.Console.WriteLine("Downloaded account " + accountsStrArr[i]);
						accounts.Add(accountsStrArr[i]);
					}				
				}
				
				OnAccountsDownloadCompleted(EventArgs.Empty);			
				return true;
			}		
			catch(RequestCancelledException)
			{			
				OnAccountsDownloadCanceled(EventArgs.Empty);
				return false;
			}			
			catch(Exception ex)
			{
				IxneLia.SharedCode.Log.logEvent("Error Downloading Accounts:: " + ex.ToString());			
				
				FailedEventArgs evts = new FailedEventArgs();
				evts.Exception = ex;
				
				OnAccountsDownloadFailed(evts);
				return false;
			}
		}
		
		/// <summary>
		/// Runs one physician search and one worktype search, both over the current accounts. Only
		/// dictating physicians are requested. If either search throws, no completed event is
		/// raised.
		/// </summary>
		public void DownloadPhysiciansAndWorkTypes()
		{// step 2
			try
			{
				OnDataDownloadStarted(EventArgs.Empty);
				
				string[] accountsStrArr = (string[] )accounts.ToArray(typeof(string));	
				
				DownloadCompletedEventArgs evts = new DownloadCompletedEventArgs();
				
				PhysicianSearchCriteria physCr = new PhysicianSearchCriteria();
				physCr.transAccounts = accountsStrArr;			
				physCr.physicianType = TransWrapper.PHYSICIAN_DICTATING;
				ArrayList physResults = IxneLiaApplication.TransWrapper.SearchPhysicians(physCr);
				evts.physicians = (Physician[] )physResults.ToArray(typeof(Physician));
				
				ReportWorktypeSearchCriteria worktypeCr = new ReportWorktypeSearchCriteria();
				worktypeCr.transAccounts = accountsStrArr;
				ArrayList worktypeResults = IxneLiaApplication.TransWrapper.SearchReportWorktypes(worktypeCr);			
				evts.worktypes = (IxneLia.SharedCodeCS.WebService.ReportWorktype[] )worktypeResults.ToArray(typeof(ReportWorktype));
				
				// IndexData runs inside this call, so indexing events come before this method
				// returns. An exception thrown by a later subscriber would land in the catch
				// blocks below.
				OnDataDownloadCompleted(evts);
			}
			catch(RequestCancelledException)
			{
				OnDataDownloadCanceled(EventArgs.Empty);
			}
			catch(Exception ex)
			{
				IxneLia.SharedCode.Log.logEvent("Error Downloading Data:: " + ex.ToString());
				
				FailedEventArgs evts = new FailedEventArgs();
				evts.Exception = ex;
				
				OnDataDownloadFailed(evts);
			}
		}
	}
}
