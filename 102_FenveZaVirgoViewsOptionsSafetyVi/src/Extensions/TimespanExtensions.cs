/*
 * Small TimeSpan helpers for working in microseconds and adding up durations.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Extensions
{
  internal static class TimespanExtensions
  {
    /// <summary>
    /// A microsecond is 10 Ticks.
    /// </summary>
    private const int TimeSpanTicksPerMicrosecond = 10;

    /// <summary>
    /// Integer division truncates, so 25 ticks gives 2 microseconds.
    /// </summary>
    public static long TotalMicroseconds(this TimeSpan timespan) => timespan.Ticks / TimeSpanTicksPerMicrosecond;

    /// <summary>
    /// An empty sequence gives TimeSpan.Zero. A tick total beyond the range of long makes
    /// Enumerable.Sum throw OverflowException.
    /// </summary>
    public static TimeSpan Sum(this IEnumerable<TimeSpan> timeSpanCollection) => new TimeSpan(timeSpanCollection.Sum(t => t.Ticks));
  }
}
