/*
 * Keeps one IO parameter model per target parameter name and wires each registered model to hear
 * the selection changes of every other one. Each Register call replaces any model stored under the
 * same name and then rewires all pairs, so the work grows with the square of the number of models.
 */
using FenveZa.GuidedSetup.Shared.Models.Io;
using System;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Monitors.IoMonitors
{
    public sealed class IoMonitor : IIoMonitor
    {
        private readonly Dictionary<string, IIoParameterModel> _dictionary = [];

        public void Register(IIoParameterModel ioParameterModel)
        {
            // A null model, or one without a target parameter name, is ignored with no error.
            if (ioParameterModel == null || ioParameterModel.TargetParameter?.Name == null)
                return;

            var key = ioParameterModel.TargetParameter.Name;

            // Remove the existing model for this id (if it exists).
            _dictionary.Remove(key);

            // Add the model.
            _dictionary.Add(key, ioParameterModel);

            //Handle remote selection changes for all models
            foreach (IIoParameterModel parameterModel in _dictionary.Values)
            {
                foreach (IIoParameterModel otherParameterModel in _dictionary.Values)
                {
                    // A model is never subscribed to its own SelectedItemChanged event.
                    if (!parameterModel.Equals(otherParameterModel))
                    {
                        // Unsubscribing before subscribing keeps repeated Register calls from
                        // stacking duplicate handlers on pairs that were wired earlier.
                        parameterModel.SelectedItemChanged -= otherParameterModel.OnRemoteSelectedItemChanged;
                        parameterModel.SelectedItemChanged += otherParameterModel.OnRemoteSelectedItemChanged;
                    }
                }
            }
        }
    }
}
