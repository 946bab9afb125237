/*
 * NUnit fixture tests for Batch: sorting its entries, opening batch archives, extracting and
 * deleting temporary reports, saving entry state and selecting entries. Every test works on the
 * inherited batch object and the test paths from AutomateTest. SetUp runs before each test: it
 * makes a fresh SortCriteria and an emptied private temp directory, so no changes carry over from
 * one test to the next. Tests that save changes first copy the batch file into that directory and
 * save into the copy.
 */
using System.IO;
using System.Text;
using System.Collections;
using NUnit.Framework;
using Automate.Model;
using IxneLia.SharedCode;
using System.Windows.Forms;

namespace Automate.Model.Tests
{
    [TestFixture]
    public class BatchTest : AutomateTest
    {
        /// <summary>
        /// Per-test scratch folder under the base TemporaryDirectory. SetUp builds it and empties
        /// it before each test.
        /// </summary>
        string myTempDirectory = null;
        /// <summary>
        /// Replaced in every SetUp, so sort fields and direction set by one test never reach
        /// another.
        /// </summary>
        SortCriteria sortCriteria = null;

        /// <summary>
        /// With all three fields None, sort returns false and leaves the entries in their loaded
        /// order 1, 2, 3, 4, 5, 10. Later tests compare against this baseline.
        /// </summary>
        [Test]
        public void Sort_NoSortFields()
        {
            sortCriteria.SortField1 = SortCriteria.SortFields.None;
            sortCriteria.SortField2 = SortCriteria.SortFields.None;
            sortCriteria.SortField3 = SortCriteria.SortFields.None;
            Assert.IsFalse(batch.sort(sortCriteria));
            Assert.AreEqual("1", ((BatchEntry)batch.BatchEntries[0]).Report.id);
            Assert.AreEqual("2", ((BatchEntry)batch.BatchEntries[1]).Report.id);
            Assert.AreEqual("3", ((BatchEntry)batch.BatchEntries[2]).Report.id);
            Assert.AreEqual("4", ((BatchEntry)batch.BatchEntries[3]).Report.id);
            Assert.AreEqual("5", ((BatchEntry)batch.BatchEntries[4]).Report.id);
            Assert.AreEqual("10", ((BatchEntry)batch.BatchEntries[5]).Report.id);
        }

        /// <summary>
        /// A new SortCriteria starts as Ascending with all three fields None. Sorting with it
        /// returns false and changes none of those properties.
        /// </summary>
        [Test]
        public void Sort_Default_Sort_Criteria()
        {
            Assert.IsFalse(batch.sort(sortCriteria));
            Assert.AreEqual(SortCriteria.SortDirections.Ascending, sortCriteria.SortDirection);
            Assert.AreEqual(SortCriteria.SortFields.None, sortCriteria.SortField1);
            Assert.AreEqual(SortCriteria.SortFields.None, sortCriteria.SortField2);
            Assert.AreEqual(SortCriteria.SortFields.None, sortCriteria.SortField3);
        }

        [Test]
        public void Sort_PatientMRN_Ascending()
        {
            // This first call uses the default criteria, and its false result is ignored. The
            // asserts that follow check only the second sort, after Patient_MRN is set.
            batch.sort(sortCriteria);
            sortCriteria.SortField1 = SortCriteria.SortFields.Patient_MRN;
            sortCriteria.SortDirection = SortCriteria.SortDirections.Ascending;
            Assert.IsTrue(batch.sort(sortCriteria));
            Assert.AreEqual("1", ((BatchEntry)batch.BatchEntries[0]).Report.id);
            Assert.AreEqual("5", ((BatchEntry)batch.BatchEntries[1]).Report.id);
            Assert.AreEqual("10", ((BatchEntry)batch.BatchEntries[2]).Report.id);
            Assert.AreEqual("3", ((BatchEntry)batch.BatchEntries[3]).Report.id);
            Assert.AreEqual("4", ((BatchEntry)batch.BatchEntries[4]).Report.id);
            Assert.AreEqual("2", ((BatchEntry)batch.BatchEntries[5]).Report.id); 
        }

