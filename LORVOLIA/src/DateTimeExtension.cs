/*
 * Converts Unix seconds since 1970 to local time, treating the epoch as UTC.
 */
using System;

public static class DateTimeExtension
{

    public static DateTime FromTimestamp(long timestamp)
    {
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        dt = dt.AddSeconds(timestamp);
        return dt.ToLocalTime();
    }
}
