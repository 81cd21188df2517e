using System;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace Safety.Tests
{
    [Collection("Safety services")]
    public class SafetySetupTests
    {
        static SafetySetupTests() => StandIns.Install();

        // The setup of a module, with the parameter factory it makes once the native safety library has checked the
        // module's database (the library is not to be had here).
        private static SetupMainViewModel NewSetup(IDevice module)
        {
            var setup = new SetupMainViewModel(module);
            typeof(SetupMainViewModel).GetProperty("ParameterFactory", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(setup, new OptionParameterFactory(setup));
            return setup;
        }

        // The setup's functions page makes one template for each FUNCTION_<type>_<scope>_<order>_<count> group of
        // the module's menus and, from the module's configuration, lists the functions it has switched on, each
        // with its parameters.
        [Fact]
        public async Task SetupListsTheFunctionsTheModulesConfigurationSwitchesOn_WithTheirParameters()
        {
            var provider = await SampleDevices.Catalogue();
            var drive = SampleDevices.ProjectDrive(provider.GetClassifier(5, 1));
            var module = drive.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502));
            module.Parameter("Sand1Activate").Value = new PValue(1);
            module.Parameter("Sand1InaInSource").Value = new PValue(20.004m);
            SafetyServices.Install(new Mock<IProjectManager>().Object);
            var setup = NewSetup(module);

            setup.FunctionsSetup.Initialise(setup);

            var template = Assert.Single(setup.FunctionsSetup.FunctionTemplates);
            Assert.Equal(new object[] { "AND", 1 }, new object[] { template.Type, template.Count });
            var and = Assert.IsType<FunctionAnd>(Assert.Single(setup.FunctionsSetup.ActiveFunctions));
            Assert.Equal(1, and.Number);
            Assert.True(and.ActivateParameter.Value.AsBool);
            Assert.Equal(new object[] { "Sand1InaInSource", 20.004m }, new object[] { and.InputSelectorAParameter.Name, and.InputSelectorAParameter.Value.AsDecimal });
            Assert.Equal(new[] { "Sand1InbInSource", "Sand1Out", "Sand1ReadyOut" }, new[] { and.InputSelectorBParameter.Name, and.OutputParameter.Name, and.ReadyParameter.Name });
            Assert.Contains(and.OutputParameter, setup.ViewParameters);

            // Switched off in the configuration, the function is not listed.
            module.Parameter("Sand1Activate").Value = new PValue(0);
            var other = NewSetup(module);
            other.FunctionsSetup.Initialise(other);
            Assert.Empty(other.FunctionsSetup.ActiveFunctions);
        }

        // The functions page, set up again (as on reopening the setup) and then closed, no longer answers a change of
        // the network configuration.
        [Fact]
        public async Task ClosedFunctionsPageIgnoresANetworkChange_AfterBeingSetUpTwice()
        {
            var provider = await SampleDevices.Catalogue();
            var drive = SampleDevices.ProjectDrive(provider.GetClassifier(5, 1));
            var module = drive.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502));
            module.Parameter("Sand1Activate").Value = new PValue(1);
            SafetyServices.Install(new Mock<IProjectManager>().Object);
            var setup = NewSetup(module);
            setup.FunctionsSetup.Initialise(setup);
            setup.FunctionsSetup.Initialise(setup);

            setup.FunctionsSetup.Dispose();

            // The network page tells its listeners of the change (as its wait cursor cannot be shown here).
            var networkChanged = (EventHandler)setup.NetworkSetup.GetType()
                .GetField("NetworkConfigurationChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(setup.NetworkSetup);
            Assert.Null(Record.Exception(() => networkChanged?.Invoke(setup.NetworkSetup, EventArgs.Empty)));
        }

        // A setup value the module refuses to take stays an edit: undoing it returns to the value the module holds.
        [Fact]
        public void RefusedCommitKeepsTheModulesValue_UndoReturnsToIt()
        {
            var module = new Mock<IParameters>();
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.Name).Returns("SlsSpeedLimit");
            parameter.Setup(p => p.Minimum).Returns(new PValue(0));
            parameter.Setup(p => p.Maximum).Returns(new PValue(100));
            parameter.Setup(p => p.Value).Returns(new PValue(10));
            parameter.Setup(p => p.SetValue(It.IsAny<PValue>())).Returns(ValueStatus.FailTimeout);
            module.Setup(m => m.Parameter("SlsSpeedLimit")).Returns(parameter.Object);
            var limit = new SafetyParameter("SlsSpeedLimit", module.Object, null);

            limit.Value = new PValue(20);
            Assert.True(limit.Commit() < 0);
            Assert.True(limit.ModifiedByUser);

            limit.UndoChanges();
            Assert.Equal(10, limit.Value.AsInt);
            Assert.False(limit.ModifiedByUser);
        }

        // A scope channel left at zero (no input chosen, which the setup accepts) is described by its value in the
        // sign-off document's line for it.
        [Fact]
        public void ScopeChannelAtZeroIsDescribedByItsValue()
        {
            var module = new Mock<IParameters>();
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.Name).Returns("ScopeCh1Source");
            parameter.Setup(p => p.Maximum).Returns(new PValue(99.999m));
            parameter.Setup(p => p.Value).Returns(new PValue(0));
            module.Setup(m => m.Parameter("ScopeCh1Source")).Returns(parameter.Object);
            var channel = new ScopeSelectorParameter("ScopeCh1Source", module.Object, null);

            Assert.Null(channel.WarningMessage);
            Assert.Equal(new PValue(0).ToString(), channel.DocumentationValueDescription);
        }
    }
}
