/*
 * Runs single safety-module migration steps directly on a hand-built context. A mocked option
 * supplies the source parameters and properties, a mocked device manager hands back the target
 * device, and the context collects the result and sorts the parameters into copied, adjusted or
 * skipped, with the reason. The device manager is reached through a MEF container installed as
 * SystemInstances.ServiceLocator before Migrate runs. A second step, given the same source, shows
 * the failure path, where no target module is set.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations;
using Moq;
using Xunit;

namespace Safety.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, which keeps tests that replace the
    /// static SystemInstances.ServiceLocator from overlapping.
    /// </summary>
    [Collection("Safety services")]
    public class SafetyMigrationTests
    {
        // The migration from a module's database version to the next (the one the version migrator runs for a v1.4
        // module and a v1.5 target): a new target module, defaulted for the module's region, takes each changed
        // value (clamped to its range) and the module's properties; what is at its default or missing on one side
        // is listed. (The migrator finds its migrations among the assembly's types, which Mono cannot all load.)
        [Fact]
        public void ConfigurationOfAV14ModuleMigratesToV15_ChangedValuesCopiedClampedAndListed()
        {
            var target = new Mock<IDevice>();
            // The target's range of 0 to 100 is narrower than the source's 0 to 200, so the
            // source's 150 has to be clamped to 100.
            var targetSpeed = Parameter("Speed", 10, 10, 0, 100);
            target.Setup(d => d.Parameters).Returns(new[] { targetSpeed.Object, Parameter("Mode", 0, 0, 0, 2).Object, Parameter("NewLimit", 1, 1, 0, 9).Object });
            var devices = new Mock<IDeviceManager>();
            var targetClassifier = Classifier(1050000);
            // CreateBasicDevice answers only for this classifier instance, so the migration gets
            // the target device only by asking for exactly the context's target classifier.
            devices.Setup(m => m.CreateBasicDevice(targetClassifier)).Returns(target.Object);
            var container = new CompositionContainer();
            container.ComposeExportedValue(devices.Object);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);

            var region = new Mock<IRegion>().Object;
            var source = new Mock<IOption>();
            source.Setup(o => o.Classifier).Returns(Classifier(1040000));
            source.Setup(o => o.Region).Returns(region);
            // Speed 150 differs from its default of 10 and is copied. Mode 0 equals its default
            // and is only listed. OldLimit has no counterpart on the target, and the target's
            // NewLimit has none on the source.
            source.Setup(o => o.Parameters).Returns(new[] { Parameter("Speed", 150, 10, 0, 200).Object, Parameter("Mode", 0, 0, 0, 2).Object, Parameter("OldLimit", 5, 1, 0, 9).Object });
            source.Setup(o => o.PropertyCollection).Returns(new[] { new PropertyItem("Safety.Signature", "1") });

            var context = new MigrationContext(source.Object, targetClassifier);
            new MigrateV1_4_to_V1_5().Migrate(context);

            Assert.Equal(MigrationResult.Success, context.Result);
            Assert.Same(target.Object, context.TargetModule);
            target.Verify(d => d.Default(region, DefaultScope.All));
            Assert.Equal(100m, targetSpeed.Object.Value.AsDecimal);
            Assert.Equal(new[] { "Speed" }, context.ParametersCopied.Select(p => p.Name));
            Assert.Equal(new[] { "Speed" }, context.ParametersCopied_Adjusted.Select(p => p.Name));
            Assert.Equal(new[] { "Mode" }, context.ParametersNotCopied_IsDefault.Select(p => p.Name));
            Assert.Equal(new[] { "OldLimit" }, context.ParametersNotCopied_NoTarget.Select(p => p.Name));
            Assert.Equal(new[] { "NewLimit" }, context.ParametersNotCopied_NoSource.Select(p => p.Name));
            Assert.Equal("Safety.Signature", Assert.Single(context.TargetModuleProperties).Name);

            // A module of another version is refused before anything is made.
            var other = new MigrationContext(source.Object, targetClassifier);
            // The same source is fed to the next step, whose expected source version is not
            // 1040000.
            new MigrateV1_5_to_V1_6().Migrate(other);
            Assert.Equal(MigrationResult.MigrationFailed_UnexpectedModuleVersion, other.Result);
            Assert.Null(other.TargetModule);
        }

        private static IClassifier Classifier(int version)
        {
            var classifier = new Mock<IClassifier>();
            // Moq builds the intermediate Version mock recursively, so only Value needs setting
            // up.
            classifier.Setup(c => c.Version.Value).Returns(version);
            return classifier.Object;
        }

        private static Mock<IParameter> Parameter(string name, decimal value, decimal defaultValue, decimal minimum, decimal maximum)
        {
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.Name).Returns(name);
            parameter.Setup(p => p.Writeable).Returns(true);
            parameter.Setup(p => p.Default).Returns(new PValue(defaultValue));
            parameter.Setup(p => p.Minimum).Returns(new PValue(minimum));
            parameter.Setup(p => p.Maximum).Returns(new PValue(maximum));
            // SetupProperty keeps whatever the migration assigns, which is how the clamped 100 is
            // read back from targetSpeed. Every parameter here is writeable.
            parameter.SetupProperty(p => p.Value, new PValue(value));
            return parameter;
        }
    }
}
