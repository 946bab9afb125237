// Replacement of the shared library's CollectionUtil.
using System.Collections;
using System.Text;

namespace IxneLia.SharedCode
{
  public static class CollectionUtil
  {
    /// <summary>
    /// Splits text at the delimiter; empty text gives an empty list.
    /// </summary>
    public static ArrayList GetArrayListOfStrings(string text, string delimiter)
    {
      ArrayList list = new ArrayList();
      if (text != null && text.Length > 0)
      {
        list.AddRange(text.Split(new string[] { delimiter }, System.StringSplitOptions.None));
      }
      return list;
    }

    /// <summary>
    /// Joins the items' ToString() with the delimiter; an empty collection gives "".
    /// </summary>
    public static string GetDelimitedString(ICollection collection, string delimiter)
    {
      StringBuilder text = new StringBuilder();
      foreach (object item in collection)
      {
        if (text.Length > 0)
        {
          text.Append(delimiter);
        }
        text.Append(item);
      }
      return text.ToString();
    }

    /// <summary>
    /// The strings joined with ", " for display.
    /// </summary>
    public static string StringArrayListToString(ArrayList list)
    {
      return GetDelimitedString(list, ", ");
    }

    /// <summary>
    /// A new stack holding the same items in reverse order.
    /// </summary>
    public static Stack ReverseStack(Stack stack)
    {
      Stack reversed = new Stack();
      foreach (object item in stack)
      {
        reversed.Push(item);
      }
      return reversed;
    }

    /// <summary>
    /// A new stack without item, the other items in the same order.
    /// </summary>
    public static Stack RemoveFromStack(object item, Stack stack)
    {
      Stack result = new Stack();
      foreach (object other in ReverseStack(stack))
      {
        if (!other.Equals(item))
        {
          result.Push(other);
        }
      }
      return result;
    }
  }
}
