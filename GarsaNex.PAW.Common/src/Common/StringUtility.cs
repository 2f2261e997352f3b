using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GarsaNex.PAW.Common
{
	/// <summary>
	/// Utilities that assist in string manipulation
	/// </summary>
	public class StringUtility
	{
		/// <summary>
		/// Shared across calls. MinimumRepetition at int.MinValue means nothing is configured yet,
		/// and the first GetTextSections call loads both from settings.
		/// </summary>
		public static String RepeatedChars = "";

		public static int MinimumRepetition = int.MinValue;

		/// <summary>
		/// Breaks a string into sections dealing with default and artifact characters
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static ArrayList GetTextSections(string text, float posX, float posY, float[] spacing)
		{
			// posXs[i] is posX plus the sum of earlier spacings, e.g. posX 10 and spacing [2,3,4]
			// give 10, 12, 15. Empty spacing leaves every character at posX. text and spacing must
			// not be null.
			float[] posXs = new float[text.Length];
			float posXTmp = posX;
			for (int i=0; i<text.Length; i++) 
			{
				posXs[i] = posXTmp;
				if(spacing.Length != 0)
				{
					posXTmp += spacing[i];
				}
				
			}

			// default to settings if no other artifact stuff loaded
			if (MinimumRepetition == int.MinValue)
			{
                RepeatedChars = Properties.Settings.Default.RepeatedChars;
				MinimumRepetition = Properties.Settings.Default.RepeatedCharsMinRepetition;
			}


			ArrayList sections = new ArrayList();
			int startIndex = 0, endIndex = 0;
			while (startIndex < text.Length)
			{
				int tmpStartIndex = startIndex;

				char ch = text[startIndex];

				// A run starts when the character is in RepeatedChars and the next
				// MinimumRepetition characters are all that character. Example: ".", 3 and
				// "ab....c" give "ab", "...." (artifact), "c".
				if ((RepeatedChars.IndexOf(ch) >= 0) && (text.Length > startIndex + MinimumRepetition - 1) &&
					(text.Substring(startIndex, MinimumRepetition).Equals(new string(ch, MinimumRepetition))))
				{
					startIndex+=MinimumRepetition;
					while ((text.Length > startIndex) && (text[startIndex] == ch)) startIndex++;
					
					if (startIndex > tmpStartIndex)
					{
						//add text preceeding repeated character
						if (endIndex < tmpStartIndex)
							sections.Add(new TextSectionInfo(text.Substring(endIndex, tmpStartIndex - endIndex), 
								false, posXs[endIndex], posY, GetSubArray(spacing, endIndex, tmpStartIndex - endIndex))); 

						//add repeated character
						sections.Add(new TextSectionInfo(text.Substring(tmpStartIndex, startIndex - tmpStartIndex), 
							true,  posXs[tmpStartIndex], posY, GetSubArray(spacing, tmpStartIndex, startIndex - tmpStartIndex)));
						// endIndex is the first character not yet placed in a section.
						endIndex = startIndex;
					}
				}
				else
				{
					startIndex ++;
				}
			}
			// Adds the trailing ordinary text. Empty input yields an empty list.
			if (endIndex < text.Length)
				sections.Add(new TextSectionInfo(text.Substring(endIndex, text.Length - endIndex), 
					false, posXs[endIndex], posY, GetSubArray(spacing, endIndex, text.Length - endIndex)));

			return sections;
		}

        /// <summary>
        /// This uses System.Text.RegularExpressions mehtos to determine if the input string 
        /// has special characters.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <returns>True if the string has special characters otherwise false.</returns>
        public static bool HasSpecialCharacters(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // Only '&' counts as special.
            string pattern = @"[&]";
            return Regex.IsMatch(input, pattern);
        }

		// this will turn text elements into Unicode code points
		public static int[] ExtractScalars(string s)
		{
			// Each text element contributes only its first code point, so a combining mark after a
			// base letter adds no value. A surrogate pair gives one full code point.
			List<int> scalarValues = new List<int>(s.Length * 3 / 2);

			TextElementEnumerator tee = StringInfo.GetTextElementEnumerator(s);
			while (tee.MoveNext())
			{
				string valSubstring = tee.GetTextElement();
				scalarValues.Add(char.ConvertToUtf32(valSubstring, 0));
			}

			return scalarValues.ToArray();
		}

		private static float[] GetSubArray(float[] sourceArray, int startIndex, int length)
		{
			// Returns null instead of throwing, so sections get null Spacing when spacing is
			// shorter than the text.
			if (sourceArray == null || startIndex < 0 || length < 0 || startIndex + length > sourceArray.Length)
			{
				return null; // Invalid input parameters
			}
			float[] subArray = new float[length];
			Array.Copy(sourceArray, startIndex, subArray, 0, length);
			return subArray;
		}

        /// <summary>
        /// Determines whether the string is null or consists only of control and whitespace characters.
        /// </summary>
        /// <param name="str">The input string.</param>
        /// <returns>True if the string has no printable characters otherwise false.</returns>
        public static bool IsStringEmpty(string str)
        {

            // Null and empty both count as empty.
            if (str == null)
                return true;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] > 255) //if it is a 2 byte character
                    return false;
                char c = char.Parse(char.ConvertFromUtf32(str[i]));
                if (!char.IsControl(c) && !char.IsWhiteSpace(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Will remove all non-readable characters from a string.
        /// Readable chars include: letters, punctuation, numbers.
        /// </summary>
        /// <param name="aString">the dirty input string</param>
        /// <returns>A string with non-readable chars replaced by space</returns>
        public static string GetReadableString(string aString)
        {
            if (String.IsNullOrWhiteSpace(aString))
                return "";
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            // Trimming drops outer whitespace. Inner non-readable characters become spaces, e.g. "
            // a\tb!  " gives "a b!".
            string trimmedString = aString.Trim();

            for (int i = 0; i < trimmedString.Length; i++)
            {
                char c = trimmedString[i];
                // Symbols such as '+' or '$' are neither letters nor punctuation and become
                // spaces.
                if (Char.IsLetterOrDigit(c) || Char.IsPunctuation(c))
                {
                    builder.Append(c);
                }
                else
                {
                    builder.Append(' ');
                }
            }

            string readableString = builder.ToString();

            return readableString;
        }

        /// <summary>
        /// Detect if a character is a non-printable control character.
        /// </summary>
        /// <param name="character">The nth character in the string represented by a char array.
        /// could be a whitespace, newline or other control characters. </param>
        /// <returns>Returns true if it is a control character.</returns>
        public static bool IsControlCharacter(int character)
        {
            
            //converting to char is rahter relexed, the character may be a multibyte unicode character
            
            char c = char.Parse(char.ConvertFromUtf32(character));
            
            // Only code points up to U+FFFF outside the surrogate range convert. Others throw
            // before this check.
            if( Char.IsControl(c) )
                return true;
            
            return false;
        }

        /// <summary>
        /// Detect if a character is non-printable whitespace.
        /// </summary>
        /// <param name="character">The nth character in the string represented by a char array.
        /// could be a whitespace, newline or other control characters. </param>
        /// <returns>Returns true if it is a whitespace character.</returns>
        public static bool IsWhiteCharacter(int character)
        {

            //converting to char is rahter relexed, the character may be a multibyte unicode character
            
            char c = char.Parse(char.ConvertFromUtf32(character));
            
            if( Char.IsWhiteSpace(c) )
                return true;

            return false;
        }

        /// <summary>
        /// Detect if a character is a control character or whitespace hence non-printable.
        /// </summary>
        /// <param name="character">The nth character in the string represented by a char array. </param>
        /// <returns>Returns true if it is a control character or whitespace character.</returns>
        public static bool IsNonPrintableCharacter(int character)
        {            
            if( IsControlCharacter(character) || IsWhiteCharacter(character) )
                return true;
            
            return false;
        }

        public static bool ContainsOnlyControlCharacters(string text)
        {
            // Null and empty text return true.
            int textLength = (text != null) ? text.Length : 0;
            for (int i = 0; i < textLength; i++)
            {
                if (!char.IsControl(text, i))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Null gives an empty string. Tabs and line breaks are removed along with spaces.
        /// </summary>
        public static string RemoveWhitespace(string input)
        {
            if (input == null) return string.Empty;
            else return new string(input.ToCharArray()
                .Where(c => !Char.IsWhiteSpace(c))
                .ToArray());
        }
    }
}
