/*
 * Declares a tracer that is started and shut down. It opens root and child actions by name and
 * operation, with optional extra data supplied through a delegate, and exposes the current action
 * and a log level.
 */
namespace FenveZa.Setup.Telemetry {

    using System;
    using System.Collections.Generic;
    public interface ITelemetryTraceManager {
        bool IsEnabled { get; }
        int LogLevel { get; set; }
        ITelemetryTraceAction Current { get; }
        void Start();
        ITelemetryTraceAction StartRootAction(string name, string operation, Func<IDictionary<string, object>> extraData = null);
        ITelemetryTraceAction StartChildAction(string name, string operation, Func<IDictionary<string, object>> extraData = null);
        void AddInfo(string name, object value);
        void Shutdown();
    }
}
