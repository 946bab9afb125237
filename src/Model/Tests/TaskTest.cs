/*
 * Base fixture for the task tests. SetUp takes the batch's first entry as batchEntry and extracts
 * the batch's reports to a temporary folder, and TearDown empties and removes that folder.
 * persistableInterfaceTest checks that a task's attributes survive being read and written back.
 * Because this class is itself a fixture, its ToString test also runs in each derived fixture.
 */
using System.IO;
using System.Collections;

using NUnit.Framework;

using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;


using Automate.Model;
using IxneLia.WordController;


namespace Automate.Model.Tests
{
	/// <summary>
	/// Summary description for TaskTest.
	/// </summary>
	[TestFixture]
	public class TaskTest : AutomateTestWithWord
	{
		public TaskTest()
		{
		}


		public  void persistableInterfaceTest(Task task)
		{	
			IPersistable p = task;
			
			// test enough 
			Hashtable hash
				= p.getAttributes();

			p.setAttributes(hash);
			Hashtable hash2
				= p.getAttributes();

			p.setAttributes(hash2);

			// hash2 comes from a task that has already taken its own attributes once, so this
			// checks that a second round trip is stable; the first hash is never compared.
			NUnitUtil.AssertEqualsAsString( hash2, p.getAttributes());

		}
	
		#region Task.ToString Reports Name

		[Test]
		public void TasksReturnNameInToString()
		{
			Assert.AreEqual("Export",new ExportTask().ToString());
			Assert.AreEqual("Run Macro",new MacroTask().ToString());
			Assert.AreEqual("Print",new PrintTask().ToString());
			Assert.AreEqual("Test",new TestTask().ToString());
		}

		#endregion

		#region SetUp and TearDown
		protected BatchEntry batchEntry 
			= null;

		private string	extractedReportDir
            = null;


		[SetUp]
		public override void SetUp()
		{
			base.SetUp();

			batchEntry 
                = (BatchEntry) batch.BatchEntries[0];

			// The returned folder path is kept so that TearDown removes exactly what was
			// extracted.
			extractedReportDir 
				= batch.extractTemporaryReports(Path.Combine(tempRoot,"AutomateTest"));

		}


		[TearDown]
		public override void TearDown()
		{
			base.TearDown();

			// Directory.Delete without the recursive flag throws on a non-empty folder, so the
			// folder is emptied first.
			FileUtil.EmtpyDirectory(extractedReportDir);
			Directory.Delete(extractedReportDir);
			
			
		}



		#endregion
	}
	


}
