/*
 * Prints a batch entry's document through the shared Word controller on the printer named by
 * PrinterName. The cover-sheet and summary settings are kept alongside it; getAttributes and
 * setAttributes persist them and Clone copies them.
 */
using System;
using System.Collections;
using System.IO;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Model
{
	/// <summary>
	/// Summary description for PrintTask.
	/// </summary>
	public class PrintTask : Task
	{
		private string printerName = "";

		public string PrinterName
		{
			get { return printerName; }
			set { printerName = value; }
		}

		private bool printCoverSheet = false;
		public bool PrintCoverSheet
		{
			get { return printCoverSheet; }
			set { printCoverSheet = value; }
		}

		private string coverSheet = "";
		public string CoverSheet
		{
			get { return coverSheet;}
			set { coverSheet = value;}
		}

		private bool printSummary = false;
		public bool PrintSummary
		{
			get { return printSummary; }
			set { printSummary = value; }
		}

		/// <summary>
		/// Defaults to SummarySheet.dot in the application's base directory.
		/// </summary>
		private string summarySheet = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SummarySheet.dot");
		public string SummarySheet 
		{
			get	{ return summarySheet; }
			set	{ summarySheet = value; }
		}


		public override string ToString()
		{
			return "Print";
		}

		public override void runImpl(BatchEntry batchEntry)
		{
			string fn = batchEntry.Filename;

			// A missing document stops the task before the controller is called.
			if (!File.Exists(fn))
				throw new FileNotFoundException("document " + fn + " was not found.");

			IxneLiaApplication.WordController.printDocument(fn, true, printerName);
		}

		public override void setAttributes(Hashtable ht)
		{
			PrinterName = (string) ht["PrinterName"];
			// Convert.ToBoolean turns a missing value into false, and missing string keys give
			// null.
			PrintCoverSheet = Convert.ToBoolean(ht["PrintCoverSheet"]);
			CoverSheet = (string) ht["CoverSheet"];
			PrintSummary = Convert.ToBoolean(ht["PrintSummary"]);
			// A list saved without the key keeps the default summary sheet.
			if (ht["SummarySheet"] != null)
				SummarySheet = (string) ht["SummarySheet"];
		}

		public override Hashtable getAttributes()
		{
			Hashtable ht = new Hashtable();
			ht.Add("Type", this.ToString());
			ht.Add("PrinterName", PrinterName);
			ht.Add("PrintCoverSheet", PrintCoverSheet);
			ht.Add("CoverSheet", CoverSheet);
			ht.Add("PrintSummary", PrintSummary);
			ht.Add("SummarySheet", SummarySheet);
			return ht;
		}

		public override object Clone()
		{
			// TaskList is not copied, so the clone has no task list.
			PrintTask pt = new PrintTask();
			pt.printerName = printerName;
			pt.printCoverSheet = printCoverSheet;
			pt.coverSheet = coverSheet;
			pt.printSummary = printSummary;
			pt.summarySheet = summarySheet;
			return pt;
		}
	}
}
