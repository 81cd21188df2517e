/*
 * Encoder model variant that adds one more obsolete, settable sequence of parameter models to what
 * IEncoderModel declares.
 */
using System;
using System.Collections.Generic;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Models.EncoderSlot
{
    public interface IEncoderWithAmcModel : IEncoderModel
    {
        [Obsolete("Will cleaned with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> AdvancedAmcSetupModels { get; set; }
    }
}
