/*
 * Resolves a pointer parameter in three steps. It rejects anything that is not a pointer, catches
 * the zero value, then splits the value into menu and parameter numbers and looks that parameter
 * up on the owning device. Only values[0] is read; any further bound values only make the binding
 * convert again when they change. The conversion is one-way.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.Common.DriveControls.Strings;

namespace FenveZa.Virgo.Common.DriveControls.Converters
{
    /// <summary>
    /// Gives the <see cref="PointerParameterTarget"/> of a pointer parameter (values[0]): the
    /// parameter its value (menu.parameter) names on the same device, "Unassigned" for 0 and
    /// "Invalid" when the device has no such parameter. Anything else gives null.
    /// </summary>
    [Export("Virgo.Common.DriveControls.Converters.ParameterToPointerParameterTargetConverter", typeof(IMultiValueConverter))]
    public class ParameterToPointerParameterTargetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var pointer = values != null && values.Length > 0 ? values[0] as IParameter : null;
            if (pointer == null || !pointer.IsParameterPointer)
            {
                return null;
            }

            // Zero is checked before decoding, so it is reported as unassigned rather than looked
            // up.
            if (pointer.Value.AsDecimal == 0)
            {
                return new PointerParameterTarget
                {
                    Caption = PointerParameterTargetStrings.UnassignedWarning,
                    Description = PointerParameterTargetStrings.UnassignedWarning,
                    ToolTip = PointerParameterTargetStrings.UnassignedWarningToolTip,
                    HasWarning = true,
                };
            }

            ParameterNumber number = ParameterNumber.FromPValue(pointer.Value);
            // A parameter inside a menu takes its device from the menu's owner, otherwise from its
            // own owner. An owner that is not an IDevice leads to the Invalid result.
            var device = (pointer.ParentMenu != null ? pointer.ParentMenu.Owner : pointer.Owner) as IDevice;
            IParameter target = device != null ? device.Parameter(number.Menu, number.Parameter) : null;
            if (target == null)
            {
                return new PointerParameterTarget
                {
                    Caption = PointerParameterTargetStrings.InvalidWarning,
                    Description = PointerParameterTargetStrings.InvalidWarning,
                    ToolTip = string.Format(culture ?? CultureInfo.CurrentCulture, PointerParameterTargetStrings.InvalidParameterToolTipFormat, number),
                    HasWarning = true,
                };
            }

            // The description puts the identifier, then one space, then the caption, formatted
            // with the invariant culture; the caption and tooltip come straight from the target.
            return new PointerParameterTarget
            {
                Caption = target.Caption,
                Description = string.Format(CultureInfo.InvariantCulture, "{0} {1}", target.Identifier, target.Caption),
                ToolTip = target.ToolTip,
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only the forward direction exists, so a binding that writes back throws.
            throw new NotSupportedException();
        }
    }
}
