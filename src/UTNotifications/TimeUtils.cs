using System;
namespace UTNotifications {
    public sealed class TimeUtils {
        /**
         * Get how many seconds from current time to a `DateTime` object.
         */
        public static int ToSecondsFromNow (DateTime dateTime) {
            // Past times give negative values. Fractional seconds are truncated toward zero.
            return (int) (dateTime - System.DateTime.Now).TotalSeconds;
        }

        /**
         * Transform from minutes to seconds
         */
        public static int MinutesToSeconds (int minutes) {
            return minutes * 60;
        }

        /**
         * Transform from hours to seconds
         */
        public static int HoursToSeconds (int hours) {
            return hours * 3600;
        }

        /**
         * Transform from days to seconds
         */
        public static int DaysToSeconds (int days) {
            return days * 86400;
        }

        /**
         * Transform from weeks to seconds
         */
        public static int WeeksToSeconds (int weeks) {
            // int arithmetic overflows above roughly 3550 weeks. The other conversions have
            // similar limits.
            return weeks * 604800;
        }
    }
}
