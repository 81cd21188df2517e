using System.Collections.Generic;
using System.Linq;
using FenveZa.CommsServer;
using FenveZa.Scope;
using Xunit;

namespace Scope.Tests
{
    /// <summary>
    /// A math channel of the scope (039) whose operator is Copy, as the drive setup workspace's performance tuning
    /// scope gives its channels: its series is its left channel's series.
    /// </summary>
    public class MathSeriesTests
    {
        private static ParameterDataID Id(int parameter) =>
            new ParameterDataID { Parameter = new ParameterRecorderDefinition { Menu = 3, Parameter = parameter }, SpecificBit = -1 };

        [Fact]
        public void CopyChannel_CopiesItsLeftSeries()
        {
            ParameterDataID left = Id(2), right = Id(1);
            var copy = new ParameterMathSeriesDataID { Operator = SeriesOperator.Copy, SeriesLeft = left, SeriesRight = right };
            var set = new SeriesDataSet(100);
            foreach (SeriesDataID id in new SeriesDataID[] { left, right, copy })
                set.AddSeries(new SeriesDefinition { DataId = id, Enabled = true });

            set.ProcessSeriesDataValues(new List<SeriesDataValues>
            {
                new SeriesDataValues { DataID = left, TimesMs = { 0, 1, 2 }, Values = { 10, -20, 30 } },
                new SeriesDataValues { DataID = right, TimesMs = { 0, 1, 2 }, Values = { 5, 5, 5 } },
            });

            var series = set.GetSeries(copy);
            Assert.Equal(new double[] { 10, -20, 30 }, series.YValues.Take(series.NumPoints));
        }
    }
}
