/*
 * Prints cover and summary sheets for a task list by filling Word templates with bookmark values.
 * For each PrintTask whose cover or summary flag is set, the print method makes a document from
 * that task's template in a fresh temporary folder, fills it with bookmarks from
 * generateBookmarksHash, prints it to the task's printer and counts it. cleanUp then closes Word
 * documents and removes the folder, even if printing threw.
 */
using System;
using System.Collections;
using IxneLia.SharedCodeCS.Util;
using System.IO;
using IxneLia.SharedCode;

namespace Automate.Model
{
    public class PrintTaskHelper
    {
        public int printCoverSheet(TaskList taskList )
        {
            int printedCoverSheets = 0;
            string tempFolder = FileUtil.GenerateTempDirectory(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                foreach (Task tempTask in taskList.Tasks)
                {
                    // This is an exact type comparison, so only objects whose runtime type is
                    // PrintTask itself are handled and subclasses of PrintTask are skipped.
                    if (tempTask.GetType() == typeof(PrintTask))
                    {
                        PrintTask printTask = (PrintTask)tempTask;
                      
                        if (printTask.PrintCoverSheet)
                        {
                            string coverSheetTemplate = printTask.CoverSheet;
                            // Every flagged task uses the same file name in the same temporary
                            // folder. A template is therefore turned into a document only when no
                            // such file exists yet, and later tasks in this call reuse the
                            // existing file and just set its bookmarks again.
                            string newDoc = Path.Combine(tempFolder, "coverSheet.doc");
                            if (!File.Exists(newDoc))
                                IxneLiaApplication.WordController.newDocument(coverSheetTemplate, newDoc);
                            Hashtable bookmarks = generateBookmarksHash(taskList, PrintTaskHelper.DOCUMENT_TYPE.COVER_SHEET);
                            IxneLiaApplication.WordController.setDocumentBookmarks(newDoc, bookmarks);
                            IxneLiaApplication.WordController.printDocument(newDoc, true, printTask.PrinterName);
                            printedCoverSheets++;
                        }
                    }
                }

            }
            finally
            {
                // This runs even when printing throws, so Word documents are closed and the
                // temporary folder removed either way.
                cleanUp(tempFolder);
            }
            return printedCoverSheets;
        }

        public enum DOCUMENT_TYPE { COVER_SHEET, SUMMARY_SHEET };

        /// <summary>
        /// Builds pairs of bookmark name and text. Every document gets DOWNLOAD_JOB, TASK_LIST_NAME
        /// and NUM_OF_REPORTS, and summary sheets also get start and completion times and the
        /// failure and success counts.
        /// </summary>
        public Hashtable generateBookmarksHash(TaskList taskList, PrintTaskHelper.DOCUMENT_TYPE docType)
        {
            Hashtable bookmarks = new Hashtable();

            if (taskList.DownloadJobThatTriggeredRun != null)
            {
                bookmarks.Add("DOWNLOAD_JOB",taskList.DownloadJobThatTriggeredRun.Name);
            }
            else
            {
                bookmarks.Add("DOWNLOAD_JOB", "");
            }
            bookmarks.Add("TASK_LIST_NAME",taskList.Name);
            // Reports counted are completed plus failed entries, e.g. 3 completed and 1 failed
            // gives "4".
            bookmarks.Add("NUM_OF_REPORTS", Convert.ToString(taskList.BatchEntriesCompleted + taskList.BatchEntriesFailed));

            if (docType.Equals(PrintTaskHelper.DOCUMENT_TYPE.SUMMARY_SHEET))
            {
                bookmarks.Add("STARTED", taskList.DateLastStarted.ToString());
                bookmarks.Add("COMPLETED", taskList.DateLastCompleted.ToString());
                bookmarks.Add("FAILURES", taskList.BatchEntriesFailed.ToString());
                bookmarks.Add("SUCCESSES", taskList.BatchEntriesCompleted.ToString());
            }
           
            return bookmarks;
        }

        private void cleanUp(string tempFolder)
        {
            IxneLiaApplication.WordController.closeDocuments();
            try
            {
                // This is a recursive delete, and any failure is swallowed so cleanup never
                // replaces the print count or an exception already in flight.
                Directory.Delete(tempFolder, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same flow as printCoverSheet, driven by PrintSummary and the SummarySheet
        /// template, and writes summarySheet.doc with the summary bookmark set.
        /// </summary>
        public int printSummarySheet(TaskList taskList)
        {
            int printedSummarySheets = 0;
            string tempFolder = FileUtil.GenerateTempDirectory(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                foreach (Task tempTask in taskList.Tasks)
                {
                    if (tempTask.GetType() == typeof(PrintTask))
                    {
                        PrintTask printTask = (PrintTask)tempTask;

                        if (printTask.PrintSummary)
                        {
                            string summarySheetTemplate = printTask.SummarySheet;
                            string newDoc = Path.Combine(tempFolder, "summarySheet.doc");
                            if (!File.Exists(newDoc))
                                IxneLiaApplication.WordController.newDocument(summarySheetTemplate, newDoc);
                            Hashtable bookmarks = generateBookmarksHash(taskList, PrintTaskHelper.DOCUMENT_TYPE.SUMMARY_SHEET);
                            IxneLiaApplication.WordController.setDocumentBookmarks(newDoc, bookmarks);
                            IxneLiaApplication.WordController.printDocument(newDoc, true, printTask.PrinterName);
                            printedSummarySheets++;
                        }
                    }
                }

            }
            finally
            {
                cleanUp(tempFolder);
            }
            return printedSummarySheets;
        }
    }
}
