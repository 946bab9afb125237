namespace Automate.Model.Tests
{
    public class AutomateTestWithTW : AutomateTest
    {

		[NUnit.Framework.SetUpAttribute]
		public override void SetUp()
		{
			base.SetUp();
			// These flags are set after base.SetUp runs, so base setup does not see them.
			initTW = true;
			initWord = false;
		}
	}
}
