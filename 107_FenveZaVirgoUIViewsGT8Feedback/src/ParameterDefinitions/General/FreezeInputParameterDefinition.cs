/*
 * Builds the definition of a Freeze 1 or Freeze 2 input parameter from a base name and a
 * FreezeInputType. The full name is the base name with an F1 or F2 prefix. The definition stays on
 * the host device, since it inherits a SlotNumber of 0. It creates a SimpleFeedbackParameter
 * without a caption or encoder types.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.General
{
    using System;
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces;

    /// <summary>
    /// Specialized type of <see cref="ParameterDefinition"/> that represents a Freeze 1 or Freeze 2 input parameter.
    /// </summary>
    internal class FreezeInputParameterDefinition : ParameterPairDefinition
    {
        private readonly string _baseParameterName;
        private readonly FreezeInputType _freezeInputType;

        /// <summary>
        /// Neither argument is checked here, so an unsupported freeze type only shows up later,
        /// when ParameterName is first read.
        /// </summary>
        public FreezeInputParameterDefinition(IParameters viewData, FreezeInputType freezeInputType, string baseParameterName)
            : base(viewData)
        {
            _freezeInputType = freezeInputType;
            _baseParameterName = baseParameterName;
        }

        internal override string ParameterName
        {
            get
            {
                // The name is rebuilt on every read; for example, Freeze2 with the base name
                // "Count" gives "F2Count", and any other enum value throws
                // ArgumentOutOfRangeException.
                switch (_freezeInputType)
                {
                    case FreezeInputType.Freeze1:
                        return "F1" + BaseParameterName;

                    case FreezeInputType.Freeze2:
                        return "F2" + BaseParameterName;

                    default:
                        throw new ArgumentOutOfRangeException("_freezeInputType");
                }
            }
        }

        protected override string BaseParameterName
        {
            get
            {
                return _baseParameterName;
            }
        }

        internal override ICachedToolParameter CreateParameter()
        {
            return new SimpleFeedbackParameter(ParameterName, ViewData);
        }
    }
}
