using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using FenveZa.Setup.Telemetry;
using NLog;
using NLog.Targets;
using Sentry;
using Sentry.NLog;

namespace FenveZa.Core.Host
{
    public class ConnectTelemetryManager : ITelemetryTraceManager
    {
        private ITelemetryTraceAction RootSession { get; set; }
        public ITelemetryTraceAction Current { get; internal set; }
        /// <summary>
        /// Tracing counts as enabled only after Start has created the root session and while
        /// LogLevel is above zero.
        /// </summary>
        public bool IsEnabled => RootSession != null && LogLevel > 0;
        public int LogLevel { get; set; }


        public ConnectTelemetryManager()
        {
            AddSentry();
        }

        /// <summary>
        /// Configure NLog exceptions to be sent to Sentry.
        /// </summary>
        private static void AddSentry()
        {
            var config = LogManager.Configuration ?? new NLog.Config.LoggingConfiguration();
            config.AddSentry(options =>
            {
                options.Dsn = "https://00000000000000000000000000000000@sentry.example/0";
                options.InitializeSdk = true; // Automatically initialize the Sentry SDK.

                // Customize event and breadcrumb layout.
                options.Layout = "${message}"; // The default is "${message}${exception:format=tostring}"
                options.BreadcrumbLayout = "${logger}: ${message}"; // The default is "${logger}: ${message}"

                // Optional Sentry client configuration
                options.Environment = GetEnvironment();
                // Info and higher are stored as breadcrumbs
                options.MinimumBreadcrumbLevel = NLog.LogLevel.Info;
                // Error and higher is sent as event (default is Error)
                options.MinimumEventLevel = NLog.LogLevel.Error;
                options.AttachStacktrace = true;
                options.SendDefaultPii = true; // The default value is false
                options.IncludeEventDataOnBreadcrumbs = true; // Useful in case of Infos, so event data is captured
                options.ShutdownTimeoutSeconds = 5; // Wait for up to 5 seconds before shutdown (default is 2)

                // Capture all sessions and traces.
                options.SampleRate = 1f;
                options.ProfilesSampleRate = 1f;

                options.User = new SentryNLogUser
                {
                    Id = "${scopeproperty:item=id}",
                    Username = "${scopeproperty:item=username}",
                    Email = "${scopeproperty:item=email}",
                    IpAddress = "${scopeproperty:item=ipAddress}",
                    Other =
                    {
                        new TargetPropertyWithContext("mood", "joyous")
                    }
                };

                // You can use option.AddTag to set arbitrary values.
                options.AddTag("logger", "${logger}");
            });

            // The configuration must be reassigned for NLog to apply the added Sentry target,
            // including when it was newly created above.
            LogManager.Configuration = config;
        }

        public void Start()
        {
            // Calling Start again finishes any open trace first, so only one root session exists
            // at a time.
            if (RootSession != null || Current != null)
            {
                Shutdown();
            }

            var name = new StringBuilder("Connect ");
            name.Append("(" + GetEnvironment() + ")");
            name.Append(" - v" + GetVersion());

            RootSession = new SessionHandle(this, name.ToString(), "app launch");
            Current = RootSession;
        }

        public ITelemetryTraceAction StartChildAction(string name, string operation, Func<IDictionary<string, object>> extraData = null)
        {
            // Each child nests under the current action, falling back to the root when nothing is
            // current, and becomes the new current action until disposed.
            Current = new SessionHandle(this, Current as SessionHandle ?? RootSession as SessionHandle, name, operation);

            if (extraData != null)
            {
                foreach (var kvp in extraData())
                {
                    Current.AddInfo(kvp.Key, kvp.Value);
                }
            }
            return Current;
        }

        public ITelemetryTraceAction StartRootAction(string name, string operation, Func<IDictionary<string, object>> extraData = null)
        {
            // Unlike StartChildAction, this always nests directly under the root and leaves
            // Current unchanged, so the caller owns the returned handle.
            var handle = new SessionHandle(this, RootSession as SessionHandle, name, operation);

            if (extraData != null)
            {
                foreach (var kvp in extraData())
                {
                    handle.AddInfo(kvp.Key, kvp.Value);
                }
            }
            return handle;
        }

