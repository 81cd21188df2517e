/*
 * Immutable caption and value pair; the constructor sets both, and they are exposed read-only.
 */
namespace FenveZa.Virgo.Panels.PropertiesPanel.ViewModels
{
    public class AdditionalConnectionInfo
    {
        public string Caption { get; }

        public string Value { get;}

        public AdditionalConnectionInfo(string caption, string value)
        {
            this.Caption = caption;
            this.Value = value;
        }
    }
}
