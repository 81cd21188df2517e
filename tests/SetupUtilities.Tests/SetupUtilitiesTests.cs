/*
 * Checks the setup utilities' helpers by their results: IP address packing, enum parsing with a
 * fallback, default comms addresses, images turned into text and back, and reflection lookups over
 * the nested widget types.
 */
using System.Drawing;
using System.Linq;
using System.Net;
using FenveZa.Setup.Utilities;
using Xunit;

public class SetupUtilitiesTests
{
    /// <summary>
    /// IWidget and IGenericWidget&lt;T&gt; give the reflection test one plain and one generic
    /// interface, and WidgetBase is abstract so the scan must leave it out.
    /// </summary>
    public interface IWidget { }
    public interface IGenericWidget<T> { }
    public abstract class WidgetBase : IWidget { }
    public class Widget : WidgetBase, IGenericWidget<int> { }

    [Fact]
    public void IpAddressConvertsToIntegerAndBadTextGivesZero()
    {
        // The first octet lands in the high byte: 192, 168, 1 and 100 become C0, A8, 01 and 64.
        Assert.Equal(0xC0A80164u, IpAddressHelper.ConvertFromIpAddressToInteger(IPAddress.Parse("192.168.1.100")));
        Assert.Equal(0u, IpAddressHelper.ConvertFromIpAddressToInteger("not an address"));
    }

    [Fact]
    public void EnumTextThatNamesNoMemberGivesTheDefault()
    {
        // Lower-case text still matches Friday, so the Monday default goes unused; text that names
        // no member returns the default passed in.
        Assert.Equal(System.DayOfWeek.Friday, EnumHelper.ToEnum("friday", System.DayOfWeek.Monday));
        Assert.Equal(System.DayOfWeek.Friday, EnumHelper.ToEnum("Fryday", System.DayOfWeek.Friday));
    }

    [Fact]
    public void DefaultIpCommsAddressCarriesSlot()
    {
        var address = IpAddressHelper.CreateDefaultIpCommsAddress(2);
        Assert.Equal(IpAddressHelper.DefaultIPAddressInternal.ToString(), address.IPAddress);
        Assert.Equal(2, address.Slot);
    }

    [Fact]
    public void ImageSurvivesStringRoundTrip()
    {
        var bitmap = new Bitmap(2, 2);
        bitmap.SetPixel(1, 0, Color.Red);
        var image = (Bitmap)ImageToString.ToImage(ImageToString.ToString(bitmap));
        Assert.Equal(Color.Red.ToArgb(), image.GetPixel(1, 0).ToArgb());
        Assert.Null(ImageToString.ToImage("%%"));
    }

    [Fact]
    public void FindsNonAbstractImplementersAndOpenGenericInterfaces()
    {
        var types = ReflectionUtilities.NonAbstractTypesImplementingInterface(typeof(IWidget)).ToList();
        Assert.Contains(typeof(Widget), types);
        Assert.DoesNotContain(typeof(WidgetBase), types);
        Assert.True(ReflectionUtilities.DoesTypeSupportInterface(typeof(Widget), typeof(IGenericWidget<>)));
    }
}
