/*
 * Builds the S100 guided setup through its Ninject bootstrapper and plays the user's steps on the
 * motor tab. The test marks the setup as custom, searches for a custom motor added beforehand and
 * selects it. It then checks that the motor setup view model holds that motor and that its rated
 * current, voltage and speed were written into the drive's cached parameter list, which the mocked
 * view hands to the bootstrapper.
 */
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Connect.Extensions;
using FenveZa.MotorSetup.ViewModels;
using FenveZa.Parameters;
using Moq;
using Ninject;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.GuidedSetup.S100;
using RENLEZA.Aoi.Ninject.Bootstrapper.S100;
using RENLEZA.Aoi.PageViewModels.Motor.S100;
using RENLEZA.Aoi.Services.TabNavigationService;
using Xunit;
using static MotorFeedbackSetup.Tests.MotorAndFeedbackJobsTests;

namespace MotorFeedbackSetup.Tests
{
    // The S100 guided setup (145) as its bootstrapper composes it over a Connect drive and the view's cached parameters.
    [Collection("Drive")]
    public class S100MotorPageTests
    {
        [Fact]
        public async Task MotorPickedOnTheMotorPage_ItsRatingsAreWrittenToTheParameters()
        {
            // ConnectDrive, AddCustomMotor and CachedParameters come from
            // MotorAndFeedbackJobsTests through the static using.
            var drive = await ConnectDrive();
            var motor = AddCustomMotor("AM 4P 5.5kW", 11, 1460);
            var parameters = (ParameterList)CachedParameters(drive);
            // With DefaultValue.Mock, any view member without a setup returns a mock instead of
            // null, so composition doesn't fail on members the test doesn't care about.
            var view = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };
            view.Setup(v => v.Parameters).Returns(parameters);
            view.Setup(v => v.Device).Returns(drive);
            var bootstrapper = new Bootstrapper();
            // The kernel exists only after Initialize with the view, so the wizard is resolved
            // from it afterwards.
            bootstrapper.Initialize(view.Object);
            var wizard = bootstrapper.Kernel.Get<S100ViewModel>();
            wizard.Initialize(null);
            bootstrapper.Kernel.Get<ITabNavigationService>().SetTabVisibility();

            // The user opens the motor tab and picks the motor among the custom ones.
            wizard.SelectedTabItem = wizard.TabModels.Single(t => t.TabPageOrder == PageOrder.Motor);
            var motorSetup = ((MotorPageViewModel)wizard.SelectedTabItem.ContentViewModel).MotorSetupViewModel;
            // This is switched on before the search, so the list searched is the custom motors.
            motorSetup.IsCustom = true;
            var selection = motorSetup.DatabaseControlViewModel.SelectionViewModel;
            // The model name is quoted in the search text and results are limited to 10. Of the
            // matches, the one wrapping the very motor instance added above is chosen.
            selection.SelectedItem = selection.DoSearch("\"AM 4P 5.5kW\"", 10, null).Cast<MotorViewModel>().Single(vm => vm.Motor == motor);

            Assert.Same(motor, motorSetup.SelectedMotor);
            Assert.Equal(11, parameters.Parameter("RatedCurrent").Value.AsInt);
            // 400 V is not among the values passed to AddCustomMotor, only current 11 and speed
            // 1460.
            Assert.Equal(400, parameters.Parameter("RatedVoltage").Value.AsInt);
            Assert.Equal(1460, parameters.Parameter("RatedSpeed").Value.AsInt);
        }
    }
}
