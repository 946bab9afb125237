/*
 * Orders BatchEntry objects for sorting by up to three report fields. Compare turns each entry
 * into one string key by calling addToKeys once per sort field with a growing pad width. It then
 * compares the two keys case-insensitively and negates the result for descending order. The keys
 * live in instance fields that Compare resets on every call.
 */
using System;
using System.Collections;
using IxneLia.SharedCodeCS.Util;

namespace Automate.Model
{
	public class BatchEntryComparer:IComparer
	{
		public SortCriteria.SortDirections SortDirection=SortCriteria.SortDirections.Ascending;
		public SortCriteria.SortFields SortField1 = SortCriteria.SortFields.None;
		public SortCriteria.SortFields SortField2 = SortCriteria.SortFields.None;
		public SortCriteria.SortFields SortField3 = SortCriteria.SortFields.None;

		string keyX = null;
		string keyY = null;
		/// <summary>
		/// Compare sets this to 1, 2 or 3 before each addToKeys call, so each field is padded to
		/// 100, 200 or 300 characters.
		/// </summary>
		int columnsToSortOnCount = 0;
		private int PAD_COUNT=100;
		
		/// <summary>
		/// Appends one field of each entry to keyX and keyY. PadRight keeps text fields
		/// left-aligned so they compare alphabetically. Values longer than the pad width are not
		/// cut, which shifts the later fields along. For example, with Worktype first, "CT" becomes
		/// "CT" followed by 98 spaces.
		/// </summary>
		private void addToKeys(BatchEntry bX, BatchEntry bY, SortCriteria.SortFields sortField)
		{
			switch(sortField)
			{
				case SortCriteria.SortFields.Trans_Account:
					keyX += bX.Report.transAccount.PadRight(columnsToSortOnCount * PAD_COUNT);
					keyY += bY.Report.transAccount.PadRight(columnsToSortOnCount * PAD_COUNT);
					break;

				case SortCriteria.SortFields.Worktype:
					keyX += bX.Report.reportWorktype.name.PadRight(columnsToSortOnCount * PAD_COUNT);
					keyY += bY.Report.reportWorktype.name.PadRight(columnsToSortOnCount * PAD_COUNT);
					break;

				case SortCriteria.SortFields.Patient_MRN:
					keyX += bX.Report.patient.mrn.PadRight(columnsToSortOnCount * PAD_COUNT);
					keyY += bY.Report.patient.mrn.PadRight(columnsToSortOnCount * PAD_COUNT);
					break;

				case SortCriteria.SortFields.Patient_First_Name:
					keyX += bX.Report.patient.firstName.PadRight(columnsToSortOnCount * PAD_COUNT);
					keyY += bY.Report.patient.firstName.PadRight(columnsToSortOnCount * PAD_COUNT);
					break;
				
				case SortCriteria.SortFields.Patient_Last_Name:
					keyX += bX.Report.patient.lastName.PadRight(columnsToSortOnCount * PAD_COUNT);
					keyY += bY.Report.patient.lastName.PadRight(columnsToSortOnCount * PAD_COUNT);
					break;
				
				case SortCriteria.SortFields.Dictating_First_Name:
					keyX += bX.Report.dictating.firstName.PadRight(columnsToSortOnCount * PAD_COUNT);
					keyY += bY.Report.dictating.firstName.PadRight(columnsToSortOnCount * PAD_COUNT);
					break;
				
				case SortCriteria.SortFields.Dictating_Last_Name:
					keyX += bX.Report.dictating.lastName.PadRight(columnsToSortOnCount * PAD_COUNT);
					keyY += bY.Report.dictating.lastName.PadRight(columnsToSortOnCount * PAD_COUNT);
					break;

				// The Date option sorts on the report id. Left padding right-aligns it, so numeric
				// ids of different lengths line up by place value.
				case SortCriteria.SortFields.Date:
					keyX += bX.Report.id.PadLeft(columnsToSortOnCount * PAD_COUNT);
					keyY += bY.Report.id.PadLeft(columnsToSortOnCount * PAD_COUNT);
					break;

				case SortCriteria.SortFields.Date_Of_Service:
					// An empty date of service becomes DateTime.MinValue, whose Ticks is 0. Once
					// left-padded, those entries sort before every dated entry in ascending order.
					DateTime xtime = (bX.Report.order.dateOfService.Length == 0)?DateTime.MinValue:DateUtil.ParseOracleDate(bX.Report.order.dateOfService);
					DateTime ytime = (bY.Report.order.dateOfService.Length == 0)?DateTime.MinValue:DateUtil.ParseOracleDate(bY.Report.order.dateOfService);
					keyX += xtime.Ticks.ToString().PadLeft(columnsToSortOnCount * PAD_COUNT);
					keyY += ytime.Ticks.ToString().PadLeft(columnsToSortOnCount * PAD_COUNT);
					break;

				// None adds nothing, so a later field is appended directly after the earlier ones.
				case SortCriteria.SortFields.None:
					break;

				default:
					throw new Exception("Unsupported SortField: " + sortField);
			}
		}
		public int Compare(Object x, Object y)
		{
			int i=0;
			keyX = "";keyY = "";
			BatchEntry bX = (BatchEntry) x;
			BatchEntry bY = (BatchEntry) y;
			
			columnsToSortOnCount = 1;
			addToKeys(bX, bY, this.SortField1);
			columnsToSortOnCount = 2;
			addToKeys(bX, bY, this.SortField2);
			columnsToSortOnCount = 3;
			addToKeys(bX, bY, this.SortField3);

			if(SortDirection==SortCriteria.SortDirections.Ascending)
			{
				i = new CaseInsensitiveComparer().Compare(keyX, keyY);
			}
			else
			{
				i = -(new CaseInsensitiveComparer().Compare(keyX, keyY));
			}
			return i;
		}
	}
}
