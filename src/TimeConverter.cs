/// <summary>
/// Time spans in seconds as the texts the windows show.
/// </summary>
public static class TimeConverter
{
    /// <summary>
    /// What a span is shown for: LABEL_XX_YYY_AGO is time gone by, "XX YYY ago" with XX the
    /// count and YYY the largest whole unit, as "3 days ago"; notification is the time left on a
    /// notice, "XX YYY left".
    /// </summary>
    public enum FOROPEN
    {
        LABEL_XX_YYY_AGO,
        notification
    }

    private const long SECONDS_PER_MINUTE = 60;
    private const long SECONDS_PER_HOUR = 60 * SECONDS_PER_MINUTE;
    private const long SECONDS_PER_DAY = 24 * SECONDS_PER_HOUR;

    /// <summary>
    /// A negative span counts as 0 seconds.
    /// </summary>
    public static string TimeConverterFromSecond(FOROPEN forOpen, long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }

        long count;
        string unit;
        if (seconds >= SECONDS_PER_DAY)
        {
            count = seconds / SECONDS_PER_DAY;
            unit = "day";
        }
        else if (seconds >= SECONDS_PER_HOUR)
        {
            count = seconds / SECONDS_PER_HOUR;
            unit = "hour";
        }
        else if (seconds >= SECONDS_PER_MINUTE)
        {
            count = seconds / SECONDS_PER_MINUTE;
            unit = "min";
        }
        else
        {
            count = seconds;
            unit = "sec";
        }

        if (count != 1)
        {
            unit += "s";
        }

        if (forOpen == FOROPEN.LABEL_XX_YYY_AGO)
        {
            return string.Format("{0} {1} ago", count, unit);
        }
        return string.Format("{0} {1} left", count, unit);
    }

    /// <summary>
    /// A clock stamp of whole hours, minutes and seconds: 93784 seconds give "26:03:04". A
    /// negative span gives "00:00:00".
    /// </summary>
    public static string TimeConverterStampFromSecond(long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }

        return string.Format("{0:D2}:{1:D2}:{2:D2}",
            seconds / SECONDS_PER_HOUR,
            seconds % SECONDS_PER_HOUR / SECONDS_PER_MINUTE,
            seconds % SECONDS_PER_MINUTE);
    }
}
