/*
 * Strips from a string every character whose Unicode code point lies outside a list of inclusive
 * ranges, read from the "unicode" entry of UISetting.Setting. Check builds the list on first use
 * through InitRange. It then walks the string one code point at a time and keeps only those that
 * IsValidateChar accepts. AddRange appends to the same static list, so InitRange must have run
 * before it is called, or the list is still null.
 */
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Coma.Data
{
	public class UnicodeRange
	{
        /// <summary>
        /// Inclusive bounds: IsValidateChar accepts min and max themselves.
        /// </summary>
        public struct Range
        {
            public int min;
            public int max;
            public Range(int min, int max)
            {
                this.min = min;
                this.max = max;
            }

        }

        private static List<Range> validateRange = null;

        /// <summary>
        /// Replaces any earlier list, so ranges added through AddRange before this call are lost.
        /// Each entry's min and max are hex text: min "41" and max "5A" give 65..90.
        /// </summary>
        public static void InitRange()
        {
            validateRange = new List<Range>();
            JArray unicodeArray = (JArray)UISetting.Setting["unicode"];

            for (int i = 0; i < unicodeArray.Count; i++)
            {
                JToken unicode = (JToken)unicodeArray[i];
                AddRange(int.Parse(unicode["min"].ToString(), System.Globalization.NumberStyles.HexNumber),
                        int.Parse(unicode["max"].ToString(), System.Globalization.NumberStyles.HexNumber));
            }
        }
        
        public static void AddRange(int min, int max)
        {
            validateRange.Add(new Range(min, max));
        }

        public static string Check(string str)
        {
            // One publisher ID skips filtering and gets its input back unchanged.
            if (AppInfo.GetPublisherID().Equals("cyou")) return str;

            if (validateRange == null)
                InitRange();

            // str must not be null, since its Length is read here.
            StringBuilder sb = new StringBuilder(str.Length);

            for (int i = 0; i < str.Length; i++)
            {
                // A surrogate pair is tested as one code point, and i is moved past the low
                // surrogate. A lone surrogate falls to the else branch and is tested by its own
                // char value.
                if (char.IsSurrogatePair(str, i))
                {
                    int idx = char.ConvertToUtf32(str, i);
                    i++;
                    if (IsValidateChar(idx))
                    {
                        sb.Append(char.ConvertFromUtf32(idx));
                    }
                }
                else
                {
                    if (IsValidateChar(str[i]))
                    {
                        sb.Append(str[i]);
                    }
                }
            }

            return sb.ToString();
        }


        /// <summary>
        /// Linear scan over the ranges. With an empty list every character is rejected, so Check
        /// returns an empty string.
        /// </summary>
        private static bool IsValidateChar(int num)
        {
            for (int i = 0; i < validateRange.Count; i++)
            {
                Range r = validateRange[i];
                if (num >= r.min && num <= r.max)
                    return true;
                
            }

            return false;
        }
	}
}
