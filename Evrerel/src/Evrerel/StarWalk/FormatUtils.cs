using System;
using System.Globalization;

namespace Evrerel.StarWalk
{
    public static class FormatUtils
    {
        public static string HourToString(double hours)
        {
            return Sexagesimal(hours, "h ", "m ", "s", false);
        }

        public static string DegreeToString(double degrees, bool sign)
        {
            return Sexagesimal(degrees, "° ", "′ ", "″", sign);
        }

        // Rounded to whole parsecs below 10 000 pc, to whole kiloparsecs below 10 000 kpc, else to megaparsecs.
        public static string FormatDistancePC(double parsecs)
        {
            double a = Math.Abs(parsecs);
            if (a < 10000) return Whole(parsecs) + " pc";
            if (a < 1e7) return Whole(parsecs / 1e3) + " kpc";
            return Whole(parsecs / 1e6) + " Mpc";
        }

        static string Whole(double value)
        {
            return Math.Round(value, MidpointRounding.AwayFromZero).ToString("0", CultureInfo.InvariantCulture);
        }

        // The value is rounded to whole seconds first, so 59.5 seconds carry into the next minute.
        static string Sexagesimal(double value, string wholeMark, string minuteMark, string secondMark, bool sign)
        {
            long total = (long)Math.Round(Math.Abs(value) * 3600, MidpointRounding.AwayFromZero);
            string prefix = (value < 0 && total > 0) ? "-" : (sign ? "+" : string.Empty);
            return prefix + (total / 3600) + wholeMark + (total / 60 % 60) + minuteMark + (total % 60) + secondMark;
        }
    }
}
