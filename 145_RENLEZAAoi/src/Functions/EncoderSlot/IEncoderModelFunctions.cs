/*
 * Answers questions about a given IEncoderModel: whether linear feedback and homing freeze setup
 * apply, whether it is visible and what its full name is, mirroring IEncoderModel's properties of
 * the same names. RegisterEvents takes the model whose events are to be hooked, and the interface
 * itself raises property change notifications.
 */
using System.ComponentModel;
using RENLEZA.Aoi.Models.EncoderSlot;

namespace RENLEZA.Aoi.Functions.EncoderSlot
{
    public interface IEncoderModelFunctions : INotifyPropertyChanged
    {
        bool LinearFeedbackConfigurationApplicable(IEncoderModel model);
        bool HomingFreezeConfigurationApplicable(IEncoderModel model);
        bool IsVisible(IEncoderModel model);
        string FullName(IEncoderModel model);
        void RegisterEvents(IEncoderModel model);
    }
}
