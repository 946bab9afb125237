/*
 * Runs a named application macro against a batch entry's document through the shared Word
 * controller, after checking that a macro name is set and that the file exists. Its only setting,
 * MacroName, round-trips through a Hashtable with a "Type" key, and Clone copies the name but not
 * the TaskList.
 */
using System;
using System.IO;
using IxneLia.SharedCodeCS.Util;
using System.Collections;

namespace Automate.Model
{
	/// <summary>
	/// Summary description for MacroTask.
	/// </summary>
	public class MacroTask : Task
	{
		private string macroName = "";

		public string MacroName 
		{
			get	{ return macroName; }
			set	{ macroName = value; }
		}

	  public override string ToString()
		{
			return "Run Macro";
		}

		public override void runImpl(BatchEntry batchEntry)
		{
			// The empty-name check comes before the file check, so this error wins when both are
			// missing.
			if (macroName.Equals(""))
				throw new NullReferenceException("macroName was not specified.");

			string fn = batchEntry.Filename;
			if (!File.Exists(fn))
				throw new FileNotFoundException("document " + fn + " was not found.");

			// Open, run the macro, then close. If the macro throws, the document is still closed.
			IxneLiaApplication.WordController.openDocument(fn);
			try
			{
				IxneLiaApplication.WordController.callApplicationMacro(macroName);
			}
			finally
			{
				IxneLiaApplication.WordController.closeDocument(fn);
			}
		}

		public override Hashtable getAttributes()
		{
			Hashtable ht = new Hashtable();
			ht.Add("Type", this.ToString());
			ht.Add("MacroName", MacroName);
			return ht;
		}

		public override void setAttributes(Hashtable ht)
		{
			MacroName = (string) ht["MacroName"];
		}

		public override object Clone()
		{
			MacroTask mt = new MacroTask();
			mt.macroName = macroName;
			return mt;
		}
	}
}
