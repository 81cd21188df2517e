/*
 * Builds the solar pump guided setup kernel with no device and checks that its page descriptors,
 * sorted by Index, carry the expected tab titles.
 */
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.GuidedSetup.SolarPump.Ninject;
using Moq;
using Ninject;
using Ninject.Extensions.Factory;
using Xunit;

public class SolarPumpModulesTests
{
    [Fact]
    public void Kernel_ReturnsSolarPumpPagesInIndexOrderWithTheirTabTitles()
    {
        // The modules the solar pump Bootstrapper loads, without AutoMapperModule (its profile maps WPF types).
        var view = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };
        // The view reports no device, so the pages have to compose without drive data.
        view.Setup(v => v.Device).Returns((IConnectDevice)null);
        var kernel = new StandardKernel(new FuncModule(), new ConnectModules(view.Object), new CommonModules(), new SolarPumpModules());

        // The pages are sorted by Index, and each is passed to Initialize before its Title is
        // read.
        var titles = kernel.GetAll<IPageDescriptor>().OrderBy(d => d.Index).Select(d =>
        {
            var tabTitle = kernel.Get<ITabTitleService>();
            tabTitle.Initialize(d);
            return tabTitle.Title;
        });
        // Thirteen pages, ending with Summary and Status.
        Assert.Equal(new[] { "Standard I/O", "Option modules", "Motor+Feedback", "Auto+Manual", "PID", "Start+Stop", "Dry Well", "Power Supply",
            "Volume+Flow", "Pump Cleaning", "Cascade", "Summary & Send to Drive", "Status" }, titles);
    }
}
