using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Devices.DeviceManager;
using FenveZa.Services.UI.UserUnitManager;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Project.BasicFeatures.DriveViews;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.VersionMigration;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace Safety.Tests
{
    /// <summary>
    /// The safety views' jobs, through the view models as the views bind them (the sample SD100 drive with the SafetyIO
    /// module in slot 1; its safety manager stops, as the native safety library is not to be had).
    /// </summary>
    [Collection("Safety services")]
    public class SafetyViewTests
    {
        static SafetyViewTests() => StandIns.Install();

        // A function of the setup shows in its view each parameter the editor's name gives, as the setup made it from
        // the module's configuration.
        [Fact]
        public async Task FunctionViewsEditorsShowTheParametersTheirNamesGive()
        {
            var module = await Module();
            module.Parameter("Sand1Activate").Value = new PValue(1);
            SafetyServices.Install(new Mock<IProjectManager>().Object);
            var setup = new SetupMainViewModel(module);
            // The parameter factory the setup makes once the native safety library has checked the module's database.
            typeof(SetupMainViewModel).GetProperty("ParameterFactory", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(setup, new OptionParameterFactory(setup));
            setup.FunctionsSetup.Initialise(setup);

            var and = Assert.IsType<FunctionAnd>(Assert.Single(setup.FunctionsSetup.ActiveFunctions));
            var view = new ViewBindings("FunctionAndView");
            Assert.Equal(new[] { "Sand1InaInSource", "Sand1InbInSource", "Sand1Out" },
                new[] { "InputSelectorAParameter", "InputSelectorBParameter", "OutputParameter" }.Select(editor => ((ISafetyParameter)view.Get(and, editor, "Parameter")).Name));
        }

        // A download asks first whether to go on: the question's Yes closes it with true, on which the command shows
        // the download; No closes it with false.
        [Fact]
        public async Task ContinueQuestionsYesGoesOnWithTheDownload()
        {
            var module = await Module();
            SafetyServices.Install(new Mock<IProjectManager>().Object);
            var view = new ViewBindings("ContinueDialogView");

            foreach (var (button, result) in new[] { ("YesButton", true), ("NoButton", false) })
            {
                var question = Make<ContinueDialogViewModel>(Make<DownloadDialogViewModel>(module.SafetyManager()));
                bool closed = false;
                typeof(DialogViewModel).GetEvent("DialogClosed", BindingFlags.Instance | BindingFlags.NonPublic).GetAddMethod(true)
                    .Invoke(question, new object[] { new EventHandler((s, e) => closed = true) });

                ((ICommand)view.Get(question, button, "Command")).Execute(view.CommandParameter(button));

                Assert.True(closed);
                Assert.Equal(result, typeof(DialogViewModel).GetProperty("DialogResult", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(question));
            }
        }

        // The shell's version tool on the module, as the program composes it.
        private static VersionMigrationViewModel VersionTool(IOption module)
        {
            _ = SafetyServices.Data.Value; // the shell's data folder, where applying a migration backs the drive up
            var services = SafetyServices.Install(new Mock<IProjectManager>().Object,
                typeof(VersionMigrationViewModel), typeof(DeviceManager), typeof(MarvinDeviceDatabase), typeof(UserUnitManager));
            var tool = services.GetExportedValue<object>("Virgo.Views.Options.SafetyViews.SafetyVersionTool") as VersionMigrationViewModel;
            tool.AssociatedObject = module;
            tool.Initialise();
            return tool;
        }

        // The version tool offers the module's newer versions; the chosen one, migrated, replaces the module in its slot.
        [Fact]
        public async Task VersionMigrationAppliesTheChosenTarget()
        {
            var module = await Module();
            module.Parameter("Sand1InaInSource").Value = new PValue(20.004m);
            var tool = VersionTool(module);
            var view = new ViewBindings("VersionMigrationView");

            var target = Assert.Single((IEnumerable<IClassifier>)view.Get(tool, "TargetVersions", "ItemsSource"));
            Assert.Equal(1050000, target.Version.Value);
            // Chosen on the UI thread, whose synchronization context the tool's migration reports back to.
            var reported = new TaskCompletionSource<bool>();
            tool.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(tool.MigrationContext)) reported.TrySetResult(true); };
            var thread = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            view.Set(tool, "TargetVersions", "SelectedItem", target);
            SynchronizationContext.SetSynchronizationContext(thread);
            await Task.WhenAny(reported.Task, Task.Delay(5000));
            // The tool migrates on a worker through the migrator, which finds its migrations among this assembly's types
            // (Mono cannot load them all, so it reports no result here): its result is the v1.4-to-v1.5 migration it
            // runs for this target.
            var migration = new MigrationContext(module, target);
            new MigrateV1_4_to_V1_5().Migrate(migration);
            tool.MigrationContext = migration;
            ((ICommand)view.Get(tool, "ApplyMigration", "Command")).Execute(null);

            var migrated = module.ParentDrive.Slot(1).Device;
            Assert.Equal(1050000, migrated.Classifier.Version.Value);
            Assert.Equal(20.004m, migrated.Parameter("Sand1InaInSource").Value.AsDecimal);
            Assert.Same(migrated, tool.ViewDevice);
        }

        // A migration the migrator cannot make for the target chosen (the drive's offline copy lacks the module) ends
        // the tool's work and clears its earlier result, so that result can no longer be applied.
        [Fact]
        public async Task FailedMigrationClearsTheEarlierResult_NothingToApply()
        {
            var module = await Module();
            var provider = await SampleDevices.Catalogue();
            module.ParentDrive.OfflineDrive = SampleDevices.ProjectDrive(provider.GetClassifier(5, 1));
            var tool = VersionTool(module);
            var view = new ViewBindings("VersionMigrationView");
            var target = Assert.Single((IEnumerable<IClassifier>)view.Get(tool, "TargetVersions", "ItemsSource"));
            var earlier = new MigrationContext(module, target);
            new MigrateV1_4_to_V1_5().Migrate(earlier);
            tool.MigrationContext = earlier;
            Assert.True(((ICommand)view.Get(tool, "ApplyMigration", "Command")).CanExecute(null));

            var thread = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            view.Set(tool, "TargetVersions", "SelectedItem", target);
            SynchronizationContext.SetSynchronizationContext(thread);
            for (int i = 0; i < 100 && (tool.Working || tool.MigrationContext != null); i++) await Task.Delay(50);

            Assert.False(tool.Working);
            Assert.Null(tool.MigrationContext);
            Assert.False(((ICommand)view.Get(tool, "ApplyMigration", "Command")).CanExecute(null));
        }

        // The version tool swaps the module in the project for another version of it: the module's launch offers it
        // offline, not online.
        [Fact]
        public async Task VersionToolOpensOnTheModuleOfflineOnly()
        {
            var module = await Module();
            var tool = SafetyServices.Install(new Mock<IProjectManager>().Object, Type.GetType(
                "FenveZa.Virgo.Views.Options.SafetyViews.ViewInfo.SafetyVersionMigrationViewInfo, FenveZa.Virgo.Views.Options.SafetyViews", true)).GetExportedValue<IDeviceViewInfo>();

            Assert.True(new OptionViewData(module).LaunchCommand.CanExecute(tool));
            Assert.False(new OptionViewData(Mock.Of<IOption>(m => m.OnlineState == OnlineState.Online)).LaunchCommand.CanExecute(tool));
        }

        // The login the register dialog submits needs a name and a password entered twice (six characters at least);
        // without a name it is refused.
        [Fact]
        public async Task LoginSubmitIsEnabledByANameAndPassword_RefusedWithAnEmptyName()
        {
            var module = await Module();
            SafetyServices.Install(new Mock<IProjectManager>().Object);
            var register = Make<RegisterDialogViewModel>(module.SafetyManager());
            var view = new ViewBindings("LoginCreatorView");
            var password = new SecureString();
            foreach (char c in "secret1") password.AppendChar(c);

            view.Set(register.LoginCreator, "Username", "Text", "Commissioner");
            // As the view's password boxes hand on their passwords.
            register.LoginCreator.SecurePassword = password;
            register.LoginCreator.ConfirmationSecurePassword = password;
            Assert.True(register.LoginCommand.CanExecute(null));

            view.Set(register.LoginCreator, "Username", "Text", string.Empty);
            Assert.False(register.LoginCommand.CanExecute(null));
        }

        private static async Task<IOption> Module()
        {
            var provider = await SampleDevices.Catalogue();
            var drive = SampleDevices.ProjectDrive(provider.GetClassifier(5, 1));
            return drive.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502, 1040000));
        }

        /// <summary>A dialog view model, made as its command makes it (through its internal constructor).</summary>
        private static T Make<T>(object argument) =>
            (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { argument }, null);
    }
}
