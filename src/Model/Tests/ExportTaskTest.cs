/*
 * Exercises ExportTask: its attribute round trip, how processTemplateFileName turns bracketed
 * field tokens into a file name, and what runImpl writes to disk. Each test works on batchEntry,
 * the first entry of the fixture batch prepared by TaskTest.SetUp. The runImpl tests export into
 * ExportTask/temp under tempRoot. SetUp here runs the base setup first, then makes sure tempRoot
 * exists and empties it before each test.
 */
using System;
using System.IO;

using NUnit.Framework;

using IxneLia.SharedCodeCS.Util;
using IxneLia.SharedCode;


using Automate.Model;
using IxneLia.WordController;

namespace Automate.Model.Tests
{
	/// <summary>
	/// Summary description for ExportTaskTest.
	/// </summary>
	[TestFixture]
	public class ExportTaskTest : TaskTest
	{
		
		[Test]
		public void Persistable_Interface()
		{
			ExportTask	task = new ExportTask();
			persistableInterfaceTest(task);
					
		}
		

		#region ExportTask.runImpl() Unit Tests

		[Test]
		[ExpectedException(typeof(NullReferenceException))]
		public void ExportTask_DestinationDirectoryNotSpecified()
		{
			ExportTask task = new ExportTask();
			// With DestinationDirectory left unset, runImpl is expected to throw
			// NullReferenceException.
			task.runImpl(batchEntry);
		}

			
		[Test]
		public void ProcessTemplateFileName()
		{
			ExportTask task1 = new ExportTask();
			task1.FilenameTemplate = "";
			// An empty template yields just the report id, here 1.
			string actual1 = task1.processTemplateFileName(batchEntry);
			Assert.AreEqual("1",actual1);

			ExportTask task2 = new ExportTask();
			task2.FilenameTemplate = "[patient_first]-[mrn]";
			string actual2 = task2.processTemplateFileName(batchEntry);
			// When the template lacks [reportid], the id is put in front followed by a dash, so
			// first name and MRN become 1-<first>-<mrn>.
			Assert.AreEqual("1-Kimberly-01",actual2);

			ExportTask task3 = new ExportTask();
			task3.FilenameTemplate = "[patient_first]-[mrn]-[reportid]";
			string actual3 = task3.processTemplateFileName(batchEntry);
			// Once the template contains [reportid], no prefix is added and the id appears only
			// where the token stands, here at the end.
			Assert.AreEqual("Kimberly-01-1",actual3);

			ExportTask task4 = new ExportTask();
			task4.FilenameTemplate = "[reportid]-[patient_first]-[mrn]";
			string actual4 = task4.processTemplateFileName(batchEntry);
			Assert.AreEqual("1-Kimberly-01",actual4);

			// check with date of services
			ExportTask task5 = new ExportTask();
			task5.FilenameTemplate = "[reportid]-[dateofservice]";
			string actual5 = task5.processTemplateFileName(batchEntry);
			// [dateofservice] expands to the date as digits only, with no separators.
			Assert.AreEqual("1-20041123",actual5);

			//check with an empty date of service 
			batchEntry.Report.order.dateOfService = "";
			// The date was cleared on the shared batchEntry only after the earlier cases ran, so
			// they still saw it; here the token expands to nothing and only the trailing dash
			// remains.
			ExportTask task6 = new ExportTask();
			task6.FilenameTemplate = "[reportid]-[dateofservice]";
			string actual6 = task6.processTemplateFileName(batchEntry);
			Assert.AreEqual("1-",actual6);

		}


		[Test]
		public void ExportTask_CreateNonExistantDestinationDirectory()
		{
			ExportTask task = new ExportTask();

			string dirName = Path.Combine(tempRoot,@"ExportTask/temp");

			// The directory is deleted recursively so it is surely absent, which lets the test
			// prove that runImpl creates a missing destination directory itself.
			if ( Directory.Exists(dirName))
			{ 
				Directory.Delete(dirName,true);
			}
			
			Assert.IsTrue(!Directory.Exists(dirName));
			task.DestinationDirectory = dirName;
			task.WordFormat
				= (int) WordController.SaveFormat.wdFormatRTF;

			task.runImpl(batchEntry);

			Assert.IsTrue(Directory.Exists(dirName));

			
			
		}


