using FenveZa.Services.Devices.Database;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ioc = FenveZa.Core.IoC;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Converters
{
    public abstract class DeviceSupportImageUriConverter : IValueConverter
    {
        private IDeviceDatabase _deviceDatabase;
        protected abstract object NullObject { get; }

        protected DeviceSupportImageUriConverter()
        {
            // The device database is resolved once per converter instance; if it is missing, every
            // conversion returns NullObject.
            _deviceDatabase = Ioc.GetInstance<IDeviceDatabase>();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (_deviceDatabase == null)
            {
                return NullObject;
            }
            //If the path is an image URI, get the absolute path from the device DB
            if (value is Uri uri && uri.Scheme == "image")
            {
                return _deviceDatabase.GetImage(uri) ?? NullObject;
            }
            // If the path is a string, convert it to a URI and do the same...
            if (value is string sValue)
            {
                // A relative or malformed string yields NullObject, and any
                // resulting Uri is sent to the database whatever its scheme.
                if (!Uri.TryCreate(sValue, UriKind.Absolute, out var parsedUri))
                {
                    return NullObject;
                }
                return _deviceDatabase.GetImage(parsedUri) ?? NullObject;
            }
            // Otherwise we assume it's an absolute path that can be used with a BitmapImage source
            return value;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

    public class DeviceSupportImageUriOrBitmapImageConverter: DeviceSupportImageUriConverter
    {
        /// <summary>
        /// A new empty BitmapImage is returned on each call, so there is always a value rather than
        /// null.
        /// </summary>
        protected override object NullObject => new System.Windows.Media.Imaging.BitmapImage();
    }
    
    public class DeviceSupportImageUriOrUnsetConverter : DeviceSupportImageUriConverter
    {
        /// <summary>
        /// UnsetValue makes the binding use its fallback value instead of showing an image.
        /// </summary>
        protected override object NullObject => DependencyProperty.UnsetValue;

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
