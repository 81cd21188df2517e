/*
 * Tests the setup core's service lookup and its telemetry switch. Core is initialised over an
 * InstanceManager holding a NotificationManager, and its accessors are checked. Instance managers
 * are checked for scoped, interface, named and transient lookups. TelemetryProvider's log level is
 * stepped through a recording trace manager. Each test builds its own InstanceManager before
 * resolving anything.
 */
using System;
using System.Collections.Generic;
using FenveZa.Setup;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Services.Notifications;
using FenveZa.Setup.Telemetry;
using Xunit;

namespace Setup.Tests
{
    public class SetupServicesTests
    {
        [Fact]
        public void Core_ResolvesNotificationManager_WhichPassesNotificationsToListeners()
        {
            var instances = new InstanceManager();
            instances.RegisterInstance<INotificationManager>(new NotificationManager());
            // The manager is registered before Core.Initialise, so the accessor below resolves
            // this NotificationManager.
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new Version(1, 0));

            INotification received = null;
            // Subscribe before Warn: if nothing arrives, received stays null and the asserts below
            // throw.
            Core.NotificationManager.NotificationReceived += (s, e) => received = e.Notification;
            Core.NotificationManager.Warn("Check motor");

            Assert.Equal(NotificationType.Warning, received.Type);
            Assert.Equal("Check motor", received.Message);
            // A service nobody registered is an error for the required accessors.
            Assert.Throws<InvalidOperationException>(() => Core.OverlayManager);
        }

        [Fact]
        public void ScopedInstanceManager_SeesParent_ButKeepsItsOwnRegistrationsLocal()
        {
            var parent = new InstanceManager();
            var manager = new NotificationManager();
            parent.RegisterInstance<INotificationManager>(manager);
            // A scope falls back to its parent for lookups, but its own registrations do not reach
            // the parent, as the last assert shows.
            var scope = parent.CreateScoped();
            scope.RegisterInstance<IOverlayManager>(new FenveZa.Setup.Services.Overlays.OverlayManager());

            Assert.Same(manager, scope.GetInstance<INotificationManager>());
            Assert.NotNull(scope.GetInstance<IOverlayManager>());
            Assert.Null(parent.GetInstance<IOverlayManager>());
        }

        [Fact]
        public void GetInstances_FindsAnInstanceRegisteredUnderItsInterface()
        {
            var instances = new InstanceManager();
            var manager = new NotificationManager();
            instances.RegisterInstance<INotificationManager>(manager);

            Assert.Same(manager, Assert.Single(instances.GetInstances<INotificationManager>()));
        }

        [Fact]
        public void GetInstance_FindsAnInstanceRegisteredUnderAName_ByThatName()
        {
            var instances = new InstanceManager();
            var manager = new NotificationManager();
            // Registered under the name "Device", so the lookup must pass the same name.
            instances.RegisterInstance<INotificationManager>(manager, "Device");

            Assert.Same(manager, instances.GetInstance<INotificationManager>("Device"));
        }

        [Fact]
        public void GetInstance_FindsATransient_ThroughABaseInterface_ByTheDefaultName()
        {
            var instances = new InstanceManager();
            // Registered as IInstanceManager but looked up as IDisposable; the lookup still
            // succeeds, so a base interface resolves under the default name.
            instances.RegisterTransient<IInstanceManager, InstanceManager>();

            Assert.IsType<InstanceManager>(instances.GetInstance<IDisposable>());
        }

        /// <summary>
        /// Each call is logged with the log level at that moment, so the test can tell when Start
        /// and Shutdown ran relative to the level change.
        /// </summary>
        private sealed class TraceManager : ITelemetryTraceManager
        {
            public List<string> Calls { get; } = new List<string>();
            public bool IsEnabled => LogLevel != 0;
            public int LogLevel { get; set; }
            public ITelemetryTraceAction Current => null;
            public void Start() => Calls.Add("start@" + LogLevel);
            public void Shutdown() => Calls.Add("shutdown@" + LogLevel);
            public void AddInfo(string name, object value) => Calls.Add(name);
            public ITelemetryTraceAction StartRootAction(string name, string operation, Func<IDictionary<string, object>> extraData = null) => null;
            public ITelemetryTraceAction StartChildAction(string name, string operation, Func<IDictionary<string, object>> extraData = null) => null;
        }

        [Fact]
        public void TelemetryLogLevel_StartsAndShutsDownOnlyWhenCrossingZero()
        {
            var trace = new TraceManager();
            TelemetryProvider.Init(trace);

            // Going 0 to 3 starts the trace, and the level is already 3 when Start runs. Going 3
            // to 5 makes no call. Going 5 to 0 shuts it down. Going 0 to 0 again does nothing, so
            // exactly two calls are logged.
            TelemetryProvider.LogLevel = 3;
            TelemetryProvider.LogLevel = 5;
            TelemetryProvider.LogLevel = 0;
            TelemetryProvider.LogLevel = 0;

            Assert.Equal(new[] { "start@3", "shutdown@0" }, trace.Calls);
            Assert.Equal("comms-file-parameters-upload", TelemetryProvider.Operations.CommsOperationFileParametersUpload);
        }
    }
}
