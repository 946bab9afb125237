/*
 * Checks PrintTask: its attribute round trip and how runImpl behaves with no printer, a named
 * printer and an unknown printer. Tests tagged HardwareTest depend on the printers installed on
 * the machine. That is why PrinterNotSet and PrinterNotSet_NoPrintersAvailable run identical code
 * yet expect different outcomes.
 */
using NUnit.Framework;

using IxneLia.SharedCodeCS.Util;


using Automate.Model;
using IxneLia.WordController;

namespace Automate.Model.Tests
{
	/// <summary>
	/// Summary description for PrintTaskTest.
	/// </summary>
	[TestFixture]
	public class PrintTaskTest : TaskTest
	{
		
		[Test]
		public void Persistable_Interface()
		{
			PrintTask task = new PrintTask();
			persistableInterfaceTest(task);
					
		}

		#region PrintTask.runImpl() Unit Tests

		[Test]
		[Category("HardwareTest")]
		public void PrintTask_PrinterNotSet()
		{
			PrintTask task = new PrintTask();
			task.runImpl(batchEntry);
		}


		[Test]
		[Category("HardwareTest")]
		public void PrintTask_NonDefaultPrinterSet()
		{
			PrintTask task = new PrintTask();
			// The named printer must be installed on the machine for this run to succeed.
			task.PrinterName = "TestPrinterTwo";
			task.runImpl(batchEntry);
		}

		[Test]
		[ExpectedException(typeof(System.Runtime.InteropServices.COMException))]
		[Category("HardwareTest")]
		public void PrintTask_PrinterNotSet_NoPrintersAvailable()
		{
			PrintTask task = new PrintTask();
			task.runImpl(batchEntry);
		}


		[Test]
		[ExpectedException(typeof(System.Runtime.InteropServices.COMException))]
		public void PrinterDoesNotExist()
		{
			// Not tagged HardwareTest: an unknown printer name is expected to surface as a
			// COMException on any machine.
			PrintTask task = new PrintTask();
			task.PrinterName = "bogus printer name";
			task.runImpl(batchEntry);
		}
		#endregion
		
	}
}
