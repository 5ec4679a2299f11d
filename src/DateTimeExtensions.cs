using System;
using System.Runtime.ExceptionServices;

using NLog;

namespace Alrinor.Sprout.Extensions
{
    /// <summary>Provides custom extension methods for date time objects.</summary>
    public static class DateTimeExtensions
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Aligns a given date time to the current quarter. This means that '2019-10-02T12:48:31.0190961+02:00' would be 
        /// aligned to '2019-10-02T12:45:00.0000000+02:00'.
        /// </summary>
        /// <param name="timeToAlign">The date time object holding the time to align to the current quarter.</param>
        /// <returns>The updated date time object.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if an argument out of range exception occurs during execution.</exception>
        public static DateTime AlignToQuarter(this DateTime timeToAlign)
        {
            var dateTime = DateTime.MinValue;

            try
            {
                // 9000000000 ticks is 15 minutes at 10,000,000 ticks per second. For 12:48:31 the
                // remainder is 3:31, so the result is 12:45:00.
                var remainingTicks = timeToAlign.Ticks % 9000000000;
                // Kind is carried over so a local or UTC time keeps its meaning. The offset itself
                // is not part of a DateTime.
                dateTime = new DateTime(timeToAlign.Ticks - remainingTicks, timeToAlign.Kind);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("An error occured during '" + nameof(AlignToQuarter) + "'. Passed parameter: '{0}'.", 
                                           timeToAlign));
                // This rethrows the original exception with its stack trace kept. The throw after
                // it is never reached and only satisfies the compiler's return-path check.
                ExceptionDispatchInfo.Capture(ex).Throw();
                throw;
            }

            return dateTime;
        }
    }
}
