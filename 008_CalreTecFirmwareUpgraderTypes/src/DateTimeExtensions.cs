/*
 * Converts between DateTime values and Unix seconds, reading and producing the clock time as UTC.
 */
using System;

namespace CalreTec.FirmwareUpgrader.Types
{
    public static class DateTimeExtensions
    {
        public static long FromDateTimeToUnixTimeStamp(this DateTime dateTime)
        {
            var offset = new DateTimeOffset(dateTime, TimeSpan.Zero);

            return offset.ToUnixTimeSeconds();
        }

        public static DateTime FromUnixTimeStampToDateTime(this long unixTime)
        {
            // The returned DateTime has Kind Unspecified but holds the UTC clock time for the
            // given seconds.
            return DateTimeOffset.FromUnixTimeSeconds(unixTime).DateTime;
        }
    }
}
