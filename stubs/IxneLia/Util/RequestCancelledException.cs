// Replacement of the shared library's RequestCancelledException.
using System;

namespace IxneLia.SharedCodeCS.Util
{
  /// <summary>
  /// Thrown by a report server call that was cancelled while it ran.
  /// </summary>
  public class RequestCancelledException : Exception
  {
    public RequestCancelledException() : base("The request was cancelled.")
    {
    }

    public RequestCancelledException(string message) : base(message)
    {
    }
  }
}
