/*
 * Checks the encoder setup of a two-channel safety configuration and reports problems. Validate is
 * the entry point. It reads source and type from the two channel view models. Problems with a
 * single channel go to that channel through AddWarning, and problems that concern the pair go into
 * WarningMessages. Each configured channel is first checked alone by ValidateEncoder1 or
 * ValidateEncoder2. Only when both channels have a source and a type, and neither carries the
 * drive-type warning, does ValidateTwoEncoders check the pair. The helpers read _channel1 and
 * _channel2, which Validate sets before calling them.
 */
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common.Extensions;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Encoders
{
    internal class EncoderCombinationValidator : ViewModelBase
    {
        /// <summary>
        /// Channel view models as passed to the constructor. Index 0 is treated as the primary
        /// channel and index 1 as the secondary. Their count is checked only in Validate.
        /// </summary>
        private readonly EncoderChannelViewModel[] _encoderChannels;

        /// <summary>
        /// Warnings about the channel pair or the channel count. The list is cleared at the start
        /// of each Validate call, so it holds only the latest result; problems with a single
        /// channel go to that channel instead.
        /// </summary>
        public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Validate sets these from _encoderChannels before any helper runs. The helpers take no
        /// parameters and read these fields, so calling them before Validate would see null or
        /// stale channels.
        /// </summary>
        private EncoderChannelViewModel _channel1;
        private EncoderChannelViewModel _channel2;

        public EncoderCombinationValidator(EncoderChannelViewModel[] encoderChannels)
        {
            _encoderChannels = encoderChannels;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public void Validate()
        {
            WarningMessages.Clear();
            InformationMessages.Clear();

            // Every later step indexes exactly two channels, so any other count, an empty array
            // included, reports the count and stops.
            if (_encoderChannels.Length != 2)
            {
                WarningMessages.Add(
                    string.Format(
                        SR.EncoderValidation_ChannelCountIsNot2,
                        _encoderChannels.Length));
                return;
            }

            _channel1 = _encoderChannels[0];
            _channel2 = _encoderChannels[1];

            EncoderSource c1 = _channel1.EncoderSource;
            EncoderSource c2 = _channel2.EncoderSource;

            // No encoder on either channel is a valid empty setup and produces no messages.
            if (c1 == EncoderSource.None && c2 == EncoderSource.None)
            {
                return;
            }

            // A channel already flagged with a type the drive does not offer skips its own checks,
            // so it does not collect a second warning.
            if (c1 != EncoderSource.None && !_channel1.HasDriveEncoderTypeInvalidWarning)
            {
                ValidateEncoder1();
            }

            if (c2 != EncoderSource.None)
            {
                // A SafeEnDat primary is treated as covering both channels, so any secondary
                // source is rejected and nothing further is checked. This tests channel 1's type
                // even when channel 1 has no source.
                if (_channel1.EncoderType == EncoderType.SafeEnDat)
                {
                    WarningMessages.Add(SR.EncoderValidation_DualChannelEncoder);
                    return;
                }
                else if (!_channel2.HasDriveEncoderTypeInvalidWarning)
                {
                    ValidateEncoder2();
                }
            }

            // This runs after the per-channel checks, so a lone secondary still gets its own
            // warnings before this pair warning.
            if (c1 == EncoderSource.None && c2 != EncoderSource.None)
            {
                WarningMessages.Add(SR.EncoderValidation_SecondaryButNoPrimary);
                return;
            }

            // A primary on its own is complete once ValidateEncoder1 has run.
            if (c1 != EncoderSource.None && c2 == EncoderSource.None)
            {
                return;
            }

            // This warning does not end validation. For example, two channels both on SafetyPA
            // with type Ab still go on to the pair check, which accepts that type pair.
            if (c1 == c2)
            {
                WarningMessages.Add(string.Format(SR.EncoderValidation_BothChannelsAreSameSource, c1));
            }

            // A pair can't be judged without a type on both channels; on safety sources the
            // per-channel checks have already reported a missing type.
            if (_channel1.EncoderType == EncoderType.None || _channel2.EncoderType == EncoderType.None)
            {
                return;
            }

            bool isOneOfEncoderNotAvailableOnDrive = _encoderChannels.Any(c => c.HasDriveEncoderTypeInvalidWarning);

            if (isOneOfEncoderNotAvailableOnDrive)
            {
                return;
            }

            ValidateTwoEncoders();
        }

        /// <summary>
        /// Checks the primary channel alone. DriveP1 takes only EnDat or SafeEnDat, and DriveP2 is
        /// never allowed as primary. SafetyPA and SafetyPB take Ab, Sc, EnDat, Ssi or SafeEnDat,
        /// and report None as a missing encoder. Any other source matches no case and adds nothing.
        /// </summary>
        private void ValidateEncoder1()
        {
            EncoderChannelViewModel channel = _channel1;

            switch (channel.EncoderSource)
            {
                case EncoderSource.DriveP1:
                    switch (channel.EncoderType)
                    {
                        case EncoderType.EnDat:
                        case EncoderType.SafeEnDat:
                            break;
                        default:
                            channel.AddWarning(
                                string.Format(
                                    SR.EncoderValidation_DriveInvalidPrimary,
                                    channel.EncoderType.GetDescription()));
                            break;
                    }

                    break;
                case EncoderSource.DriveP2:
                    channel.AddWarning(
                        string.Format(
                            SR.EncoderValidation_InvalidEncoderSource,
                            channel.EncoderSource));
                    break;
                case EncoderSource.SafetyPA:
                case EncoderSource.SafetyPB:
                    switch (channel.EncoderType)
                    {
                        case EncoderType.Ab:
                        case EncoderType.Sc:
                        case EncoderType.EnDat:
                        case EncoderType.Ssi:
                        case EncoderType.SafeEnDat:
                            break;
                        case EncoderType.None:
                            channel.AddWarning(
                                string.Format(
                                    SR.EncoderValidation_NoEncoderForSource,
                                    channel.EncoderSource));
                            break;
                        default:
                            channel.AddWarning(
                                string.Format(
                                    SR.EncoderValidation_ModuleInvalidEncoder,
                                    channel.EncoderType.GetDescription()));
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Mirrors ValidateEncoder1 for the secondary with the drive roles swapped: DriveP1 is
        /// never allowed and DriveP2 needs EnDat. The safety sources accept the same types except
        /// SafeEnDat, which falls to the module-invalid warning.
        /// </summary>
        private void ValidateEncoder2()
        {
            EncoderChannelViewModel channel = _channel2;

            switch (channel.EncoderSource)
            {
                case EncoderSource.DriveP1:
                    channel.AddWarning(
                        string.Format(
                            SR.EncoderValidation_InvalidEncoderSource,
                            channel.EncoderSource));
                    break;
                case EncoderSource.DriveP2:
                    if (channel.EncoderType != EncoderType.EnDat)
                    {
                        channel.AddWarning(
                            string.Format(
                                SR.EncoderValidation_DriveInvalidSecondary,
                                channel.EncoderType.GetDescription()));
                    }
                    break;
                case EncoderSource.SafetyPA:
                case EncoderSource.SafetyPB:
                    switch (channel.EncoderType)
                    {
                        case EncoderType.Ab:
                        case EncoderType.Sc:
                        case EncoderType.EnDat:
                        case EncoderType.Ssi:
                            break;
                        case EncoderType.None:
                            channel.AddWarning(
                                string.Format(
                                    SR.EncoderValidation_NoEncoderForSource,
                                    channel.EncoderSource));
                            break;
                        default:
                            channel.AddWarning(
                                string.Format(
                                    SR.EncoderValidation_ModuleInvalidEncoder,
                                    channel.EncoderType.GetDescription()));
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Checks the pair against a list of accepted combinations. The flag is set when a
        /// combination is matched, and any unmatched pair gets the invalid-combination warning.
        /// Accepted are DriveP1 EnDat with DriveP2 EnDat, DriveP1 EnDat with a safety source of
        /// type Ab, Sc, EnDat or Ssi, and two safety sources whose primary is Ab, Sc, EnDat or Ssi
        /// and whose secondary is Ab, Sc or Ssi.
        /// </summary>
        private void ValidateTwoEncoders()
        {
            EncoderType c1 = _channel1.EncoderType;
            EncoderType c2 = _channel2.EncoderType;
            bool isError = false;

            // A primary on DriveP2 has no case here, so it always ends in the warning.
            switch (_channel1.EncoderSource)
            {
                case EncoderSource.DriveP1:
                    switch (_channel2.EncoderSource)
                    {
                        case EncoderSource.DriveP2:
                            if (c1 == EncoderType.EnDat && c2 == EncoderType.EnDat)
                            {
                                isError = true;
                            }
                            break;
                        case EncoderSource.SafetyPA:
                        case EncoderSource.SafetyPB:
                            if (c1 == EncoderType.EnDat)
                            {
                                switch (c2)
                                {
                                    case EncoderType.Ab:
                                    case EncoderType.Sc:
                                    case EncoderType.EnDat:
                                    case EncoderType.Ssi:
                                        isError = true;
                                        break;
                                }
                            }
                            break;
                    }
                    break;
                case EncoderSource.SafetyPA:
                case EncoderSource.SafetyPB:
                    switch (_channel2.EncoderSource)
                    {
                        case EncoderSource.SafetyPA:
                        case EncoderSource.SafetyPB:
                            switch (c1)
                            {
                                case EncoderType.Ab:
                                case EncoderType.Sc:
                                case EncoderType.EnDat:
                                case EncoderType.Ssi:
                                    // The secondary list leaves out EnDat. SafetyPA with Ssi plus
                                    // SafetyPB with EnDat therefore matches no case, the flag
                                    // stays false and the warning is added.
                                    switch (c2)
                                    {
                                        case EncoderType.Ab:
                                        case EncoderType.Sc:
                                        case EncoderType.Ssi:
                                            isError = true;
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
            }

            if (!isError)
            {
                WarningMessages.Add(string.Format(SR.EncoderValidation_InvalidCombinationOfEncoders, c1.GetDescription(), c2.GetDescription()));
            }

        }

    }
}
