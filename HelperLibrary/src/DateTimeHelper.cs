using System;

namespace HelperLibrary
{
    public static class DateTimeHelper
    {
        public static string GetFileNameTimestamp()
        {
            // Compact stamp such as "240315 142530", usable in file names.
            return DateTime.Now.ToString("yyMMdd HHmmss");
        }

        public static string GetIcdTimestamp()
        {
            // Return a date time according to the format used in the ICD
            return DateTime.Now.ToString("ddd, dd MMM, yyyy  HH:mm:ss  UTC zzz");
        }
    }
}
