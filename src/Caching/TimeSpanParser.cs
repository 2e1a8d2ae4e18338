using System;
using System.Collections.Generic;
using System.Globalization;

namespace Caching
{
    /// <summary>
    /// The settings file's field codec: fields are "tag=value", and text values are
    /// percent-encoded so that they hold no ';' or line break. Also parses the time spans of
    /// expressions.
    /// </summary>
    internal static class TimeSpanParser
    {
        const char Separator = '=';

        internal static string FormatField(string tag, string text)
        {
            return tag + Separator + text;
        }

        internal static string FormatField(string tag, bool value)
        {
            return FormatField(tag, value.ToString());
        }

        internal static string FormatField(string tag, int value)
        {
            return FormatField(tag, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Splits a field at its first separator; false for a part that has none.
        /// </summary>
        internal static bool TryParseField(string part, out string tag, out string value)
        {
            int index = part.IndexOf(Separator);
            tag = index < 0 ? null : part.Substring(0, index);
            value = index < 0 ? null : part.Substring(index + 1);
            return index >= 0;
        }

        internal static string FormatFloat(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static float ParseFloat(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        internal static string FormatDateTime(DateTime value)
        {
            return value.ToString("o", CultureInfo.InvariantCulture);
        }

        internal static DateTime ParseDateTime(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        internal static string EncodeText(string text)
        {
            return Uri.EscapeDataString(text);
        }

        internal static string DecodeText(string text)
        {
            return Uri.UnescapeDataString(text);
        }

        // The rest of a line after its section prefix.
        internal static string AfterPrefix(string line, string prefix)
        {
            return line.Substring(prefix.Length);
        }

        /// <summary>
        /// Reads a run of digits by a template holding one unit letter (d, h, m or s) a digit; the
        /// first unit takes any extra leading digits. "ddhhmm" reads "012030" as 1 day 20 hours
        /// 30 minutes. Throws on anything else.
        /// </summary>
        internal static TimeSpan DivideString(string text, string format)
        {
            if (format.Length == 0 || text.Length < format.Length)
            {
                throw new FormatException(text);
            }
            var units = new Dictionary<char, int> { { 'd', 0 }, { 'h', 0 }, { 'm', 0 }, { 's', 0 } };
            int extra = text.Length - format.Length;
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsDigit(text[i]))
                {
                    throw new FormatException(text);
                }
                char unit = format[Math.Max(0, i - extra)];
                units[unit] = checked(units[unit] * 10 + (text[i] - '0'));
            }
            return new TimeSpan(units['d'], units['h'], units['m'], units['s']);
        }
    }
}