        /// <summary>
        /// The expected order 2, 4, 3, 10, 5, 1 is exactly the Ascending MRN order reversed.
        /// Direction therefore flips the whole comparison.
        /// </summary>
        [Test]
        public void Sort_PatientMRN_Descending()
        {
            sortCriteria.SortField1 = SortCriteria.SortFields.Patient_MRN;
            sortCriteria.SortDirection = SortCriteria.SortDirections.Descending;
            Assert.IsTrue(batch.sort(sortCriteria));
            Assert.AreEqual("2", ((BatchEntry)batch.BatchEntries[0]).Report.id);
            Assert.AreEqual("4", ((BatchEntry)batch.BatchEntries[1]).Report.id);
            Assert.AreEqual("3", ((BatchEntry)batch.BatchEntries[2]).Report.id);
            Assert.AreEqual("10", ((BatchEntry)batch.BatchEntries[3]).Report.id);
            Assert.AreEqual("5", ((BatchEntry)batch.BatchEntries[4]).Report.id);
            Assert.AreEqual("1", ((BatchEntry)batch.BatchEntries[5]).Report.id);
        }

        /// <summary>
        /// Trans_Account decides the order first. Worktype breaks ties, then Patient_MRN breaks any
        /// that remain. The result 2, 1, 5, 3, 4, 10 differs from the MRN-only order, so the
        /// earlier fields take precedence.
        /// </summary>
        [Test]
        public void Sort_TransAccount_Worktype_MRN_Ascending()
        {
            sortCriteria.SortField1 = SortCriteria.SortFields.Trans_Account;
            sortCriteria.SortField2 = SortCriteria.SortFields.Worktype; 
            sortCriteria.SortField3 = SortCriteria.SortFields.Patient_MRN;
            sortCriteria.SortDirection = SortCriteria.SortDirections.Ascending;
            Assert.IsTrue(batch.sort(sortCriteria));
            Assert.AreEqual("2", ((BatchEntry)batch.BatchEntries[0]).Report.id);
            Assert.AreEqual("1", ((BatchEntry)batch.BatchEntries[1]).Report.id);
            Assert.AreEqual("5", ((BatchEntry)batch.BatchEntries[2]).Report.id);
            Assert.AreEqual("3", ((BatchEntry)batch.BatchEntries[3]).Report.id);
            Assert.AreEqual("4", ((BatchEntry)batch.BatchEntries[4]).Report.id);
            Assert.AreEqual("10", ((BatchEntry)batch.BatchEntries[5]).Report.id); 
        }

        /// <summary>
        /// Sorting by Date gives the same sequence as the unsorted baseline. This assertion alone
        /// cannot tell a stable no-op from a real reordering.
        /// </summary>
        [Test]
        public void Sort_Date_Ascending()
        {
            sortCriteria.SortField1 = SortCriteria.SortFields.Date;
            sortCriteria.SortDirection = SortCriteria.SortDirections.Ascending;
            Assert.IsTrue(batch.sort(sortCriteria));
            Assert.AreEqual("1", ((BatchEntry)batch.BatchEntries[0]).Report.id);
            Assert.AreEqual("2", ((BatchEntry)batch.BatchEntries[1]).Report.id);
            Assert.AreEqual("3", ((BatchEntry)batch.BatchEntries[2]).Report.id);
            Assert.AreEqual("4", ((BatchEntry)batch.BatchEntries[3]).Report.id);
            Assert.AreEqual("5", ((BatchEntry)batch.BatchEntries[4]).Report.id);
            Assert.AreEqual("10", ((BatchEntry)batch.BatchEntries[5]).Report.id);
        }

        [Test]
        public void Sort_PatientLastName_Patient_FirstName_DictatingLastName_Ascending()
        {
            sortCriteria.SortField1 = SortCriteria.SortFields.Patient_Last_Name;
            sortCriteria.SortField2 = SortCriteria.SortFields.Patient_First_Name;
            sortCriteria.SortField3 = SortCriteria.SortFields.Dictating_Last_Name;
            sortCriteria.SortDirection = SortCriteria.SortDirections.Ascending;
            Assert.IsTrue(batch.sort(sortCriteria));
            Assert.AreEqual("1", ((BatchEntry)batch.BatchEntries[0]).Report.id);
            Assert.AreEqual("3", ((BatchEntry)batch.BatchEntries[1]).Report.id);
            Assert.AreEqual("4", ((BatchEntry)batch.BatchEntries[2]).Report.id);
            Assert.AreEqual("2", ((BatchEntry)batch.BatchEntries[3]).Report.id);
            Assert.AreEqual("5", ((BatchEntry)batch.BatchEntries[4]).Report.id);
            Assert.AreEqual("10", ((BatchEntry)batch.BatchEntries[5]).Report.id);
        }

