/*
 * Turns a timestamp into English text such as "3 hours ago". It measures the time since then
 * against the current UTC time and uses the first band that fits: minutes, hours, days, 30-day
 * months, then 365-day years.
 */
namespace CyvaVel.Blazor.Client.Helpers
{
    public static class RelativeDateHelper
    {

        public static string ToRelativeDate(this DateTime dateTime)
        {
            // The input is treated as UTC, so a local time gives a shifted span. A future time
            // gives a negative span, which lands in the first band.
            TimeSpan timeSpan = DateTime.UtcNow - dateTime;

            if (timeSpan <= TimeSpan.FromSeconds(60))
            {
                return "less than a minute ago"; 
            }


            if (timeSpan <= TimeSpan.FromMinutes(60))
            {
                // Minutes is the minutes part of the span, not the total minutes: 90 seconds has
                // Minutes 1, and exactly 60 minutes has Minutes 0, so both read "a minute ago".
                if (timeSpan.Minutes <= 1)
                {
                    return "a minute ago"; 
                }
                return $"{timeSpan.Minutes} minutes ago"; 
            }

            if (timeSpan <= TimeSpan.FromHours(24))
            {
                if (timeSpan.Hours <= 1)
                {
                    return "an hour ago"; 
                }
                return $"{timeSpan.Hours} hours ago"; 
            }

            if (timeSpan <= TimeSpan.FromDays(30))
            {
                if (timeSpan.Days <= 1)
                {
                    return "yesterday";
                }
                return $"{timeSpan.Days} days ago"; 
            }


          
            if (timeSpan <= TimeSpan.FromDays(365))
            {
                // Example: 45 days gives 45 / 30 = 1, "a month ago"; 100 days gives "3 months
                // ago".
                if (timeSpan.Days / 30 <= 1)
                {
                    return "a month ago"; 
                }
                return $"{timeSpan.Days / 30} months ago"; 
            }

       
            if (timeSpan.Days / 365 <= 1)
            {
                return "a year ago";
            }
            else
            {
                return $"{timeSpan.Days / 365} years ago"; 
            }
        }
    }
}
