namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    /// <summary>
    /// Safety module menu numbers. The safety parameters a macro (profile) file holds lie in menus
    /// CustomList to FunctionConf, leaving out BasicConfig.
    /// </summary>
    /// <remarks>
    /// The range 6 to 92 is given by the setup view model's comment; BasicConfig's number is given
    /// nowhere and is chosen (the menu after the custom list).
    /// </remarks>
    public enum SafetyMenu
    {
        CustomList = 6,
        BasicConfig = 7,
        FunctionConf = 92
    }
}