        /// <summary>
        /// Date_Of_Service gives 10, 5, 2, 3, 4, 1, unlike the Date test. The two fields are
        /// compared on different values.
        /// </summary>
        [Test]
        public void Sort_DateOfService()
        {
            sortCriteria.SortField1 = SortCriteria.SortFields.Date_Of_Service;
            sortCriteria.SortField2 = SortCriteria.SortFields.None;
            sortCriteria.SortField3 = SortCriteria.SortFields.None;
            sortCriteria.SortDirection = SortCriteria.SortDirections.Ascending;
            Assert.IsTrue(batch.sort(sortCriteria));
            Assert.AreEqual("10", ((BatchEntry)batch.BatchEntries[0]).Report.id);
            Assert.AreEqual("5", ((BatchEntry)batch.BatchEntries[1]).Report.id);
            Assert.AreEqual("2", ((BatchEntry)batch.BatchEntries[2]).Report.id);
            Assert.AreEqual("3", ((BatchEntry)batch.BatchEntries[3]).Report.id);
            Assert.AreEqual("4", ((BatchEntry)batch.BatchEntries[4]).Report.id);
            Assert.AreEqual("1", ((BatchEntry)batch.BatchEntries[5]).Report.id);
        }

        /// <summary>
        /// Opening a path that does not exist must throw FileNotFoundException.
        /// </summary>
        [Test]
        [ExpectedException(typeof(FileNotFoundException))]
        public void OpenBatch_BatchDoesNotExist()
        {
            batch.openBatch("This file does not exist");
        }

        /// <summary>
        /// An empty archive must fail with SharpZipLib's ZipException, not a different exception
        /// type.
        /// </summary>
        [Test]
        [ExpectedException(typeof(ICSharpCode.SharpZipLib.Zip.ZipException))]
        public void OpenBatch_EmptyZip()
        {
            batch.openBatch(testRoot + "test-empty.zip");
        }

        /// <summary>
        /// This test has no assertions. It passes as long as opening the batch with a missing Word
        /// document and extracting its reports throw nothing.
        /// </summary>
        [Test, Category("Manual")]
        public void extractTemporaryReports_MissingWordDocument()
        {
            batch.openBatch(this.testRoot + "TestMissingWordDoc.rcf");
            batch.extractTemporaryReports(this.tempRoot);
        }

        [Test]
        public void ExtractAndDeleteTemporaryReports()
        {
            // the extractTemporaryReports unzips the zip-file containing the Report corresponding to
            // each BatchEntry, and cache them in a ...temp directory
            string tempDirectory = batch.extractTemporaryReports(this.tempRoot);

            // Verify that the every report exists.
            IEnumerator enumerator = batch.BatchEntries.GetEnumerator();
            // Extraction must set each entry's Filename to a file that is present on disk. An
            // unset or stale path fails File.Exists.
            while (enumerator.MoveNext())
            {
                BatchEntry entry = (BatchEntry)enumerator.Current;
                Assert.IsTrue(File.Exists((entry.Filename)));
            }

            // verify that the temporary directory exists
            Assert.IsTrue(batch.TempDirectory.Length > 0, "Temp directory has been set");

            // Delete runs only after extraction, so both the directory returned by
            // extractTemporaryReports and TempDirectory refer to the folder being removed.
            batch.deleteTemporaryReports();

            // Verify that the directory is deleted
            Assert.IsFalse(Directory.Exists(tempDirectory));

            // verify that the temp directory has been assigned to null
            Assert.IsNull(batch.TempDirectory);
        }

        /// <summary>
        /// Works on a copy so that saving never alters the shared batch file used by the other
        /// tests. Reopening from disk shows the values came through saveToPersistence, not from the
        /// objects in memory.
        /// </summary>
        [Test]
        public void SaveStateToPersistence()
        {
            string filename = Path.Combine(this.myTempDirectory, "batchTemp.rcf");
            // File.Copy without the overwrite flag throws if the target exists. SetUp emptying
            // myTempDirectory keeps it from failing.
            File.Copy(batch.Filename,filename);
            // sometimes files are copied with read-only, so remove that attribute here in order to delete the file afterwards
            File.SetAttributes(filename, FileAttributes.Normal);
            // Filename is pointed at the copy before opening, so the later saveToPersistence
            // writes to the copy.
            batch.Filename = filename;
            batch.openBatch(batch.Filename);

            BatchEntry entry = (BatchEntry)batch.BatchEntries[0];
            // Checking Undetermined first proves that the Yes read back after reopening came from
            // the save.
            Assert.AreEqual(BatchEntry.TaskListSuccessfullAnswer.Undetermined, entry.TaskListSuccessfull);
            entry.TaskListSuccessfull = BatchEntry.TaskListSuccessfullAnswer.Yes;
            entry.StatusOfTask = "Changed";
            batch.saveToPersistence();

            // Reopen the same batch again
            batch.openBatch(batch.Filename);
            entry = (BatchEntry)batch.BatchEntries[0];
            Assert.AreEqual(BatchEntry.TaskListSuccessfullAnswer.Yes, entry.TaskListSuccessfull);
            Assert.AreEqual("Changed", entry.StatusOfTask);
        }

