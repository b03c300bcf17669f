/*
 * Splits a line once in the constructor and then hands out the tokens one by one. nextToken and
 * hasMoreTokens share the cursor _position. Tokens and countTokens always report the whole array,
 * regardless of how many tokens were read.
 */
using System.Collections;

namespace System
{
	/// <summary>
	/// Entspricht der Java-Klasse dient dem String splitten
	/// </summary>
	public class StringTokenizer
	{
		private readonly string _line;
		private readonly string _delim;
		private string[] _tokens;
		/// <summary>
		/// Starts at 0 and only grows, so tokens cannot be reread through nextToken.
		/// </summary>
		private int _position;

		public StringTokenizer(string line)
		{
			_line = line;
			_delim = " ";
			Split();
		}

		public StringTokenizer(string line, string delim)
		{
			_line = line;
			_delim = delim;
			Split();
		}

		#region private void Split()
		private void Split()
		{
			// Each character of the delimiter separates on its own, so ",;" splits on either one.
			// Adjacent delimiters give empty tokens, so "a  b" split on spaces yields "a", "",
			// "b".
			_tokens = _line.Split(_delim.ToCharArray());

			// Empty tokens are dropped only when the delimiter is exactly a tab. Other delimiters
			// keep them.
			if (_delim == "\t")
			{
				var arList = new ArrayList();
				int i;
				for (i = 0; i < _tokens.Length; i++)
				{
					if (_tokens[i].Equals("")) continue;
					arList.Add(_tokens[i]);
				}

				_tokens = new string[arList.Count];
				int j;
				for (j = 0; j < arList.Count; j++) _tokens[j] = arList[j].ToString();
			}
		}
		#endregion

		public string nextToken()
		{
			// Reading past the end throws IndexOutOfRangeException, so callers check hasMoreTokens
			// first.
			return _tokens[_position++].ToString();
		}

		public bool hasMoreTokens()
		{
			return _position < _tokens.Length;
		}

		public string[] Tokens
		{
			get { return _tokens; }
		}

		public int countTokens()
		{
			return _tokens.Length;
		}
	}
}
