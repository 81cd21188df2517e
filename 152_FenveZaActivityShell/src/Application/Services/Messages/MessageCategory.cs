using FenveZa.Core.Localisation;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
  /// <summary>
  /// Name is the fixed identifier. DisplayName is localised when strings are supplied, and
  /// HasSeverity defaults to false.
  /// </summary>
  public class MessageCategory
  {
    public MessageCategory(string Name)
    {
      _name = Name;
      _localizedStrings = null;
    }


    public MessageCategory(string Name, LocalizedStringCollection LocalisedStrings)
    {
      _name = Name;
      _localizedStrings = LocalisedStrings;
    }
    
    
    /// <summary>
    /// Gets the internal identifier string.
    /// </summary>
    public string Name { get { return _name; } }
    
    /// <summary>
    /// Gets the human readable display name.
    /// </summary>
    public string DisplayName
    {
      get
      {
        // Falls back to Name when the category was built without localised strings.
        return (_localizedStrings == null) ? _name : _localizedStrings.Get();
      }
    }
    
    /// <summary>
    /// Gets if the category uses MessageSeverity
    /// </summary>
    public bool HasSeverity { get; set; }
    
    /// <summary>
    /// Gets the localized strings associated with this category.
    /// </summary>
    public LocalizedStringCollection LocalizedStrings { get { return _localizedStrings; } }

    #region Private properties

    private string                  _name;
    private LocalizedStringCollection _localizedStrings;

    #endregion
  }
}
