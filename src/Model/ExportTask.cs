/*
 * Exports a batch entry's document to DestinationDirectory under a name built from
 * FilenameTemplate. The document is saved through the shared Word controller in the format given
 * by WordFormat. processTemplateFileName fills the template's bracketed macros from the entry's
 * report, passing every value through ToFileNamePart so it fits inside a file name. The three
 * settings round-trip through getAttributes and setAttributes, and Clone copies them together with
 * the TaskList reference.
 */
using System;
using System.IO;
using System.Text;
using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;
using System.Collections;

namespace Automate.Model
{
	/// <summary>
	/// Summary description for ExportTask.
	/// </summary>
	public class ExportTask : Task,ICloneable
	{
		private string destinationDirectory = "";
		public string DestinationDirectory 
		{
			get	{ return destinationDirectory; }
			set	{ destinationDirectory = value; }
		}

		/// <summary>
		///  File name template using the macros listed at processTemplateFileName.
		///  WARNING: macro names are very sensitive, you should
		///  NOT have any space before and after brackets
		/// </summary>
		private string filenameTemplate = "";
		public string FilenameTemplate 
		{
			get	{ return filenameTemplate; }
			set	{ filenameTemplate = value; }
		}

		/// <summary>
		/// This parameter will specify the file format when saving the document
		/// </summary>
		private int wordFormat = 0;
		public int WordFormat
		{
			get	{ return wordFormat;}
			set	{ wordFormat = value;}
		}

		public override object Clone()
		{
			ExportTask et = new ExportTask();
			et.destinationDirectory = destinationDirectory;
			et.filenameTemplate = filenameTemplate;
			et.wordFormat = wordFormat;
			et.TaskList = TaskList;
			return et;
		}

		public override string ToString()
		{
			return "Export";
		}

		/// <summary>
		/// Use macro to decide output file name
		/// reportid
		/// patient_first
		/// patient_last
		/// mrn
		/// worktype
		/// transid
		/// orderid
		/// jobid
		/// transaccount
		/// dict_physician_id
		/// dateofservice -- format: yyyyMMdd
		/// </summary>
		/// <param name="batchEntry"></param>
		/// <returns></returns>
		internal string processTemplateFileName(BatchEntry batchEntry)
		{
			Report report = batchEntry.Report;
			string templateFileName = "";
			// An empty template yields just the report id.
			if (filenameTemplate.Equals(""))
			{
				templateFileName = ToFileNamePart(report.id);
			}
			else
			{
				// A template without [reportid] gets the id as a prefix: id 123 with template
				// "[patient_last]" becomes "123-[patient_last]", then "123-Smith".
				if (filenameTemplate.IndexOf("[reportid]") == -1)
				{
					templateFileName = ToFileNamePart(report.id) + "-" + filenameTemplate;
				}
				else
				{
					templateFileName = filenameTemplate;
				}

				// Matching is exact and case-sensitive. Each placeholder is replaced at every
				// occurrence, and a null value removes it.
				templateFileName = templateFileName.Replace("[reportid]", ToFileNamePart(report.id));
				templateFileName = templateFileName.Replace("[patient_first]", ToFileNamePart(report.patient.firstName));
				templateFileName = templateFileName.Replace("[patient_last]", ToFileNamePart(report.patient.lastName));
				templateFileName = templateFileName.Replace("[mrn]", ToFileNamePart(report.patient.mrn));
				templateFileName = templateFileName.Replace("[worktype]", ToFileNamePart(report.reportWorktype.name));
				templateFileName = templateFileName.Replace("[transid]", ToFileNamePart(report.transId));
				templateFileName = templateFileName.Replace("[orderid]", ToFileNamePart(report.order.id));
				templateFileName = templateFileName.Replace("[jobid]", ToFileNamePart(report.voice.voiceId));
				templateFileName = templateFileName.Replace("[transaccount]", ToFileNamePart(report.transAccount));
				templateFileName = templateFileName.Replace("[dict_physician_id]", ToFileNamePart(report.dictating.id));
				// The date is parsed only when the macro is present. An empty date of service
				// removes the macro; otherwise it becomes the date in yyyyMMdd form.
				if (templateFileName.IndexOf("[dateofservice]") != -1)
				{
					if (report.order.dateOfService.Length > 0)
					{
						DateTime dos = DateUtil.ParseOracleDate(report.order.dateOfService);
						templateFileName = templateFileName.Replace("[dateofservice]", dos.ToString("yyyyMMdd"));
					}
					else
						templateFileName = templateFileName.Replace("[dateofservice]", "");
				}
			}
			return templateFileName;
		}

		/// <summary>
		/// Turns a report value into text usable inside a single file name.
		/// </summary>
		private static string ToFileNamePart(string value)
		{
			// Null passes through unchanged. Each character that is invalid in a file name becomes
			// '_', so "A/B" gives "A_B". A part made only of dots, such as "..", becomes "__" so
			// it cannot name the current or parent directory.
			if (value == null)
				return value;
			char[] invalid = Path.GetInvalidFileNameChars();
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value)
				sb.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
			string part = sb.ToString();
			if (part.Length > 0 && part.Trim('.').Length == 0)
				part = part.Replace('.', '_');
			return part;
		}

		public override void runImpl(BatchEntry batchEntry)
		{
			string fn = batchEntry.Filename;

			// The source document must exist and the destination must be set; a missing
			// destination directory is created.
			if (!File.Exists(fn))
				throw new FileNotFoundException();

			if (destinationDirectory.Equals(""))
				throw new NullReferenceException("destinationDirectory has not been set.");
			
			if (!Directory.Exists(destinationDirectory))
				Directory.CreateDirectory(destinationDirectory);

			string templateFileName = processTemplateFileName(batchEntry);
			IxneLiaApplication.WordController.saveDocumentAs(fn, templateFileName, destinationDirectory, wordFormat, true);
		}

		public override Hashtable getAttributes()
		{
			Hashtable ht = new Hashtable();
			ht.Add("Type", this.ToString());
			ht.Add("DestinationDirectory", DestinationDirectory);
			ht.Add("FilenameTemplate", FilenameTemplate);
			// WordFormat is stored as an int and read back with Convert.ToInt16.
			ht.Add("WordFormat", WordFormat);
			return ht;
		}

		public override void setAttributes(Hashtable ht)
		{
			// A missing key leaves DestinationDirectory or FilenameTemplate null, and
			// Convert.ToInt16 turns a missing WordFormat into 0.
			DestinationDirectory = (string) ht["DestinationDirectory"];
			FilenameTemplate = (string) ht["FilenameTemplate"];
			WordFormat = Convert.ToInt16(ht["WordFormat"]);
		}
	}
}
