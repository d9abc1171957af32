/*
 * Small extension helpers for collections and strings used across the program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace Daldevel.Utils
{
    public static class ExtensionUtils
    {
        /// <summary>
        /// Unlike the IsNullOrEmpty overload below, this throws on a null source; Any stops at the
        /// first item.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static string NullToEmpty(this string value)
        {
            return value ?? string.Empty;
        }

        public static string XmlEncode(this string value)
        {
            // Null becomes an empty string first, so the result is never null; &lt;, &gt;, &amp;
            // and quotes become entities.
            return SecurityElement.Escape(value ?? string.Empty);
        }

        /// <summary>
        /// Runs eagerly, in enumeration order; a null source throws.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
