namespace FenveZa.Menus
{
  /// <summary>
  /// The type of the menu
  /// </summary>
  public enum MenuType
  {
    /// <summary>
    /// A standard menu which is part of the product firmware
    /// </summary>
    Standard = 0,
    /// <summary>
    /// An option menu loaded at runtime
    /// </summary>
    Option = 1,
    /// <summary>
    /// A custom menu defined by the user
    /// </summary>
    Custom = 2
  }
}
