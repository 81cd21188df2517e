using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
  /// <summary>
  /// Implements a control that displays the feedback interfaces used by
  /// the current data block.
  /// </summary>
  /// <remarks>The control displays the names of the interfaces in a row of tab
  /// choosers.  Normal control layout occurs below the tab chooser row.
  /// For the tab control to update its order when interfaces are
  /// added or removed, the itemssource of the tab control should be explicitly
  /// set to updated binding of the interfaces collection of the data block.</remarks>
  public class InterfaceItemsControl : TabControl
  {
    /// <summary>
    /// Identifies the Manager dependency property.
    /// </summary>
    public static readonly DependencyProperty ManagerProperty =
      DependencyProperty.Register("Manager", typeof(FeedbackInterfaceManager),
        typeof(InterfaceItemsControl), new PropertyMetadata(null));

    #region Public properties

    /// <summary>
    /// Gets or sets the feedback interface manager for the control.
    /// </summary>
    public FeedbackInterfaceManager Manager
    {
      // The cast holds because the property is registered with type FeedbackInterfaceManager; the
      // value is null until a manager is set or bound.
      get { return (FeedbackInterfaceManager)GetValue(ManagerProperty); }
      // Setting through SetValue lets bindings, styles and change notification act on the
      // property.
      set { SetValue(ManagerProperty, value); }
    }
    #endregion Public properties
    #region Construction

    /// <summary>
    /// Initializes the <see cref="InterfaceItemsControl" /> class.
    /// </summary>
    static InterfaceItemsControl()
    {
      // Replaces the TabControl default style key with this type, so the control takes its
      // template from a style keyed to InterfaceItemsControl; with no such style defined, the
      // control has no template and renders nothing.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(InterfaceItemsControl), new FrameworkPropertyMetadata(typeof(InterfaceItemsControl)));
    }
    #endregion Construction
  }
}
