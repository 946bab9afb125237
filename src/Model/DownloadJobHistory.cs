/*
 * Holds the record of one download job run. It is built either empty or from one
 * semicolon-separated line in the format DownloadJobHistoryManager.saveToDisk writes, with the
 * fields in the same order.
 */
using System;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Model
{
	public class DownloadJobHistory
	{
		public DownloadJobHistory()
		{
			// nothing..
		}

		/// <summary>
		/// Reads up to seven tokens in fixed order: name, start, finish, quantity, directory,
		/// scheduler flag and task list name. Missing trailing tokens leave the field defaults in
		/// place. A token Convert cannot parse throws, so stored values must not contain a
		/// semicolon.
		/// </summary>
		public DownloadJobHistory(string delimitedData)
		{
			StringTokenizer tokenizer = new StringTokenizer(delimitedData, ";");
			if (tokenizer.HasMoreTokens())_name = Convert.ToString(tokenizer.NextToken());
			// Convert.ToDateTime parses with the current culture, so it matches DateTime.ToString
			// in saveToDisk only when both run under the same culture.
			if (tokenizer.HasMoreTokens())_dateTimeStarted = Convert.ToDateTime(tokenizer.NextToken());
			if (tokenizer.HasMoreTokens())_dateTimeFinished = Convert.ToDateTime(tokenizer.NextToken());
			if (tokenizer.HasMoreTokens())_quantityDownloaded = Convert.ToInt32(tokenizer.NextToken());
			if (tokenizer.HasMoreTokens())_batchFileDirectory = Convert.ToString(tokenizer.NextToken());
			if (tokenizer.HasMoreTokens())_calledFromScheduler = Convert.ToBoolean(tokenizer.NextToken());
			if (tokenizer.HasMoreTokens())_taskListName = Convert.ToString(tokenizer.NextToken());
		}

		private string _name = "";
		/// <summary>
		/// Stays at DateTime.MinValue unless it is set or parsed.
		/// </summary>
		private DateTime _dateTimeStarted;
		private DateTime _dateTimeFinished;
		private int _quantityDownloaded = 0;
		private string _batchFileDirectory = "";
		private bool _calledFromScheduler = false;
		private string _taskListName = "";

		public string Name
		{
			get
			{
				return _name;
			}
			set 
			{ 
				_name = value; 
			}
		}

		public DateTime DateTimeStarted
		{
			get
			{
				return _dateTimeStarted;
			}
			set 
			{ 
				_dateTimeStarted = value; 
			}
		}

		public DateTime DateTimeFinished
		{
			get
			{
				return _dateTimeFinished;
			}
			set 
			{ 
				_dateTimeFinished = value; 
			}
		}

		public int QuantityDownloaded
		{
			get
			{
				return _quantityDownloaded;
			}
			set 
			{ 
				_quantityDownloaded = value; 
			}
		}

		public string BatchFileDirectory
		{
			get
			{
				return _batchFileDirectory;
			}
			set 
			{ 
				_batchFileDirectory = value; 
			}
		}

		public bool CalledFromScheduler
		{
			get
			{
				return _calledFromScheduler;
			}
			set 
			{ 
				_calledFromScheduler = value; 
			}
		}

		public string TaskListName
		{
			get
			{
				return _taskListName;
			}
			set 
			{ 
				_taskListName= value; 
			}
		}
	}
}
