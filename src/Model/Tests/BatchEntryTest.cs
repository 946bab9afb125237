/*
 * Tests the events the first BatchEntry of the base fixture's batch raises while running a task
 * list. SetUp makes a task list in the Running state that holds the same TestTask twice. The
 * success test expects one Started, Changed and Completed and no Failed event. Adding a FailTask
 * should add one more Changed event and one Failed event.
 */
using NUnit.Framework;

using Automate.Model;
using IxneLia.SharedCode;

namespace Automate.Model.Tests
{
	[TestFixture]
	public class BatchEntryTest : AutomateTest
	{
		private int receivedStartedEventCount;
		private int receivedChangedEventCount;
		private int receivedCompletedEventCount;
		private int receivedFailedEventCount;
		private TaskList taskList = null;
		private TestTask testTask = null;
		private BatchEntry batchEntry = null;
		/// <summary>
		/// Only the Failed handler stores event args, so a null value means no failure was
		/// reported.
		/// </summary>
		private BatchEntryEventArgs eventArgs = null;

		protected void Started(object sender, BatchEntryEventArgs e)
		{
			receivedStartedEventCount++;
		}

		private void Changed(object sender, BatchEntryEventArgs e)
		{
			receivedChangedEventCount++;
		}

		protected void Completed(object sender, BatchEntryEventArgs e)
		{
			receivedCompletedEventCount++;
		}

		protected void Failed(object sender, BatchEntryEventArgs e)
		{
			receivedFailedEventCount++;
			eventArgs = e;
		}

		[Test]
		public void runTaskList()
		{
			batchEntry.runTaskList(taskList);
			Assert.AreEqual(1, receivedStartedEventCount);
			Assert.AreEqual(1, receivedChangedEventCount);
			Assert.AreEqual(1, receivedCompletedEventCount);
			Assert.AreEqual(0, receivedFailedEventCount);
			Assert.IsNull(eventArgs);
		}

		[Test]
		public void runTaskList_Failure()
		{
			taskList.addTask(new FailTask());
			batchEntry.runTaskList(taskList);
			Assert.AreEqual(1, receivedStartedEventCount);
			Assert.AreEqual(2, receivedChangedEventCount);
			Assert.AreEqual(1, receivedCompletedEventCount);
			Assert.AreEqual(1, receivedFailedEventCount);
			Assert.IsNotNull(eventArgs);
		}

		[Test]
		public void runTaskList_OnAllBatchEntries()
		{
			// Makes no assertions; it passes as long as no entry throws.
			foreach (BatchEntry batchEntry in batch.BatchEntries)
			{
				batchEntry.runTaskList(taskList);
			}
		}

		[SetUp]
		public override void SetUp()
		{
			// The base setup must run first, since it provides the batch whose first entry is
			// wired up below.
			base.SetUp();

			batchEntry = (BatchEntry)batch.BatchEntries[0];
			batchEntry.Started += new BatchEntry.StartedEventHandler(Started);
			batchEntry.Changed += new BatchEntry.ChangedEventHandler(Changed);
			batchEntry.Completed += new BatchEntry.CompletedEventHandler(Completed);
			batchEntry.Failed += new BatchEntry.FailedEventHandler(Failed);

			// Counters are reset after handlers are attached so each test starts counting from
			// zero.
			receivedStartedEventCount = 0;
			receivedChangedEventCount = 0;
			receivedCompletedEventCount = 0;
			receivedFailedEventCount = 0;

			eventArgs = null;

			taskList = new TaskList();
			taskList.State = TaskList.States.Running;
			testTask = new TestTask();
			taskList.addTask(testTask);
			taskList.addTask(testTask);
		}
	}
}
