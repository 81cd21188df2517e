namespace FenveZa.Common.WPFUserControls.Parameters
{
    /// <summary>
    /// What a pointer parameter points at, as the listings and printing show it: the target's
    /// caption and description, or a warning text when the pointer is unassigned or invalid.
    /// </summary>
    public class PointerParameterTarget
    {
        public PointerParameterTarget()
        {
            Caption = string.Empty;
            Description = string.Empty;
            ToolTip = string.Empty;
        }

        public string Caption { get; set; }

        public string Description { get; set; }

        public string ToolTip { get; set; }

        public bool HasWarning { get; set; }
    }
}