        /// <summary>
        /// The exact-match assertion relies on the first entry's patient last name in the fixture
        /// being "Adams". Replace swaps every "Adams" in the manifest, not only that one.
        /// </summary>
        [Test]
        public void SaveStateToPersistence_Utf8Manifest()
        {
            // An ordinary UTF-8 manifest, with accented letters and a plus sign, is read and
            // written back unchanged.
            string filename = Path.Combine(this.myTempDirectory, "batchUtf8.rcf");
            File.Copy(batch.Filename, filename);
            File.SetAttributes(filename, FileAttributes.Normal);
            // manifest.xml is read straight out of the archive with ZipUtil, rewritten through
            // UTF-8, and put back in place. Batch then sees an edited manifest without any
            // separate fixture file.
            string manifest = Encoding.UTF8.GetString(ZipUtil.getZipEntry(filename, "manifest.xml"));
            ZipUtil.replaceZipEntry(filename, "manifest.xml", Encoding.UTF8.GetBytes(manifest.Replace("Adams", "N\u00fa\u00f1ez+Adams")));
            batch.openBatch(filename);
            Assert.AreEqual("N\u00fa\u00f1ez+Adams", ((BatchEntry)batch.BatchEntries[0]).Report.patient.lastName);
            batch.saveToPersistence();
            // The saved manifest is read back as raw UTF-8 bytes. The non-ASCII letters and the
            // plus sign must survive writing as well as reading.
            StringAssert.Contains("N\u00fa\u00f1ez+Adams", Encoding.UTF8.GetString(ZipUtil.getZipEntry(filename, "manifest.xml")));
        }

        /// <summary>
        /// Uses a fixture with a large manifest and no reports. It makes no assertions and only
        /// requires that saving completes.
        /// </summary>
        [Test]
        public void SaveStateToPersistenceBigBatch()
        {
            string filename = Path.Combine(this.myTempDirectory, "BatchWithBigXMLAndNoReports.rcf");
            string inputFilename = Path.Combine(TestDataDirectory, "Automate" + Path.DirectorySeparatorChar + "BatchWithBigXMLAndNoReports.rcf");
            File.Copy(inputFilename, filename);
            // sometimes files are copied with read-only, so remove that attribute here in order to delete the file afterwards
            File.SetAttributes(filename, FileAttributes.Normal);
            // A new Batch replaces the inherited one, so no state from the base fixture's batch
            // mixes into this large file.
            this.batch = new Batch();
            batch.openBatch(filename);

            // The log entry is written before the save and flushed after it, marking where the
            // save starts and ends in the log.
            LogEntry entry = Log.createLogEntry("Starting save");
            batch.saveToPersistence();
            entry.Flush("...Done");

        }

        /// <summary>
        /// A second, independent Batch opens the same file the inherited batch already has loaded.
        /// Passing means no exception was thrown.
        /// </summary>
        [Test]
        public void OpenBatch()
        {
            Batch batch2 = new Batch();
            batch2.openBatch(batch.Filename);
        }

        [Test]
        public void SelectAll()
        {
            batch.openBatch(testRoot + "test.rcf");
            batch.selectAll();
            ArrayList entries = batch.BatchEntries;
            // If test.rcf held no entries, this loop would check nothing and the test would still
            // pass.
            for (int index = 0; index < entries.Count; index++)
            {
                Assert.IsTrue(((BatchEntry)entries[index]).Selected);
            }
        }

        [Test]
        public void DeSelectAll()
        {
            batch.openBatch(testRoot + "test.rcf");
            batch.deselectAll();
            ArrayList entries = batch.BatchEntries;
            for (int index = 0; index < entries.Count; index++)
            {
                Assert.IsFalse(((BatchEntry)entries[index]).Selected);
            }
        }

        /// <summary>
        /// Overrides the base SetUp and calls it first, because batch, testRoot and
        /// TemporaryDirectory come from the base fixture.
        /// </summary>
        [SetUp]
        public override void SetUp()
        {
            base.SetUp();
            sortCriteria = new SortCriteria();
            this.myTempDirectory = System.IO.Path.Combine(base.TemporaryDirectory,"Automate" + Path.DirectorySeparatorChar + "BatchTest");
            Directory.CreateDirectory(this.myTempDirectory);
            // Leftover files from an earlier test would make File.Copy in the save tests throw.
            // Emptying the folder here gives each test a clean start.
            FileUtil.EmtpyDirectory(this.myTempDirectory);
        }
    }
}
