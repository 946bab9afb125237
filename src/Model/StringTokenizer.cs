using System;

namespace Automate.Model
{
	/// <summary>
	/// Splits text at any of the delimiter characters. Empty tokens between delimiters are
	/// returned ("a;;b" gives "a", "", "b"), and empty text gives no tokens.
	/// </summary>
	public class StringTokenizer
	{
		private string[] tokens;
		private int position = 0;

		public StringTokenizer(string text, string delimiters)
		{
			if (text == null || text.Length == 0)
			{
				tokens = new string[0];
			}
			else
			{
				tokens = text.Split(delimiters.ToCharArray());
			}
		}

		public bool HasMoreTokens()
		{
			return position < tokens.Length;
		}

		/// <summary>
		/// Returns the next token, or null when there are no more.
		/// </summary>
		public string NextToken()
		{
			if (!HasMoreTokens())
			{
				return null;
			}
			return tokens[position++];
		}
	}
}
