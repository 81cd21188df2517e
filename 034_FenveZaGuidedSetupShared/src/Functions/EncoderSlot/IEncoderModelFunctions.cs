/*
 * Queries for a given encoder model: whether linear feedback, analogue thermistor and homing
 * freeze setup apply, plus its visibility and full name. It also registers the model's events and
 * raises property change notifications.
 */
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.Shared.Functions.EncoderSlot
{
    public interface IEncoderModelFunctions : INotifyPropertyChanged
    {
        bool LinearFeedbackConfigurationApplicable(IEncoderModel model);

        bool AnalogueThermistorConfigurationApplicable(IEncoderModel model);

        bool HomingFreezeConfigurationApplicable(IEncoderModel model);

        bool IsVisible(IEncoderModel model);

        string FullName(IEncoderModel model);

        void RegisterEvents(IEncoderModel model);
    }
}
