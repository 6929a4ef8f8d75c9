using System;

namespace HelperLibrary
{
    public static class DateTimeHelper
    {
        public static string GetFormattedDateTime1()
        {
            // Compact stamp such as "240315 142530", usable in file names.
            return DateTime.Now.ToString("yyMMdd HHmmss");
        }

        public static string GetFormattedDateTime2()
        {
            // Return a date time according to the format used in the ICD
            return DateTime.Now.ToString("ddd, dd MMM, yyyy  HH:mm:ss  UTC zzz");
        }
    }
}
