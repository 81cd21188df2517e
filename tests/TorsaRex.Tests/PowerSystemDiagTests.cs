using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Data;
using System.Linq;
using System.Reflection;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Services.UI.Views;
using FenveZa.TorsaRex.PowerSystemDiagTool;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using Moq;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The board discovery (PowerSystemDiscovery) writes the WPF tree view directly, so it cannot run
    /// on Mono; what is tested is the parameter list each kind of board shows.
    /// </summary>
    public class PowerSystemDiagTests
    {
        [Fact]
        public void EachBoardListsItsOwnParameters_AndAStatusNodeNone()
        {
            DataTable rectifierAux = new PowerNode("Rectifier Auxiliary 1", PowerNodeType.RectifierAuxiliary, @"\Power Module").PowerNodeParameterData;
            Assert.Equal(11, rectifierAux.Rows.Count);
            Assert.Equal("Rectifier Auxiliary Board Node Number", rectifierAux.Rows[0]["ParameterName"]);
            Assert.Equal("25", rectifierAux.Rows[10]["ParameterNumber"]);

            Assert.Equal(39, new PowerNode("Power Module", PowerNodeType.PowerBoard, "").PowerNodeParameterData.Rows.Count);
            Assert.Equal(33, new PowerNode("Parallel Interface 1", PowerNodeType.ParallelInterface, "").PowerNodeParameterData.Rows.Count);
            Assert.Equal(9, new PowerNode("Rectifier", PowerNodeType.Rectifier, "").PowerNodeParameterData.Rows.Count);

            DataTable status = new PowerNode("Drive is not online", PowerNodeType.None, "Drive is not online").PowerNodeParameterData;
            Assert.Equal(0, status.Rows.Count);
            Assert.Equal(2, status.Columns.Count);
        }

        // The tool's view as the shell lists Connect views: 017's view provider, composed with the Connect view descriptors
        // of the plug-ins (the two parts as the shell's plug-in catalog finds them; a catalog of their whole assemblies
        // loads WPF views, which Mono cannot), offers it for a Unidrive (identify's drive type 0, the only one the tool's
        // discovery accepts) and for no other drive. The provider's project manager serves only the views it creates:
        // none is given. WPF registers the pack: scheme of the views' image addresses.
        [Fact]
        public void ViewProvider_OffersTheTool_ForAUnidrive()
        {
            ConnectExtensions.Tests.Wpf.RegisterPackScheme();
            var descriptor = Assembly.Load("FenveZa.TorsaRex.PowerSystemDiagToolConnect").GetType("FenveZa.TorsaRex.PowerSystemDiagToolConnect.PowerSystemDiagToolConnectViewDescriptor");
            var container = new CompositionContainer(new TypeCatalog(typeof(ConnectCustomViewProvider), descriptor));
            container.ComposeExportedValue<IProjectManager>(null);
            var provider = container.GetExportedValues<IViewProvider>().OfType<ConnectCustomViewProvider>().Single();
            provider.Initialise<IViewInfo>();

            var view = provider.GetViewInfos<IDeviceViewInfo>().Single(v => v.ViewId == "ElreTor.TorsaRex.PowerSystemDiagTool");
            IDevice Drive(int family) => Mock.Of<IDevice>(d => d.Classifier == new Classifier(DeviceType.Drive, family, 1));
            Assert.True(view.IsViewApplicableForDevice(Drive(Products.GT8Family)));
            Assert.False(view.IsViewApplicableForDevice(Drive(Products.HeliumFamily)));
        }
    }
}
