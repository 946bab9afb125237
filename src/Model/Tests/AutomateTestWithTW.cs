/*
 * Sets initTW on and initWord off before the base test setup runs.
 */
namespace Automate.Model.Tests
{
    public class AutomateTestWithTW : AutomateTest
    {

		[NUnit.Framework.SetUpAttribute]
		public override void SetUp()
		{
			initTW = true;
			initWord = false;
			base.SetUp();
		}
	}
}
