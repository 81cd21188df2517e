using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using ConnectExtensions.Tests;
using FenveZa.Common.Devices;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.FeedbackSetup.ViewModels;
using FenveZa.MotorAndFeedbackSetup;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.Mechanical.Feedback.Custom;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;
using FenveZa.MotorSetup.ViewModels;
using FenveZa.Parameters;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Database;
using FenveZa.Virgo.Project.Slots.Management;
using MotorAndFeedbackSetupView.ViewModels;
using Moq;
using Xunit;

namespace MotorFeedbackSetup.Tests
{
    // 071's motor and feedback setup (the Helium family's Connect view) on a Connect drive (ConnectDeviceImpl over the project
    // drive 043's device database makes of the sample Helium S100): its view model, as its view makes it once the host has
    // set the drive, hands its motor and feedback pages the drive and the view's cached parameters.
    [Collection("Drive")]
    public class MotorAndFeedbackJobsTests
    {
        internal static async Task<IConnectDevice> ConnectDrive(int family = 2, int product = 1)
        {
            await FeedbackSetupTests.Drive();
            var container = new CompositionContainer(new TypeCatalog(typeof(MarvinDeviceDatabase), typeof(SlotInspector)));
            var database = container.GetExportedValue<IDeviceDatabase>();
            var devices = new Mock<IDeviceManager>();
            devices.Setup(m => m.DeviceDatabases).Returns(new[] { database });
            container.ComposeExportedValue(devices.Object);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            return ConnectDeviceImpl.Create(database.CreateFullDrive(DeviceSupportProvider.DeviceProvider.GetClassifier(family, product)));
        }

        internal static IDeviceParameterAccessor CachedParameters(IConnectDevice drive) =>
            new ParameterList(drive.UnderlyingDevice, ParameterListOptions.CreateCachedParameters);

        internal static T Custom<T>(MechanicalDeviceType type, string model) where T : class, IMechanicalDevice =>
            (T)new MechanicalDeviceBuilder(type, true) { Manufacturer = "Test", Model = model }.Build();

        // A custom four-pole 400 V induction motor of these ratings, added to the device support's custom devices.
        internal static IAsynchronousCustomMotor AddCustomMotor(string model, int current, int speed)
        {
            var motor = Custom<IAsynchronousCustomMotor>(MechanicalDeviceType.AsynchronousMotors, model);
            motor.CurrentNominal = current;
            motor.Voltage = 400;
            motor.Speed = speed;
            motor.Poles = 4;
            DeviceSupportProvider.MechanicalDeviceProvider.AddCustomDevices(new IMechanicalDevice[] { motor });
            return motor;
        }

        [Fact]
        public async Task MotorPickedFromTheDatabase_IsAppliedToTheDrivesMotorParameters()
        {
            var drive = await ConnectDrive();
            var motor = AddCustomMotor("AM 4P 7.5kW", 15, 1450);

            var parameters = CachedParameters(drive);
            var setup = new MotorAndFeedbackSetupViewModel(drive, null, parameters, new Dictionary<string, object>());
            setup.OnViewActivated();
            var page = setup.MotorSetupViewModel;

            // The user looks among the custom motors: the search lists the motor for this drive, and picking it writes its
            // ratings to the drive's motor parameters in the mode the drive is in.
            page.IsCustom = true;
            var selection = page.DatabaseControlViewModel.SelectionViewModel;
            var found = selection.DoSearch("\"AM 4P 7.5kW\"", 10, null).Cast<MotorViewModel>().Single(vm => vm.Motor == motor);
            selection.SelectedItem = found;

            Assert.Same(motor, page.SelectedMotor);
            Assert.Equal((long)DriveModes.OpenLoop, drive.Mode.Value);
            Assert.Equal(15, parameters.Parameter("RatedCurrent").Value.AsInt);
            Assert.Equal(400, parameters.Parameter("RatedVoltage").Value.AsInt);
            Assert.Equal(1450, parameters.Parameter("RatedSpeed").Value.AsInt);
            Assert.True(page.Modified);

            // The view is the S100's (the Helium family's), not the M700's.
            Assert.True(new HeliumMotorAndFeedbackSetupViewDescriptor().IsViewApplicableForDevice(drive));
            Assert.False(new HeliumMotorAndFeedbackSetupViewDescriptor().IsViewApplicableForDevice(await ConnectDrive(0, 1)));
        }

        [Fact]
        public async Task ManualMotorSavedWithItsAutotunedValues_IsSavedOnADriveWithNoAutotunedParameters()
        {
            var drive = await ConnectDrive();
            var setup = new MotorAndFeedbackSetupViewModel(drive, null, CachedParameters(drive), new Dictionary<string, object>());
            setup.OnViewActivated();
            var page = setup.MotorSetupViewModel;

            // The user sets the motor up by hand and saves it under a name, ticking "include autotuned values": the
            // S100 has no autotuned parameters, so the motor is saved with its motor parameters.
            page.IsManual = true;
            page.CustomMotorNameFromManual = "Hand set";
            page.IncludeAutotuneParameters = true;
            page.CreateCustomMotorFromManualSettings();

            var saved = Assert.Single(DeviceSupportProvider.MechanicalDeviceProvider.AllMotors, m => m.Manufacturer == "Hand set");
            Assert.True(saved.IsCustom);
        }

        [Fact]
        public async Task EncoderChosenForAPositionInterface_WritesItsParameters()
        {
            var drive = await ConnectDrive();
            var parameters = CachedParameters(drive);
            var page = new MotorAndFeedbackSetupViewModel(drive, null, parameters).FeedbackSetup;
            var p1 = Assert.Single(page.Interfaces);

            var encoder = Custom<IEncoderCustomMotorFeedback>(MechanicalDeviceType.PositionFeedback, "E4096");
            encoder.SetDevice(drive.UnderlyingDevice, 1);
            encoder.EncoderType = EncoderType.Ab;
            encoder.LinesPerRevolution = 4096;
            DeviceSupportProvider.MechanicalDeviceProvider.AddCustomDevices(new IMechanicalDevice[] { encoder });

            // The drive's P1 is set to an AB encoder: the page shows a feedback device on it, which picks the encoder from the list.
            var device = Assert.Single(page.DeviceCollection.Devices);
            Assert.Same(p1, device.Interface);
            device.DatabaseControlViewModel.SelectionViewModel.SetSelectedFeedbackByCode(encoder.UniqueIdentifier);

            Assert.Same(encoder, device.SelectedEncoder);
            Assert.Same(p1, device.Interface);
            Assert.Equal(EncoderType.Ab, p1.FeedbackType);
            Assert.Equal(4096, parameters.Parameter("P1RotaryLinesPerRev").Value.AsInt);
        }
    }
}