		[Test]
		public void ExportTask_NoWordFormatTemplateSpecified()
		{
			ExportTask task = new ExportTask();

			string dirName = Path.Combine(tempRoot,@"ExportTask/temp");
			if ( !Directory.Exists(dirName) )
				Directory.CreateDirectory(dirName);
			
			Assert.IsTrue(Directory.Exists(dirName));
			task.DestinationDirectory = dirName;

			// WordFormat is left unset, yet an .rtf file named by the report id is expected, so
			// the default format must save as RTF and the unset template must give the bare id.
			task.runImpl(batchEntry);

			string destFile
				= Path.Combine(dirName,batchEntry.Report.id+".rtf");

			Assert.IsTrue( File.Exists(destFile));
			

		}
		

		[Test]
		public void ExportTask_NoTemplateSpecified()
		{
			ExportTask task = new ExportTask();

			string dirName = Path.Combine(tempRoot,@"ExportTask/temp");
			if ( !Directory.Exists(dirName) )
				Directory.CreateDirectory(dirName);
			
			Assert.IsTrue(Directory.Exists(dirName));
			task.DestinationDirectory = dirName;
			task.WordFormat
				= ((int) WordController.SaveFormat.wdFormatRTF);
			// Same as the test above, but with RTF set explicitly; the unset template again gives
			// just the report id as the file name.
			task.runImpl(batchEntry);

			string destFile
				= Path.Combine(dirName,batchEntry.Report.id+".rtf");

			Assert.IsTrue( File.Exists(destFile));
			

		}

		[Test]
		public void ExportTask_TemplateSpecified()
		{
			ExportTask task = new ExportTask();

			string dirName = Path.Combine(tempRoot,@"ExportTask/temp");
			if ( !Directory.Exists(dirName) )
				Directory.CreateDirectory(dirName);
			
			Assert.IsTrue(Directory.Exists(dirName));
			task.DestinationDirectory = dirName;
			task.WordFormat
				= ((int) WordController.SaveFormat.wdFormatRTF);

			task.FilenameTemplate 
				= "[patient_first].[patient_last].[mrn].[worktype].[transid].[orderid].[jobid].[transaccount].[dict_physician_id]";
			
			// Each token maps to a report field: [worktype] to the worktype name, [transid] to
			// transId, [orderid] to the order id, [jobid] to the voice id, [transaccount] to
			// transAccount and [dict_physician_id] to the dictating id.
			task.runImpl(batchEntry);

			// Since [reportid] is absent from the template, the expected name starts with the id
			// and a dash, then the expanded tokens joined by the template's dots, then the .rtf
			// extension.
			string destFile
				= Path.Combine(dirName,
							   batchEntry.Report.id
							   +"-"
							   +batchEntry.Report.patient.firstName
							   +"."
							   +batchEntry.Report.patient.lastName
							   +"."
							   +batchEntry.Report.patient.mrn
							   +"."
							   +batchEntry.Report.reportWorktype.name
							   +"."
							   +batchEntry.Report.transId
							   +"."
							   +batchEntry.Report.order.id
							   +"."
							   +batchEntry.Report.voice.voiceId
							   +"."
							   +batchEntry.Report.transAccount
							   +"."
							   +batchEntry.Report.dictating.id
							   +".rtf"
							  );

			Assert.IsTrue( File.Exists(destFile));
			

		}
		#endregion

		#region Exported Documents Overwriting Confirmations

		[SetUp]
		public override void SetUp()
		{
			base.SetUp();

			// Create temporary Directory to hold exported docs
			if ( !Directory.Exists(tempRoot) )
				Directory.CreateDirectory(tempRoot);

			FileUtil.EmtpyDirectory(tempRoot);

		}

		[TearDown]
		public override void TearDown()
		{
			// Cleanup is left to the base class; the next SetUp empties tempRoot again.
			base.TearDown();
		}

		#endregion


	}
}
