// Replacement of the shared library's PersistenceManager. The program only creates it
// (IxneLiaApplication.CreatePersistenceManager); the settings themselves are kept by Config.
namespace IxneLia.SharedCodeCS.Util
{
  public class PersistenceManager
  {
  }
}
