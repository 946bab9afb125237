/*
 * Checks MacroTask: its attribute round trip, running a named macro against the test report, and
 * that an unknown macro name makes runImpl throw while leaving no document open in the
 * application's shared WordController.
 */
using System;
using System.Reflection;

using NUnit.Framework;

using IxneLia.SharedCodeCS.Util;


using Automate.Model;
using IxneLia.WordController;

namespace Automate.Model.Tests
{
	/// <summary>
	/// Summary description for MacroTaskTest.
	/// </summary>
	[TestFixture]
	public class MacroTaskTest : TaskTest
	{
		
		
		[Test]
		public void Persistable_Interface()
		{
			MacroTask task = new MacroTask();
			persistableInterfaceTest(task);
					
		}

		[Test]
		[Category("HardwareTest")]
		public void MacroTask_ValidMacroName()
		{
			MacroTask task = new MacroTask();

			task.MacroName
				= "testMacro";
				
			task.runImpl(batchEntry);
		}

		


		[Test]
		[ExpectedException(typeof(Exception))]
		public void MacroTask_MacroDoesNotExist()
		{
			MacroTask task = new MacroTask();

			task.MacroName
				= "bogusMacroName";
				
			task.runImpl(batchEntry);
		}

		[Test]
		public void MacroTask_MacroFails_DocumentIsClosed()
		{
			MacroTask task = new MacroTask();
			task.MacroName = "bogusMacroName";
			// Assert.Throws matches the exact type Exception, not a subclass of it.
			Assert.Throws<Exception>(() => task.runImpl(batchEntry));
			// The Word stand-in keeps the open document until closeDocument.
			FieldInfo openDocument = typeof(WordController).GetField("activeDocument", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.IsNull(openDocument.GetValue(IxneLiaApplication.WordController));
		}
		
	}
}
