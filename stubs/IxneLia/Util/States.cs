// Replacement of the shared library's States (the state of a LoopingThread).
namespace IxneLia.SharedCodeCS.Util
{
  public enum States { Stopped, Running }
}
