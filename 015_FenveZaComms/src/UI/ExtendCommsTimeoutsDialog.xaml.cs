using System;
using System.Windows;

namespace FenveZa.Comms.UI
{
  /// <summary>
  /// Interaction logic for ExtendCommsTimeoutsDialog.xaml
  /// </summary>
  public partial class ExtendCommsTimeoutsDialog : Window
  {
    #region Fields

    //The newly requested timeout
    private int _extendedTimeout;

    #endregion

    #region Constructors

    /// <summary>
    /// Construct an ExtendCommsTimeout dialog
    /// </summary>
    public ExtendCommsTimeoutsDialog()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets The timeout or throws an ArgumentOutOfRangeException
    /// if the new timeout is less than 0 or greater than 5000
    /// </summary>
    public int ExtendedTimeout
    {
      get
      {
        return _extendedTimeout;
      }
      set
      {
        if (value < 0 || value > 5000)
        {
          throw new ArgumentOutOfRangeException("value");
        }
        _extendedTimeout = value;
        // Pushes the preset into the spinner so the dialog opens showing it, and so pressing OK
        // without editing returns the same value.
        Timeout.Value = value;
      }
    }

    #endregion

    #region Events and Delegates Handlers

    /// <summary>
    /// The onOk event is called when the Ok button
    /// is pressed. It sets the timeout to be the value requested
    /// in the dialog window, and closes the dialog
    /// </summary>
    /// <param name="sender">The control that generated the event</param>
    /// <param name="e">Any parameters associated with the Routed Event</param>
    private void OnOk(object sender, RoutedEventArgs e)
    {
      // Writes the field directly rather than through the property, so the spinner value is stored
      // exactly as entered.
      _extendedTimeout = Timeout.Value;
      // Setting DialogResult on a window opened with ShowDialog closes it and makes ShowDialog
      // return true.
      DialogResult = true;
    }

    #endregion
  }
}
