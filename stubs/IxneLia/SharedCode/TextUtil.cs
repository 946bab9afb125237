// Replacement of the shared library's TextUtil.
namespace IxneLia.SharedCode
{
  public static class TextUtil
  {
    /// <summary>
    /// "" for null, otherwise the text without surrounding blanks.
    /// </summary>
    public static string NothingToBlank(string text)
    {
      return text == null ? "" : text.Trim();
    }
  }
}
