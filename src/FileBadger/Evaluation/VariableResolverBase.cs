/*
 * Defines the token names for filter expression variables and turns constant tokens into numbers.
 * ResolveNumericValue handles literal dates, the current time, day counts, formatted time spans,
 * text lengths and sizes given in kilobytes, megabytes or gigabytes. Derived resolvers call it for
 * any name that is not one of their own file tokens. IsKnownVariable decides whether a name is
 * recognised at all. ThrowUnknownVariable uses that answer to choose between a not-supported-here
 * message and an unknown-name message. Times come out as Unix timestamps and spans as seconds, so
 * the two units combine directly.
 */
using System;
using System.Globalization;
using System.Linq;
using Caching;
using Localization;

namespace FileBadger.Evaluation
{
    //
    // Evaluates expression variables
    //
    internal abstract class VariableResolverBase : FilterRecord
    {
        // columnheaders
        internal const string FileNameToken = "$filename";
        /// <summary>
        /// All tokens are lowercase because callers lowercase names before comparing them.
        /// </summary>
        internal const string FilePathToken = "$filepath";
        internal const string FileFolderToken = "$filefolder";
        internal const string FileExtensionToken = "$fileextension";
        internal const string FileAttributesToken = "$fileattributes";
        internal const string FileLastWriteTimeToken = "$filelastwritetime";
        internal const string FileLastAccessTimeToken = "$filelastaccesstime";
        internal const string FileCreationTimeToken = "$filecreationtime";
        internal const string FileSizeToken = "$filesize";
        // hardcoded values
        internal const string DateTimePrefix = "$datetime.";
        /// <summary>
        /// Prefix tokens end in a dot and carry their value after it, as in $days.7; $now stands
        /// alone.
        /// </summary>
        internal const string NowToken = "$now";
        internal const string DaysPrefix = "$days.";
        internal const string TimeSpanPrefix = "$timespan.";
        internal const string KilobytesPrefix = "$kb.";
        internal const string MegabytesPrefix = "$mb.";
        internal const string GigabytesPrefix = "$gb.";

        //
        // Protected Methods
        //

