/*
 * Builds the H300 guided setup kernel with no device attached and checks that its tab repository
 * lists the pages in order. Each page's title is given by the tab title service as a resource key.
 */
using System.Linq;
using FenveZa.Connect.Extensions;
using Moq;
using Ninject;
using Ninject.Extensions.Factory;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules.H300;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.Services.TabTitleService;
using Xunit;

public class AoiModulesTests
{
    [Fact]
    public void H300Kernel_GivesItsTabsInOrderWithTheirTitleResources()
    {
        // The modules the H300 bootstrapper loads, without AutoMapperModule (its profiles map WPF types).
        var view = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };
        // With no device, the modules have to compose without any drive data.
        view.Setup(v => v.Device).Returns((IConnectDevice)null);
        var kernel = new StandardKernel(new FuncModule(), new ConnectModules(view.Object), new CommonModules(), new H300Modules(Implementation.H300));

        // Select is lazy, so titles are only resolved when Assert.Equal enumerates them; each page
        // is passed to Initialize before Title is read.
        var titles = kernel.Get<ITabRepository>().TabOrder.Select(page =>
        {
            var tabTitle = kernel.Get<ITabTitleService>();
            tabTitle.Initialize(page);
            return tabTitle.Title;
        });
        Assert.Equal(new[] { "AoiViewTabPumpingMode", "AoiViewTabMotor", "AoiViewTabEncoder", "AoiViewTabOptionModule", "AoiViewTabHandOffAuto",
            "AoiViewTabPid", "AoiViewTabBacnet", "AoiViewTabFireMode", "AoiViewTabSummary" }, titles);
    }
}
