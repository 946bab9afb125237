/*
 * Keeps the named download jobs in one list, enforces unique names, and saves and restores them in
 * an INI file. Adding, replacing and removing a job set its DownloadJobManager back-reference and
 * raise Changed, and so does setting NumberInProgress. loadFromPersistence rebuilds the list job
 * by job through addDownloadJob and looks up task lists by name through TaskListManager, so that
 * property must be set first. saveToPersistence writes every job into a temporary file, then swaps
 * it in for PersistenceFilename while holding a lock on this manager.
 */
using System;
using System.Collections;
using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;
using System.IO;

namespace Automate.Model
{
	/// <summary>
	/// Summary description for DownloadJobManager.
	/// </summary>
	public class DownloadJobManager
	{
		public delegate void ChangedEventHandler(object sender, EventArgs e);
		public event ChangedEventHandler Changed;

		/// <summary>
		/// Raises Changed with this manager as sender; with no subscribers nothing happens.
		/// </summary>
		protected virtual void OnChanged(EventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		private int numberInProgress = 0;
		public int NumberInProgress
		{
			get	{ return numberInProgress; }
			// Every assignment raises Changed, even when the value is unchanged.
			set	{ numberInProgress = value; OnChanged(EventArgs.Empty); }
		}

		/// <summary>
		/// Holds DownloadJob objects only. The getter exposes this live list, and
		/// loadFromPersistence swaps in a new instance, so references taken earlier keep the old
		/// list.
		/// </summary>
		private ArrayList downloadJobs = new ArrayList();

		public ArrayList DownloadJobs
		{
			get	{ return downloadJobs;	}
		}

		public DownloadJob getDownloadJob(string downloadJobName)
		{
			// Linear search by exact, case-sensitive name; returns the first match, or null when
			// none matches.
			for (int i=0; i < DownloadJobs.Count; ++i)
			{
				DownloadJob dj = (DownloadJob) DownloadJobs[i];
				if (dj.Name.Equals(downloadJobName))
					return dj;
			}
			return null;
		}

		private string batchDirectory = null;

		public string BatchDirectory
		{
			get	{ return batchDirectory; }
			set	{ batchDirectory = value; }
		}

		private string persistenceFilename = "";
		public string PersistenceFilename
		{
			get	{ return persistenceFilename;	}
			set	{ persistenceFilename = value; }
		}

		private TaskListManager taskListManager = null;

		public TaskListManager TaskListManager
		{
			get	{ return taskListManager; }
			set	{ taskListManager = value; }
		}

		/// <summary>
		/// replaces an existing download job 
		/// </summary>
		public bool replaceDownloadJob(DownloadJob existingDownloadJob, DownloadJob newDownloadJob)
		{
			bool success = false;
			// Matches by name, not by reference, and keeps scanning after a hit. Every entry with
			// that name is replaced and Changed is raised once per replacement; the result is
			// false when no name matches.
			for (int i=0; i < DownloadJobs.Count; ++i)
			{
				DownloadJob job = (DownloadJob) DownloadJobs[i];
				if (job.Name.Equals(existingDownloadJob.Name))
				{
					DownloadJobs[i] = newDownloadJob;
					newDownloadJob.DownloadJobManager = this;
					success = true;
					OnChanged(EventArgs.Empty);
				}
			}
			return success;
		}

		/// <summary>
		/// adds a new batch job
		/// </summary>
		public bool addDownloadJob(DownloadJob dj)
		{
			// Names must be unique: a job whose name is already present is rejected with false,
			// and the list, the job's back-reference and Changed are left untouched.
			foreach (DownloadJob job in downloadJobs)
			{
				if (job.Name.Equals(dj.Name))
				{
					return false;
				}
			}
			downloadJobs.Add(dj);
			dj.DownloadJobManager = this;
			OnChanged(EventArgs.Empty);
			return true;
		}

		public bool removeDownloadJob(DownloadJob dj)
		{
			// Lookup is by the job object, not by name; a job not in the list leaves everything
			// unchanged and returns false.
			if (this.downloadJobs.Contains(dj))
			{
				downloadJobs.Remove(dj);
				dj.DownloadJobManager = null;
				OnChanged(EventArgs.Empty);
				return true;
			}
			else
			{
				return false;
			}
		}

		public void loadFromPersistence()
		{
			// Each restored job goes through addDownloadJob, so Changed fires once per job and a
			// name repeated in Names keeps only its first entry.
			downloadJobs = new ArrayList();
			IniFile iniFile = new IniFile(PersistenceFilename);
			// Names is a comma-separated list in the form getDownloadJobNamesCommaSeperated
			// writes. Each name then has its own section "DownloadJob/<name>" and a schedule
			// section "DownloadJob/<name>/Schedule".
			string batchNames = iniFile.getIniParameter("DownloadJobs", "Names", "");
			StringTokenizer st = new StringTokenizer(batchNames, ",");
			string downloadJobName;
			while((downloadJobName = st.NextToken())!=null)
			{
				DownloadJob batchJ = new DownloadJob();
				batchJ.Name = downloadJobName;
				// Missing dates fall back to DateTime.MinValue, or to the current time for
				// DateToBeginDownload; the dates are stored as DateTime.ToString text and read
				// back with DateTime.Parse.
				batchJ.DateLastStarted = DateTime.Parse(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "DateLastStarted", DateTime.MinValue.ToString()));
				batchJ.DateLastCompleted = DateTime.Parse(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "DateLastCompleted", DateTime.MinValue.ToString()));
				batchJ.DateToBeginDownload = DateTime.Parse(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "DateToBeginDownload", DateTime.Now.ToString()));
				string taskListName = iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "TaskListName", "");
				// TaskListManager must be set here; a job saved without a task list passes an
				// empty name.
				batchJ.TaskList = this.TaskListManager.getTaskList(taskListName);
				batchJ.Schedule.setAttributes(iniFile.GetINISection("DownloadJob/" + batchJ.Name + "/Schedule"));
				batchJ.JobStatus = iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "JobStatus", "");
				batchJ.EmailAddressOnSuccess = iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "EmailAddressOnSuccess", "");
				batchJ.EmailAddressOnFailure = iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "EmailAddressOnFailure", "");

				batchJ.AccountFilter = CollectionUtil.GetArrayListOfStrings(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "AccountFilter", ""), ",");
				batchJ.WorktypeFilter = CollectionUtil.GetArrayListOfStrings(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "WorktypeFilter", ""), ",");
				batchJ.DictatingFilter = CollectionUtil.GetArrayListOfStrings(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "DictatingFilter", ""), ",");
				// there are two lists that correspond id's with names. The ids are
				// seperated by commas and the names by "|".
				ICollection referringFilterIds = CollectionUtil.GetArrayListOfStrings(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "ReferringFilter", ""), ",");
				ICollection referringFilterNames = CollectionUtil.GetArrayListOfStrings(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "ReferringFilterNames", ""), "|");
				// Ids and names are paired by position: ReferringFilter "12,34" with
				// ReferringFilterNames "North|South" maps 12 to North and 34 to South.
				IEnumerator de = referringFilterNames.GetEnumerator();
				foreach (string id in referringFilterIds)
				{
					de.MoveNext();
					batchJ.ReferringFilter.Add(id, (string) de.Current);
				}
				batchJ.ReportStatusFilter = CollectionUtil.GetArrayListOfStrings(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "ReportStatusFilter", ""), ",");
				// A job with no stored value starts at -1.
				batchJ.GreatestGReportId = Convert.ToInt64(iniFile.getIniParameter("DownloadJob/" + batchJ.Name, "GreatestGReportId", "-1"));
				addDownloadJob(batchJ);
			}
		}

		public void saveToPersistence()
		{
			// Locking this serializes concurrent saves on the same manager.
			lock(this)
			{
				string persistenceIniFile = PersistenceFilename;
				string persistenceTempIniFile = PersistenceFilename + ".tmp";
				// Clears any leftover temporary file first; File.Delete does nothing when the file
				// is absent, so finding it afterwards means it could not be removed.
				File.Delete(persistenceTempIniFile);
				if (File.Exists(persistenceTempIniFile))
				{
					throw new Exception("Cannot delete temporary persistence file");
				}
				IniFile iniFile = new IniFile(persistenceTempIniFile);
				iniFile.setIniParameter("DownloadJobs", "Names", getDownloadJobNamesCommaSeperated());
				foreach (DownloadJob dj in DownloadJobs)
				{
					// An empty name aborts the save, leaving the partly written temporary file
					// behind and the real file untouched.
					if (dj.Name.Length<1)
					{
						throw new Exception("DownloadJob name must have length of at least 1");
					}
					// TaskListName is written only when a task list is set.
					if (dj.TaskList != null)
					{
						iniFile.setIniParameter("DownloadJob/" + dj.Name, "TaskListName", dj.TaskList.Name);
					}
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "DateLastStarted", dj.DateLastStarted.ToString());
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "DateLastCompleted", dj.DateLastCompleted.ToString());
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "DateToBeginDownload", dj.DateToBeginDownload.ToString());
					iniFile.SetINISection("DownloadJob/" + dj.Name + "/Schedule", dj.Schedule.getAttributes());
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "JobStatus", dj.JobStatus);
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "EmailAddressOnSuccess", dj.EmailAddressOnSuccess); 
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "EmailAddressOnFailure", dj.EmailAddressOnFailure); 
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "AccountFilter", CollectionUtil.GetDelimitedString(dj.AccountFilter, ","));
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "WorktypeFilter", CollectionUtil.GetDelimitedString(dj.WorktypeFilter, ","));
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "DictatingFilter", CollectionUtil.GetDelimitedString(dj.DictatingFilter, ","));
					// there are two lists that correspond id's with names. The ids are
					// seperated by commas and the names by "|".
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "ReferringFilter", CollectionUtil.GetDelimitedString(dj.ReferringFilter.Keys, ","));
					// Keys and Values come from the same collection, so their orders match and
					// loadFromPersistence can pair them back by position.
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "ReferringFilterNames", CollectionUtil.GetDelimitedString(dj.ReferringFilter.Values, "|"));
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "ReportStatusFilter", CollectionUtil.GetDelimitedString(dj.ReportStatusFilter, ","));
					iniFile.setIniParameter("DownloadJob/" + dj.Name, "GreatestGReportId", dj.GreatestGReportId.ToString());
				}
				// The real file is replaced only after the temporary one is complete; if it is
				// locked, the save stops here and the temporary file remains.
				if (File.Exists(persistenceIniFile) && FileUtil.IsLocked(persistenceIniFile))
				{
					throw new Exception("Cannot save because " + persistenceIniFile + " is locked");
				}
				// Delete comes before Move because File.Move fails when the destination exists.
				File.Delete(persistenceIniFile);
				File.Move(persistenceTempIniFile, persistenceIniFile);
			}
		}

		public string getDownloadJobNamesCommaSeperated()
		{
			// Example: jobs A and B build "A,B," and the trailing comma is cut to give "A,B"; with
			// no jobs the result stays empty.
			string batchNames = "";
			for (int i=0; i<DownloadJobs.Count; i++)
			{
				batchNames += (((DownloadJob) DownloadJobs[i]).Name + ",");
			}
			if (batchNames.Length>0)
			{
				batchNames = batchNames.Substring(0, batchNames.Length-1);
			}
			return batchNames;
		}
	}
}
