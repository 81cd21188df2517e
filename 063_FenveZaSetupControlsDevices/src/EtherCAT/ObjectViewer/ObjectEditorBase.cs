/*
 * Declares the display formats for object values and the possible item states.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Setup.Services.Devices.EtherCAT.Drive;

namespace FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer
{
    public enum DisplayFormat
    {
        Numeric,
        ErrorAndTime,
        BinaryString,
        HexString,
        ModeOfOperation,
    }

    public enum ItemStatus
    {
        /// <summary>
        /// This is the first member, so an unset ItemStatus defaults to Unknown.
        /// </summary>
        Unknown,
        Ok,
        DoesNotExist,
        Timeout,
        Error
    }
}
