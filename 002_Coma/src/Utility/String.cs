/*
 * Small string helpers that join text with a comma separator and build random alphanumeric strings
 * using Unity's random generator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Coma.Utility
{
    public static class String
    {
        public static string AppendWithSeparator(string source, string append)
        {
            // The separator appears only after non-empty text: ("", "a") gives "a", and ("a", "b")
            // gives "a, b". The source must not be null.
            return source + (source.Length > 0 ? ", " : string.Empty) + append;
        }

        public static string RandomStringAscii(int length, bool num = true, bool upper = true, bool lower = true)
        {
            // The character pool holds up to 62 codes when all three flags are on. At least one
            // flag must be true for any length above zero, or chars[0] is read from an empty pool.
            List<int> chars = new List<int> { Capacity = 62 };
            if (num) chars.AddRange(Enumerable.Range(48, 10));       // 0~9
            if (upper) chars.AddRange(Enumerable.Range(65, 26));     // A~Z
            if (lower) chars.AddRange(Enumerable.Range(97, 26));     // a~z

            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                // The integer overload of Random.Range excludes its maximum, so every index stays
                // inside the pool.
                char random = (char)chars[Random.Range(0, chars.Count)];
                sb.Append(random);
            }

            return sb.ToString();
        }
    }
}
