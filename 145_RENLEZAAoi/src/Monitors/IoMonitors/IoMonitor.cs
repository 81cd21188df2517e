/*
 * Keeps one IO parameter model per target parameter name and links every registered model to every
 * other one, so a selection change in one model is reported to all the rest.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Models.Io;

namespace RENLEZA.Aoi.Monitors.IoMonitors
{
    public sealed class IoMonitor : IIoMonitor
    {
        private readonly Dictionary<string, IIoParameterModel> _dictionary = new Dictionary<string, IIoParameterModel>();

        public void Register(IIoParameterModel ioParameterModel)
        {
            // Removing first lets a new model for the same name replace the old one instead of
            // throwing on a duplicate key.
            _dictionary.Remove(ioParameterModel.TargetParameter.Name);
            _dictionary.Add(ioParameterModel.TargetParameter.Name, ioParameterModel);

            foreach (var model in _dictionary.Values)
            {
                foreach (var otherModel in _dictionary.Values)
                {
                    if (!Equals(model, otherModel))
                    {
                        // Unsubscribing before subscribing keeps each pair to one link when
                        // Register runs again; three models end with six links.
                        model.SelectedItemChanged -= otherModel.OnRemoteSelectedItemChanged;
                        model.SelectedItemChanged += otherModel.OnRemoteSelectedItemChanged;
                    }
                }
            }
        }
    }
}
