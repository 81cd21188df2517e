/*
 * A disposable monitor: callers register menu and parameter pairs with a requested update rate,
 * start or stop it, and receive each value through ParameterValueReturn.
 */
using System;

namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// Value provider monitor which periodically returns parameter values
    /// </summary>
    public interface IValueMonitor : IDisposable
    {
        void AddMonitor(int menuNumber, int parameterNumber, int requestedUpdateRate);
        void RemoveMonitor(int menuNumber, int parameterNumber);
        void Clear();
        void Start();
        void Stop();

        bool IsActive { get; }

        event EventHandler ActiveStateChanged;
        event ParameterValueRequest ParameterValueReturn;
    }
}
