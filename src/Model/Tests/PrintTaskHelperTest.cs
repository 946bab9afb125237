/*
 * Checks PrintTaskHelper: the bookmark table it builds for a summary sheet from a task list that
 * has run, and the counts returned by printing cover and summary sheets. The bookmark tests first
 * run the list over the fixture batch, with or without a DownloadJob, so that run counters, times
 * and the job name exist to read back. The sheet tests build a list holding an export task and one
 * PrintTask with the relevant sheet enabled. SetUp makes sure tempRoot exists and empties it
 * before each test.
 */
using System;
using System.IO;
using System.Collections;

using NUnit.Framework;

using IxneLia.SharedCodeCS.Util;
using IxneLia.SharedCode;


using Automate.Model;
using IxneLia.WordController;

namespace Automate.Model.Tests
{
	/// <summary>
	/// Summary description for PrintTaskHelperTest.
	/// </summary>
	[TestFixture]
	public class PrintTaskHelperTest : AutomateTestWithWord
	{
		
		/* Tests Bookmarks are set correctly with no DownloadJob Information */
		[Test]
		public void Bookmarks_NoDownloadJob()
		{
			PrintTaskHelper helper = new PrintTaskHelper();

			TaskList testTaskList = new TaskList();
			testTaskList.Name = "TaskList 1";

			TaskListManager manager = new TaskListManager();
			manager.addTaskList(testTaskList);
			// The list holds no tasks and runs with a null job, which must give an empty
			// DOWNLOAD_JOB bookmark; a missing key would read as null and fail the comparison with
			// an empty string.
			testTaskList.runOnSelected(batch, null);

			Hashtable testHash = helper.generateBookmarksHash(testTaskList
				, PrintTaskHelper.DOCUMENT_TYPE.SUMMARY_SHEET);

			Assert.AreEqual("",testHash["DOWNLOAD_JOB"]);

		}

		/* Tests Bookmarks are set correctly with DownloadJob Information */
		[Test]
		public void Bookmarks_HasDownloadJob()
		{
			PrintTaskHelper helper = new PrintTaskHelper();

			DownloadJob testJob = new DownloadJob();
			testJob.Name = "DJ1";

			TaskList testTaskList = new TaskList();
			testTaskList.Name = "TaskList 1";
			
			TaskListManager manager = new TaskListManager();
			manager.addTaskList(testTaskList);

			// Running with a job is what gives the bookmarks a job name and the start and end
			// times checked below.
			testTaskList.runOnSelected(batch, testJob);

			Hashtable resultHash = helper.generateBookmarksHash(testTaskList
								  , PrintTaskHelper.DOCUMENT_TYPE.SUMMARY_SHEET);

			Assert.AreEqual(testTaskList.Name, resultHash["TASK_LIST_NAME"]);

			Assert.AreEqual(testJob.Name, resultHash["DOWNLOAD_JOB"]);

			// Every bookmark value is a string, so the counts are compared through ToString.
			Assert.AreEqual( batch.BatchEntries.Count.ToString(), resultHash["NUM_OF_REPORTS"]);
			// The cast fails if the value is not a string, and DateTime.Parse throws on text it
			// cannot read; comparing with MinValue checks that a real time was recorded.
			Assert.IsFalse(DateTime.MinValue 
				          == DateTime.Parse( (string) resultHash["STARTED"]));
			Assert.IsFalse(DateTime.MinValue 
				          == DateTime.Parse( (string) resultHash["COMPLETED"]));

			Assert.AreEqual(testTaskList.BatchEntriesFailed.ToString(), resultHash["FAILURES"]);
			Assert.AreEqual(testTaskList.BatchEntriesCompleted.ToString(), resultHash["SUCCESSES"]);


		}

		[Test]
		public void printCoverSheet_Test()
		{
			PrintTaskHelper helper = new PrintTaskHelper();

			ExportTask exportTask = new ExportTask();

			PrintTask coverSheetTask = new PrintTask();
			coverSheetTask.PrintCoverSheet = true;
			coverSheetTask.CoverSheet
				= Path.Combine(testRoot,@"coverSheet.dot");

			TaskList taskList = new TaskList();
			taskList.Name = "Test Task List Name";
			taskList.addTask(exportTask);
			taskList.addTask(coverSheetTask); 

			// The list is never run here; the expected return is 1 for a list holding exactly one
			// PrintTask with PrintCoverSheet set and a cover template from testRoot.
			Assert.AreEqual(1,helper.printCoverSheet(taskList));

		}


		[Test]
		public void printSummarySheet_Test()
		{
			PrintTaskHelper helper = new PrintTaskHelper();

			ExportTask exportTask = new ExportTask();

			PrintTask summarySheetTask = new PrintTask();
			summarySheetTask.PrintSummary = true;
			summarySheetTask.SummarySheet
				= Path.Combine(testRoot,@"summarySheet.dot");

			TaskList taskList = new TaskList();
			taskList.Name = "Test Task List Name";
			taskList.addTask(exportTask);
			taskList.addTask(summarySheetTask); 

			// Built like the cover-sheet test, but with PrintSummary set and a summary template,
			// again expecting 1.
			Assert.AreEqual(1,helper.printSummarySheet(taskList));
		}



		#region SetUp and TearDown

		[SetUp]
		public override void SetUp()
		{
			base.SetUp();

			// Create temporary Directory 
			if ( !Directory.Exists(tempRoot) )
				Directory.CreateDirectory(tempRoot);

			FileUtil.EmtpyDirectory(tempRoot);

		}

		[TearDown]
		public override void TearDown()
		{
			base.TearDown();
		}

		#endregion
	
	}
}
