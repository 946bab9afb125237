using System;
using NUnit.Framework;
using Automate.Model.Tests;
using IxneLia.SharedCode;
using Automate.Model;
using IxneLia.SharedCodeCS.Util;

namespace Automate
{
    [TestFixture]
    public class AutomateClientTest : AutomateTestWithWordAndTW
    {
        /// <summary>
        /// This tests the ability of the application to move back and forth between states 
        /// in response to the number of DownloadJobs and TaskLists in progress.
        /// </summary>
        [Test]
        public void StateMachine_BusyIdle() 
        {
            // Confirms that the App is at initial 'Idle' state
            Assert.AreEqual(IxneLiaApplication.ApplicationState.IDLE, IxneLiaApplication.State);

            // Confirms state transition as a result of DJM having 1 DownloadJob in Progress.
            AutomateClient.DownloadJobManager.NumberInProgress += 1;       
            // Changing NumberInProgress raises the manager's Changed event, and DjmTlmChanged
            // moves the app to Busy at once.
            Assert.AreEqual(IxneLiaApplication.ApplicationState.BUSY, IxneLiaApplication.State);

            //  Puts the state back into Idle [because NumberInProgress == 0]
            AutomateClient.DownloadJobManager.NumberInProgress -= 1;
            // Bringing the combined count back to zero is what returns the app to Idle.
            Assert.AreEqual(IxneLiaApplication.ApplicationState.IDLE, IxneLiaApplication.State);

            // Confirms state transition as a result of TLM having 1 TaskList in Progress.
            AutomateClient.TaskListManager.NumberInProgress += 1;
            // The task list manager drives the same transitions as the download manager.
            Assert.AreEqual(IxneLiaApplication.ApplicationState.BUSY, IxneLiaApplication.State);
             
            //  Puts the state back into Idle [because NumberInProgress == 0]
            AutomateClient.TaskListManager.NumberInProgress -= 1;      
            Assert.AreEqual(IxneLiaApplication.ApplicationState.IDLE, IxneLiaApplication.State);
        }
    }
}