        public void Shutdown()
        {
            // Current.Dispose will call through to FinishCurrent(), which will set Current = Current.Parent.
            // We therefore need to make sure that we're operating on the current... thus calling Current.Dispose() here;
            // then call the original RootSession.Dispose() too just in case.
            if (Current != null)
                Current.Dispose();

            if (RootSession != null)
            {
                RootSession.Dispose();
                // Clearing the root here makes IsEnabled false until Start is called again.
                RootSession = null;
            }
        }

        public void AddInfo(string name, object value)
        {
            if (Current != null)
                Current.AddInfo(name, value);
            else if (RootSession != null)
                RootSession.AddInfo(name, value);
        }

        internal void FinishCurrent()
        {
            // Disposing the current handle moves Current up one level, and a handle with no parent falls
            // back to the root, so nested actions must be disposed innermost first.
            if (Current != null)
                Current = Current.Parent ?? RootSession;
        }

        private static string GetEnvironment()
        {
            return "Release";
        }

        private static string GetVersion()
        {
            var assemblyInformational = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            // The version falls back to "unknown" when there is no entry assembly, for example
            // under some test hosts.
            return assemblyInformational != null ? assemblyInformational.InformationalVersion : "unknown";
        }

        internal class SessionHandle : ITelemetryTraceAction
        {
            private readonly ConnectTelemetryManager _manager;
            internal readonly ISpan Session;
            private readonly SessionHandle _parent;
            public ITelemetryTraceAction Parent => _parent;

            /// <summary>
            /// Starts a new root session (transaction)
            /// </summary>
            /// <param name="manager"></param>
            /// <param name="name">Name of the trace.</param>
            /// <param name="operation">The operation that is being instrumented.</param>
            public SessionHandle(ConnectTelemetryManager manager, string name, string operation)
            {
                _manager = manager;
                if (ShouldLog())
                {
                    var sTrans = SentrySdk.StartTransaction(new TransactionContext(name, operation, isSampled: true));
                    sTrans.Level = SentryLevel.Info;
                    SentrySdk.ConfigureScope(scope => scope.Transaction = sTrans);
                    Session = sTrans;
                }
            }

            /// <summary>
            /// Starts a new session as child of the given parent
            /// </summary>
            /// <param name="manager">Creating TelemetryTraceManager.</param>
            /// <param name="parent">The parent SessionHandle.</param>
            /// <param name="name">Name of the trace.</param>
            /// <param name="operation">The operation that is being instrumented.</param>
            public SessionHandle(ConnectTelemetryManager manager, SessionHandle parent, string name, string operation)
            {
                _parent = parent;
                _manager = manager;
                if (ShouldLog())
                {
                    // A child of a parent whose span was never created gets no span, and its
                    // AddInfo calls fall through to the parent.
                    Session = parent != null ? parent.Session?.StartChild(name, operation) : SentrySdk.GetSpan();
                    SentrySdk.ConfigureScope(scope => scope.Span = Session);
                }
            }


            public void AddInfo(string name, object value)
            {
                // Data sent to a finished or absent span is passed up the parent chain, so it
                // lands on the nearest open ancestor or is dropped.
                if (Session != null && !Session.IsFinished)
                {
                    Session.SetData(name, value);
                }
                else if (_parent != null)
                {
                    _parent.AddInfo(name, value);
                }
            }

            public void Dispose(IDictionary<string, object> results)
            {
                if (results != null)
                {
                    foreach (var kvp in results)
                    {
                        AddInfo(kvp.Key, kvp.Value);
                    }
                }
                Dispose();
            }

            public void Dispose()
            {
                // Disposing twice does not finish the span twice, and only disposing the current
                // handle moves Current up one level.
                if (Session != null && !Session.IsFinished)
                    Session.Finish();

                if (ReferenceEquals(_manager.Current, this))
                    _manager.FinishCurrent();
            }

            public override string ToString()
            {
                return Session == null ? base.ToString() : Session.Description ?? "";
            }

            private bool ShouldLog()
            {
                // Depth-limited tracing: the root is depth 0, so with LogLevel 5 spans are created
                // for the root and up to five nested levels; deeper handles exist but record
                // nothing.
                return _manager.LogLevel >= CountLevels();
            }

            private int CountLevels()
            {
                var i = 0;
                var sess = _parent;
                while (sess != null)
                {
                    sess = sess._parent;
                    ++i;
                }
                return i;
            }
        }
    }
}
