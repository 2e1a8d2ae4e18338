/*
 * Exception type whose description is kept in its own message field.
 */
using System;
using Localization;

namespace Caching
{
    class ParseException : System.ApplicationException
    {
        internal string message = Strings.bee();

        internal ParseException(string desc)
        {
            message = desc;
        }
    }
}
