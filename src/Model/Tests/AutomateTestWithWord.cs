/*
 * Sets initWord on and initTW off before the base test setup runs.
 */
namespace Automate.Model.Tests
{
	public class AutomateTestWithWord:AutomateTest
	{

		[NUnit.Framework.SetUpAttribute]
		public override void SetUp()
		{
			initTW = false;
			initWord = true;
			base.SetUp();
		}
	}
}