        // Attempt to process a timestamp, timespan, text length or file size
        protected double ResolveNumericValue(string sElement)
        {
            double val = 0;

            if (sElement.StartsWith(DateTimePrefix))
            {
                // datetime value, date only or date and time
                string datepart = sElement.Substring(DateTimePrefix.Length);
                DateTime datetimevalue = DateTime.MinValue;
                try
                {
                    string dateonlyformat = Strings.DateStringFormat;
                    string dateandtimeformat = Strings.DateTimeStringFormat;
                    // The format is chosen by length. A value as long as the date-and-time format
                    // is parsed with that format. A value as long as the date-only format is
                    // parsed with it and cut to midnight. A value of any other length leaves
                    // datetimevalue at MinValue.
                    if (datepart.Length == dateandtimeformat.Length)
                    {
                        datetimevalue = DateTime.ParseExact(datepart, dateandtimeformat, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (datepart.Length == dateonlyformat.Length)
                    {
                        datetimevalue = DateTime.ParseExact(datepart, dateonlyformat, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    val = TimeConverter.GetUnixTimestamp(datetimevalue);
                }
                catch
                {
                    // Any parse failure also ends at MinValue, so the single check below reports
                    // every bad date.
                    datetimevalue = DateTime.MinValue;
                }
                // MinValue also serves as the failure marker, so a date equal to it is rejected
                // too.
                if (datetimevalue == DateTime.MinValue)
                {
                    throw new EvaluationException(Strings.DateValueInvalid + sElement + Strings.TryHelpSuggestion);
                }
            }
            else if (sElement == NowToken)
            {
                // current system time
                DateTime now = DateTime.Now;
                // Local time is converted the same way as the file times, so the two compare.
                val = TimeConverter.GetUnixTimestamp(now);
            }
            else if (sElement.StartsWith(DaysPrefix))
            {
                // timespan value in days
                string strvalue = sElement.Substring(DaysPrefix.Length);
                try
                {
                    // Only whole days are accepted: $days.3 gives 3 × 86400 = 259200 seconds.
                    // Non-numbers, fractions and out-of-range counts make parsing or construction
                    // throw, which is reported as an invalid time span.
                    val = (new System.TimeSpan(int.Parse(strvalue), 0, 0, 0)).TotalSeconds;
                }
                catch
                {
                    throw new EvaluationException(Strings.TimeSpanValueInvalid + sElement + Strings.TryHelpSuggestion);
                }
            }
            else if (sElement.StartsWith(TimeSpanPrefix))
            {
                // timespan value, the format is picked by the length of the value
                string tspart = sElement.Substring(TimeSpanPrefix.Length);
                string strformat = string.Empty;
                // The number of characters after the prefix selects the format. Lengths 2, 4 and 6
                // each pick their own format, and anything longer than 7 picks the full
                // days-hours-minutes-seconds format.
                if (tspart.Length == 2)
                {
                    strformat = Strings.TimeSpanHoursMinutesFormat;
                }
                else if (tspart.Length == 4)
                {
                    strformat = Strings.TimeSpanHoursMinutesSecondsFormat;
                }
                else if (tspart.Length == 6)
                {
                    strformat = Strings.TimeSpanDaysHoursMinutesFormat;
                }
                else if (tspart.Length > 7)
                {
                    strformat = Strings.TimeSpanDaysHoursMinutesSecondsFormat;
                }
                try
                {
                    // Any exception from the parser becomes an invalid-format error that names the
                    // whole token.
                    val = (TimeSpanParser.DivideString(tspart, strformat)).TotalSeconds;
                }
                catch
                {
                    throw new EvaluationException(Strings.TimeSpanFormatValueInvalid + sElement + Strings.TryHelpSuggestion);
                }
            }
            else if (sElement.EndsWith(Strings.LengthSuffix))
            {
                // length of a text variable's value
                string strvalue = sElement.Substring(0, sElement.Length - Strings.LengthSuffix.Length);
                // The base name is resolved as text by the derived resolver. With
                // FileVariableResolver, the file name token plus the length suffix gives the
                // character count of the file name, for example 10 for report.txt.
                val = GetStringValue(strvalue).Length;
            }
            else if (sElement.StartsWith(KilobytesPrefix) || sElement.StartsWith(MegabytesPrefix) || sElement.StartsWith(GigabytesPrefix))
            {
                // file size value in kilobytes, megabytes or gigabytes, converted to bytes
                string strvalue = sElement.Substring(Strings.FileSizeValuePrefix.Length);
                try
                {
                    // The value is scaled to kilobytes first and multiplied again for larger
                    // units. For example, 5 megabytes gives 5 × 1024 × 1024 = 5242880 bytes, and 2
                    // gigabytes gives 2 × 1024³ = 2147483648. The arithmetic is done in double, so
                    // gigabyte values do not overflow int.
                    val = int.Parse(strvalue) * 1024d;
                    if (sElement.StartsWith(MegabytesPrefix))
                    {
                        val *= 1024;
                    }
                    else if (sElement.StartsWith(GigabytesPrefix))
                    {
                        val *= 1024 * 1024;
                    }
                }
                catch
                {
                    throw new EvaluationException(Strings.FileSizeVariableInvalid + sElement + Strings.TryHelpSuggestion);
                }
            }
            else
            {
                // something weird, so throw an error
                ThrowUnknownVariable(sElement);
                // ThrowUnknownVariable always throws, so this return is never reached.
                return val;
            }
            return val;
        }
        protected static bool ThrowUnknownVariable(string sElement)
        {
            // Declared to return bool, but it always throws. A known name that reaches this point
            // is valid elsewhere but not in this context, so it gets the not-supported message.
            // Any other name gets the unknown-variable message with the help hint.
            throw new EvaluationException(VariableResolverBase.IsKnownVariable(sElement) ? Strings.VariableNotSupportedInt + sElement + Strings.VariableValNotSupportedInt : Strings.VariableNotSupported + sElement + Strings.TryHelpSuggestion);
        }

        //
        // Internal Methods
        //
        internal static bool IsKnownVariable(string sElement)
        {
            // check the simple ones first
            string[] arrTextColumns = { FileNameToken, FilePathToken, FileFolderToken, FileExtensionToken, FileAttributesToken };
            // This list holds the numeric names and prefixes; $filesize sits with the time tokens.
            string[] arrDateHeaders = { FileLastWriteTimeToken, FileLastAccessTimeToken, FileCreationTimeToken, FileSizeToken, DateTimePrefix, NowToken, DaysPrefix, TimeSpanPrefix, KilobytesPrefix, MegabytesPrefix, GigabytesPrefix };

            bool isValid = arrTextColumns.Contains(sElement);
            if (!isValid)
            {
                // now check if it's the length of a text variable
                if (sElement.EndsWith(Strings.LengthSuffix))
                {
                    // Only text columns have a length, so the suffix on a numeric name such as
                    // $filesize is rejected.
                    isValid = arrTextColumns.Contains(sElement.Substring(0, sElement.Length - Strings.LengthSuffix.Length));
                }
                else
                {
                    // check variables where we can specify the format - time/date and file size
                    foreach (string sTestItem in arrDateHeaders)
                    {
                        // Exact matches cover standalone tokens such as $now. Entries that end
                        // with TimeConstantSuffix also accept any name that starts with them,
                        // which lets a prefix carry its trailing value. The value itself is not
                        // checked here; ResolveNumericValue rejects bad values later.
                        if (sTestItem == sElement || (sTestItem.EndsWith(Strings.TimeConstantSuffix) && sElement.StartsWith(sTestItem)))
                        {
                            isValid = true;
                            break;
                        }
                    }
                }
            }
            return isValid;
        }
    }
}
