using System;
using System.Xml.Linq;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// Values read from one binding element. Record equality compares Menu, Parameter, Update and
    /// Mask.
    /// </summary>
    public record DatabaseBinding
    {
        private int menu;
        private int parameter;
        private int update;
        private int mask;

        /// <summary>
        /// Initialises a new instance of the <see cref="DatabaseBinding"/> class.
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        internal DatabaseBinding(XElement element)
        {
            Load(element);
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DatabaseBinding"/> class.
        /// </summary>
        /// <param name="menu">
        /// The menu.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        internal DatabaseBinding(int menu, int parameter)
        {
            // Update and Mask stay 0 for bindings built this way.
            this.Menu = menu;
            this.Parameter = parameter;
        }

        /// <summary>
        /// The load.
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        /// <exception cref="DeviceServicesException">
        /// </exception>
        private void Load(XElement element)
        {
            // Menu and Parameter are required. A missing one raises a loading error before any
            // later attribute is read.
            XAttribute count = element.Attribute("Menu");
            if (count == null)
            {
                throw new DeviceServicesException(
                    "Menu attribute missing",
                    System.Diagnostics.TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);
            }

            // Convert.ToInt32 throws FormatException for non-numeric text and OverflowException
            // outside the int range, not a DeviceServicesException.
            this.Menu = Convert.ToInt32(count.Value);

            count = element.Attribute("Parameter");
            if (count == null)
            {
                throw new DeviceServicesException(
                    "Parameter attribute missing",
                    System.Diagnostics.TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);
            }

            this.Parameter = Convert.ToInt32(count.Value);
            count = element.Attribute("Update");
            // Update and Mask are optional and become 0 when absent, so a missing attribute reads
            // the same as an explicit "0".
            this.Update = count != null ? Convert.ToInt32(count.Value) : 0;

            count = element.Attribute("Mask");
            this.Mask = count != null ? Convert.ToInt32(count.Value) : 0;
        }

        /// <summary>
        /// Gets the menu.
        /// </summary>
        internal int Menu
        {
            get => this.menu;

            private set => this.menu = value;
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        internal int Parameter
        {
            get => this.parameter;

            private set => this.parameter = value;
        }

        /// <summary>
        /// Gets the update.
        /// </summary>
        internal int Update
        {
            get => this.update;

            private set => this.update = value;
        }

        /// <summary>
        /// Gets the mask.
        /// </summary>
        internal int Mask
        {
            get => this.mask;

            private set => this.mask = value;
        }
    }
}
