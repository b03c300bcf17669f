namespace System.Collections
{
	public static class StringLogicalComparer
	{
		/// <summary>
		/// Compares two strings logically.
		/// This is useful for sorting files or other things that contain numeric values.
		/// We want results like File1 then File2 then File10 but
		/// a standard sort algorithm will produce File1, File10, then File2.
		/// </summary>
		public static int Compare(string s1, string s2)
		{
			// Null sorts before empty, and empty sorts before everything else.
			if (s1 == null && s2 == null) return 0;
			if (s1 == null) return -1;
			if (s2 == null) return 1;
			if (s1.Equals(string.Empty) && s2.Equals(string.Empty)) return 0;
			if (s1.Equals(string.Empty)) return -1;
			if (s2.Equals(string.Empty)) return 1;

			// Despite the variable names, the test is letter-or-digit; strings starting with
			// punctuation or a space sort first.
			bool s1IsFirstCharacterDigit = char.IsLetterOrDigit(s1, 0);
			bool s2IsFirstCharacterDigit = char.IsLetterOrDigit(s2, 0);
			if (s1IsFirstCharacterDigit && !s2IsFirstCharacterDigit) return 1;
			if (!s1IsFirstCharacterDigit && s2IsFirstCharacterDigit) return -1;

			int marker1 = 0;
			int marker2 = 0;

			// Walk through two the strings with two markers.
			int result;
			while (true)
			{
				// Check if a and b are numbers.
				bool isDigit1 = char.IsDigit(s1, marker1);
				bool isDigit2 = char.IsDigit(s2, marker2);

				// Test for non-number.
				if (!isDigit1 && !isDigit2)
				{
					bool isLetter1 = char.IsLetter(s1, marker1);
					bool isLetter2 = char.IsLetter(s2, marker2);
					// Letters are compared case-insensitively, other non-digit characters by their
					// char code.
					if (isLetter1 & isLetter2 || !isLetter1 && !isLetter2)
					{
						if (isLetter1 & isLetter2)
							// If both are letters then ignore case
							result = char.ToLower(s1[marker1]).CompareTo(char.ToLower(s2[marker2]));
						else
							result = s1[marker1].CompareTo(s2[marker2]);


						//If both chars are letter or both chars are not letters then compare as per normal
						if (result != 0)
							return result;
					}
					else if (!isLetter1 & isLetter2)
					{
						// A non-letter sorts before a letter at the same position.
						return -1;
					}
					else if (isLetter1 && !isLetter2)
					{
						return 1;
					}
				}
				else if (isDigit1 & isDigit2)
				{
					// Compare the numbers digit by digit, so they may exceed maxint.
					result = BigIntegerCompare(s1, ref marker1, s2, ref marker2);
					if (result != 0)
					{
						return result; // Found the result.
					}
				}
				else
				{
					// A digit sorts before a non-digit at the same position.
					if (isDigit1)
						return -1;
					if (isDigit2)
						return 1;
				}

				// After a number, both markers sit on its last digit, so this step moves past the
				// whole run.
				marker1++;

				marker2++;

				// If both character markers have reached the end of their strings then
				// we are finished; the strings are the same.
				if (marker1 >= s1.Length && marker2 >= s2.Length)
				{
					return 0;
				}

				// If one string has reached the end but the other hasn't, then it is
				// smaller (prefix ends first).
				if (marker1 >= s1.Length)
				{
					return -1;
				}

				if (marker2 >= s2.Length)
				{
					return 1;
				}
			}
		}

		/// <summary>
		/// Compares the two numbers starting at the markers (uses arbitrary precision).
		/// The markers are moved to the last digit of each number.
		/// </summary>
		private static int BigIntegerCompare(string aString, ref int aMarker, string bString, ref int bMarker)
		{
			int aStart = aMarker;
			int bStart = bMarker;
			int aEnd = aMarker;
			int bEnd = bMarker;
			int aFirstSignificant = aMarker;
			int bFirstSignificant = bMarker;
			CountDigits(aString, aMarker, ref aEnd, ref aFirstSignificant);
			CountDigits(bString, bMarker, ref bEnd, ref bFirstSignificant);

			// Leaves each marker on the last digit of its run; the caller advances it by one.
			aMarker = aEnd - 1;
			bMarker = bEnd - 1;

			// Leading zeros do not count, so "007" and "7" have the same length of 1.
			int aDigitsLeft = aEnd - aFirstSignificant; // Number of digits without leading zeros.
			int bDigitsLeft = bEnd - bFirstSignificant;

			// Test for lengths: Longest number wins.
			if (aDigitsLeft < bDigitsLeft)
			{
				return -1;
			}
			else if (aDigitsLeft > bDigitsLeft)
			{
				return 1;
			}

			// Since lengths are equal, compare digit by digit.
			int result;
			int aPosition = aFirstSignificant;
			int bPosition = bFirstSignificant;
			// Both positions advance together; equal significant lengths keep bPosition in range.
			while (aPosition <= aMarker)
			{
				result = aString[aPosition].CompareTo(bString[bPosition]);
				if (result != 0)
				{
					return result; // Found the result.
				}
				aPosition++;
				bPosition++;
			}

			// The numbers are equal: the one with more leading zeros comes first.
			int aLength = aEnd - aStart;
			int bLength = bEnd - bStart;
			if (aLength == bLength)
			{
				return 0;
			}

			// Equal values with more leading zeros sort first, so "007" comes before "7".
			if (aLength > bLength)
			{
				return -1;
			}

			return 1;
		}

		/// <summary>
		/// Count digits, starting at start's position in string.
		/// end is set behind the last digit, firstSignificant behind the leading zeros.
		/// </summary>
		private static void CountDigits(string s, int start, ref int end, ref int firstSignificant)
		{
			firstSignificant = start;
			end = start;
			bool leadingZeros = true;
			// Stops at the first non-digit or the end; a run of only zeros leaves firstSignificant
			// equal to end.
			while (end < s.Length && char.IsDigit(s, end))
			{
				if (leadingZeros && s[end].Equals('0'))
					firstSignificant++;
				else
					leadingZeros = false;

				end++;
			}
		}
	}
}
