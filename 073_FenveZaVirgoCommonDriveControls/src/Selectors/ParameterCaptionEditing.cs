using FenveZa.Parameters;
using FenveZa.Properties;

namespace FenveZa.Virgo.Common.DriveControls.Selectors
{
    /// <summary>
    /// Whether a listing may edit a parameter's caption: only where its Caption property may be
    /// overridden (as in a customisable menu).
    /// </summary>
    public static class ParameterCaptionEditing
    {
        extension(IParameter parameter)
        {
            public bool IsEditable
            {
                get
                {
                    var captionProperty = parameter.Property("Caption") as IStringProperty;
                    return captionProperty != null && captionProperty.Overridable;
                }
            }
        }
    }
}
