/*
 * Turns a test method's thrown exception into its pass or fail result. Wrap puts an
 * ExpectedExceptionCommand around the method's command, and Execute runs that inner command,
 * catches whatever it throws and compares the exception's exact runtime type with the type given
 * to the attribute. A matching type sets Success; no exception, or any other type, sets Failure
 * with a message naming both types.
 */
using System;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using NUnit.Framework.Internal.Commands;

namespace NUnit.Framework
{
  /// <summary>
  /// Test helper: NUnit 2's [ExpectedException] for NUnit 3. The test passes only when it throws
  /// exactly the named exception type.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
  public class ExpectedExceptionAttribute : NUnitAttribute, IWrapTestMethod
  {
    private readonly Type expectedExceptionType;

    public ExpectedExceptionAttribute(Type exceptionType)
    {
      expectedExceptionType = exceptionType;
    }

    public TestCommand Wrap(TestCommand command)
    {
      return new ExpectedExceptionCommand(command, expectedExceptionType);
    }

    private class ExpectedExceptionCommand : DelegatingTestCommand
    {
      private readonly Type expectedType;

      public ExpectedExceptionCommand(TestCommand innerCommand, Type expectedType) : base(innerCommand)
      {
        this.expectedType = expectedType;
      }

      public override TestResult Execute(TestExecutionContext context)
      {
        Type caughtType = null;
        try
        {
          innerCommand.Execute(context);
        }
        catch (Exception ex)
        {
          // An NUnitException that carries an inner exception is unwrapped, so the comparison sees
          // the test method's own exception rather than NUnit's wrapper around it.
          if (ex is NUnitException && ex.InnerException != null)
            ex = ex.InnerException;
          caughtType = ex.GetType();
        }
        // This is exact type equality, so a subclass of the expected type counts as a mismatch and
        // fails the test.
        if (caughtType == expectedType)
          context.CurrentResult.SetResult(ResultState.Success);
        else if (caughtType == null)
          context.CurrentResult.SetResult(ResultState.Failure, "Expected " + expectedType.Name + " but no exception was thrown");
        else
          context.CurrentResult.SetResult(ResultState.Failure, "Expected " + expectedType.Name + " but got " + caughtType.Name);
        return context.CurrentResult;
      }
    }
  }
}
