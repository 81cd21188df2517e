namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base
{
    using System;
    using System.Linq;
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
    using NLog;

    /// <summary>
    /// Specialized type of <see cref="ParameterPairDefinition"/> for use with position interface parameters.
    /// </summary>
    internal abstract class PositionInterfaceParameterPairDefinition : ParameterPairDefinition
    {
        /// <summary>
        /// Logger shared by all definitions of this kind.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly PositionInterfaceLocation _positionInterfaceLocation;
        private readonly bool _isSiEncoder;

        /// <summary>
        /// The subtitle for the feedback interface screen, which will vary depending on the encoder selected, or
        /// a default if no encoder is selected (e.g. 'Linear Lines Per Millimetre', 'Rotary Lines Per Revolution').
        /// </summary>
        protected abstract string InterfaceCaption { get; }

        /// <summary>
        /// The encoder types for which the parameter is relevant (e.g. lines per rev is relevant for A/B encoders).
        /// </summary>
        protected abstract EncoderType[] EncoderTypes { get; }

        protected PositionInterfaceParameterPairDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
            : base(viewData)
        {
            _positionInterfaceLocation = positionInterface.PositionInterfaceLocation;
            // Values are copied from the view model at construction, so later changes on the view
            // model do not affect this definition.
            _isSiEncoder = positionInterface.IsSiEncoder;
        }

        /// <summary>
        /// Slot number comes from the interface location, so lookups target the menus of that slot.
        /// </summary>
        internal override int SlotNumber
        {
            get
            {
                return _positionInterfaceLocation.SlotNumber;
            }
        }

        internal override string ParameterName
        {
            get
            {
                // SI encoders use one unprefixed name instead of the P1/P2 form.
                if (_isSiEncoder)
                {
                    return SiEncoderParameterName;
                }

                // For example, interface 2 with base name RotaryTurnsBits gives P2RotaryTurnsBits.
                return string.Format("P{0}{1}", _positionInterfaceLocation.InterfaceNumber, BaseParameterName);
            }
        }

        /// <summary>
        /// Defaults to the base name; override when the SI encoder parameter has a different name.
        /// </summary>
        protected virtual string SiEncoderParameterName
        {
            get
            {
                return BaseParameterName;
            }
        }

        /// <summary>
        /// Creates a SimpleFeedbackParameter representing the current parameter, based on the interface and encoder selected.
        /// </summary>
        /// <returns>A SimpleFeedbackParameter, or null if the parameter does not exist.</returns>
        protected ICachedToolParameter CreateSimpleFeedbackParameter()
        {
            // The two creators let CreateFeedbackParameter choose between lookup by name and
            // lookup by parameter number.
            Func<ICachedToolParameter> alphabeticCreator =
                () => new SimpleFeedbackParameter(ParameterName, ViewData, InterfaceCaption, EncoderTypes);

            Func<ParameterNumber, ICachedToolParameter> numericCreator =
                parameterNumber => new SimpleFeedbackParameter(parameterNumber, ViewData, InterfaceCaption, EncoderTypes);

            return CreateFeedbackParameter(alphabeticCreator, numericCreator);
        }

        /// <summary>
        /// Creates a RefreshUiFeedbackParameter representing the current parameter, based on the interface and encoder selected.
        /// </summary>
        /// <returns>A RefreshUiFeedbackParameter, or null if the parameter does not exist.</returns>
        protected ICachedToolParameter CreateRefreshUiFeedbackParameter()
        {
            Func<ICachedToolParameter> alphabeticCreator =
                () => new RefreshUiFeedbackParameter(ParameterName, ViewData, InterfaceCaption, EncoderTypes);

            Func<ParameterNumber, ICachedToolParameter> numericCreator =
                parameterNumber => new RefreshUiFeedbackParameter(parameterNumber, ViewData, InterfaceCaption, EncoderTypes);

            return CreateFeedbackParameter(alphabeticCreator, numericCreator);
        }

        /// <summary>
        /// Creates a LinearFeedbackParameter representing the current parameter, based on the interface and encoder selected.
        /// </summary>
        /// <returns>A LinearFeedbackParameter, or null if the parameter does not exist.</returns>
        protected ICachedToolParameter CreateLinearFeedbackParameter()
        {
            Func<ICachedToolParameter> alphabeticCreator =
                () => new LinearFeedbackParameter(ParameterName, ViewData, InterfaceCaption, EncoderTypes);

            Func<ParameterNumber, ICachedToolParameter> numericCreator =
                parameterNumber => new LinearFeedbackParameter(parameterNumber, ViewData, InterfaceCaption, EncoderTypes);

            return CreateFeedbackParameter(alphabeticCreator, numericCreator);
        }

        /// <summary>
        /// Creates a RotaryFeedbackParameter representing the current parameter, based on the interface and encoder selected.
        /// </summary>
        /// <returns>A RotaryFeedbackParameter, or null if the parameter does not exist.</returns>
        protected ICachedToolParameter CreateRotaryFeedbackParameter()
        {
            Func<ICachedToolParameter> alphabeticCreator =
                () => new RotaryFeedbackParameter(ParameterName, ViewData, InterfaceCaption, EncoderTypes);

            Func<ParameterNumber, ICachedToolParameter> numericCreator =
                parameterNumber => new RotaryFeedbackParameter(parameterNumber, ViewData, InterfaceCaption, EncoderTypes);

            return CreateFeedbackParameter(alphabeticCreator, numericCreator);
        }

        /// <summary>
        /// Returns null when the parameter is found neither by name on the host nor by number in
        /// the matching slot.
        /// </summary>
        private ICachedToolParameter CreateFeedbackParameter(Func<ICachedToolParameter> alphabeticCreator, Func<ParameterNumber, ICachedToolParameter> numericCreator)
        {
            // Lookup by name is tried only for host interfaces, and is accepted only if the
            // parameter's menu is also on the host; otherwise a same-named parameter on a slot
            // could be picked up.
            if (_positionInterfaceLocation.SlotNumber == 0)
            {
                ICachedToolParameter alphabeticParameter = alphabeticCreator();

                if (alphabeticParameter != null && alphabeticParameter.ParentMenu != null && alphabeticParameter.ParentMenu.SlotNumber == 0)
                {
                    return alphabeticParameter;
                }
            }

            // Falls back to finding the parameter in a menu of the interface's slot and addressing
            // it by number.
            ParameterNumber parameterNumber = GetParameterNumberMatchingSlot();

            if (parameterNumber != null)
            {
                return numericCreator(parameterNumber);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the ParameterNumber of the parameter based on the feedback interface type and slot location.
        /// </summary>
        /// <returns>
        /// A ParameterNumber instance, or null.
        /// </returns>
        /// <remarks>
        /// If the IParameter instance exists, it will be based on the name of the Menu it exists on.
        /// However, the function also checks that the indices match in case the menu has been misnamed.
        /// </remarks>
        private ParameterNumber GetParameterNumberMatchingSlot()
        {
            // Only menus whose slot number matches this definition are searched, and the first
            // menu holding the parameter wins.
            foreach (var menu in ViewData.Menus.Where(m => m.SlotNumber.Equals(SlotNumber)))
            {
                // Checking the name list first avoids asking a menu for a parameter it does not
                // hold.
                if (menu.ParameterNames.Contains(ParameterName))
                {
                    IParameter parameter = menu.Parameter(ParameterName);

                    if (parameter != null)
                    {
                        return new ParameterNumber(parameter);
                    }
                }
            }

            return null;
        }
    }
}
