/*
 * Declares a disposable trace step with a parent link, extra info, and a dispose overload that
 * takes results.
 */
namespace FenveZa.Setup.Telemetry {

    using System;
    using System.Collections.Generic;
    public interface ITelemetryTraceAction : IDisposable {
        ITelemetryTraceAction Parent { get; }
        void AddInfo(string name, object value);
        void Dispose(IDictionary<string, object> results);
    }
}
