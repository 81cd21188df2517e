/*
 * Checks that a parameter-number caption splits a decimal value into menu and parameter, formats
 * it zero-padded, and compares by number alone.
 */
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Parameters;
using Xunit;

namespace OptionViews.Tests
{
    public class ParameterNumberCaptionTests
    {
        // A parameter number travels as the value m.ppp (a pointer parameter's value) and shows as (mm.ppp).
        [Fact]
        public void ParameterNumber_FromValue_ShowsAsMenuAndParameter_AndComparesByNumberOnly()
        {
            // 3.042 splits into menu 3 and parameter 42, padded to "03" and "042".
            var caption = new ParameterNumberCaption(new PValue(3.042M));

            Assert.Equal(3, caption.Menu);
            Assert.Equal(42, caption.Parameter);
            Assert.Equal("(03.042)", caption.ToString());
            Assert.Equal(3.042M, caption.Value.AsDecimal);
            // Equal despite a different caption text, because only menu and parameter count.
            Assert.True(caption.Equals(new ParameterNumberCaption("Speed (Pr 3.42)", 3, 42)));
            // Number 0.0 prints as empty text.
            Assert.Equal("", new ParameterNumberCaption("Unused", 0, 0).ToString());
        }
    }
}
