/*
 * Keeps the download job history newest first, capped at MaxItems, and persists it to
 * PersistantFileName as one semicolon-separated line per entry. addDownloadJobHistory adds entries
 * and raises Changed. saveToDisk and loadFromDisk need PersistantFileName set first, and they
 * round-trip the list through DownloadJobHistory's line format.
 */
using System;
using System.Collections;
using System.IO;

namespace Automate.Model
{
	public class DownloadJobHistoryManager
	{
		private ArrayList _downloadJobHistoryList = new ArrayList();
		private int _maxItems = 100;
		private string _persistantFileName = "";

		/// <summary>
		/// Returns the live list, so changes made through it skip the cap and the Changed event.
		/// </summary>
		public ArrayList DownloadJobHistoryList
		{
			get
			{
				return _downloadJobHistoryList;
			}
		}

		public int Count
		{
			get
			{
				return _downloadJobHistoryList.Count;
			}
		}

		public int MaxItems
		{
			get
			{
				return _maxItems;
			}
		}

		public string PersistantFileName
		{
			get
			{
				return _persistantFileName;
			}
			set 
			{ 
				_persistantFileName = value; 
			}
		}

		/// <summary>
		/// Inserts at index 0 and drops the last, oldest entry once the count passes 100, so the
		/// 101st add removes the first one added.
		/// </summary>
		public void addDownloadJobHistory(DownloadJobHistory djh)
		{
			_downloadJobHistoryList.Insert(0, djh);
			if(_downloadJobHistoryList.Count > _maxItems)_downloadJobHistoryList.RemoveAt(_downloadJobHistoryList.Count - 1);
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Opens the file in append mode, which is why saveToDisk deletes the file before writing
		/// each line.
		/// </summary>
		private void writeToFile(string text)
		{
			StreamWriter stream = new StreamWriter(_persistantFileName, true);
			stream.WriteLine(text);
			stream.Close();
		}

		public void saveToDisk()
		{
			if(_persistantFileName.Equals("")) throw new Exception("Missing PersistantFileName property.");
			if(File.Exists(_persistantFileName)) File.Delete(_persistantFileName);
			string result = "";
			foreach (DownloadJobHistory djh in _downloadJobHistoryList)
			{
				result = "";
				result = result + djh.Name + ";";
				result = result + djh.DateTimeStarted.ToString() + ";";
				result = result + djh.DateTimeFinished.ToString() + ";";
				result = result + djh.QuantityDownloaded.ToString() + ";";
				result = result + djh.BatchFileDirectory.ToString() + ";";
				result = result + djh.CalledFromScheduler.ToString() + ";";
				result = result + djh.TaskListName.ToString();
				writeToFile(result);
			}
		}

		private ArrayList readLinesFromFile()
		{
			ArrayList list = new ArrayList();
			StreamReader sr = new StreamReader(_persistantFileName);
			string line = sr.ReadLine();
			while (line != null)
			{
				list.Add(line);
				line = sr.ReadLine();
			}
			sr.Close();
			return list;
		}
		
		/// <summary>
		/// Clears the list first, and a missing file leaves it empty. Lines are added in file
		/// order, which keeps the newest first, with no cap applied and no Changed event raised.
		/// </summary>
		public void loadFromDisk()
		{
			if(_persistantFileName.Equals("")) throw new Exception("Missing PersistantFileName property.");
			_downloadJobHistoryList.Clear();
			if(File.Exists(_persistantFileName))
			{
				ArrayList list = readLinesFromFile();
				foreach (string data in list)
				{
					_downloadJobHistoryList.Add(new DownloadJobHistory(data));
				}
			}
		}

		#region Events
		public delegate void ChangedEventHandler(object sender, EventArgs e);
		public event ChangedEventHandler Changed;

		protected virtual void OnChanged(EventArgs e)
		{
			if(Changed != null) Changed(this, e);
		}
		#endregion
	}
}
