/*
 * Builds the HVAC guided setup kernel with no device and checks that its page descriptors, sorted
 * by Index, give the expected tab titles.
 */
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.HVAC.Ninject;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using Moq;
using Ninject;
using Ninject.Extensions.Factory;
using Xunit;

public class HVACModulesTests
{
    [Fact]
    public void Kernel_ReturnsHVACPagesInIndexOrderWithTheirTabTitles()
    {
        // The modules HVAC's Bootstrapper loads, without AutoMapperModule (its profile maps WPF types).
        var view = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };
        // Even with no device, the page descriptors and their titles must still resolve.
        view.Setup(v => v.Device).Returns((IConnectDevice)null);
        var kernel = new StandardKernel(new FuncModule(), new ConnectModules(view.Object), new CommonModules(), new HVACModules());

        // The pages are sorted by their Index, not taken in the order GetAll returns them, and
        // each is passed to Initialize before Title is read.
        var titles = kernel.GetAll<IPageDescriptor>().OrderBy(d => d.Index).Select(d =>
        {
            var tabTitle = kernel.Get<ITabTitleService>();
            tabTitle.Initialize(d);
            return tabTitle.Title;
        });
        // Eight pages, titled with display text.
        Assert.Equal(new[] { "Pumping Mode", "Motor Configuration", "Add-On Modules", "Start-Stop", "PID Controller", "Bacnet", "Fire Mode", "Summary" }, titles);
    }
}
