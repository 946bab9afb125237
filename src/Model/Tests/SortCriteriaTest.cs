/*
 * Checks that SortCriteria reads its direction and three sort fields from a Hashtable through
 * setAttributes. Missing keys fall back to Ascending and None, and getAttributes writes the same
 * string values back.
 */
using NUnit.Framework;
using IxneLia.SharedCodeCS.Util;
namespace Automate.Model.Tests
{
	[TestFixture]
	public class SortCriteriaTest 
	{ 
		[Test] 
		public void IPersistable_Empty_Property()
		{
			System.Collections.Hashtable parameters = new System.Collections.Hashtable();
			SortCriteria sortCriteria = new SortCriteria();
			sortCriteria.setAttributes(parameters);

			// An empty table leaves every property at the asserted default; getAttributes is not
			// compared in this test.
			Assert.AreEqual(SortCriteria.SortDirections.Ascending, sortCriteria.SortDirection);
			Assert.AreEqual(SortCriteria.SortFields.None, sortCriteria.SortField1);
			Assert.AreEqual(SortCriteria.SortFields.None, sortCriteria.SortField2);
			Assert.AreEqual(SortCriteria.SortFields.None, sortCriteria.SortField3);
		} 

		[Test] 
		public void IPersistable()
		{
			System.Collections.Hashtable parameters = new System.Collections.Hashtable();
			// Each value is the exact name of an enum member, and the parsed result is expected to
			// match it.
			parameters.Add("SortDirection", "Descending");
			parameters.Add("SortField1", "Patient_MRN");
			parameters.Add("SortField2", "Trans_Account");
			parameters.Add("SortField3", "Dictating_First_Name");

			SortCriteria sortCriteria = new SortCriteria();
			sortCriteria.setAttributes(parameters);

			Assert.AreEqual(SortCriteria.SortDirections.Descending, sortCriteria.SortDirection);
			Assert.AreEqual(SortCriteria.SortFields.Patient_MRN, sortCriteria.SortField1);
			Assert.AreEqual(SortCriteria.SortFields.Trans_Account, sortCriteria.SortField2);
			Assert.AreEqual(SortCriteria.SortFields.Dictating_First_Name, sortCriteria.SortField3);

			// Compares the two hashtables through their string forms, so each enum value must turn
			// back into exactly the name given above.
			NUnitUtil.AssertEqualsAsString(parameters, sortCriteria.getAttributes());
		}
	}
}
