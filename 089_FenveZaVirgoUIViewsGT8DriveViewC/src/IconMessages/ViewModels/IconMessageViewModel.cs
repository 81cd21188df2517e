namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels
{
	using System;

	using FenveZa.Common.Utils.MVVM.ViewModels;
	using Options;

	/// <summary>
	/// Represents a view model, which encapsulates the icon and source and message for display within 
	/// a <see cref="Views.IconMessageView"/>
	/// </summary>
	/// <remarks>
	/// The IconMessageViewModel is a <see cref="ViewModelBase"/>  class designed to hold the icon type, icon
	/// source and message.
	/// It exposes the <see cref="Message"/>, <see cref="IconSource"/> and <see cref="IconType"/> properties,
	/// which are bound to the icon message view. In this way the model provides the display information for the view. It
	/// also notifies the view when any changes to the values occur so the view updates itself.
	/// </remarks>
	/// <example>
	/// The following example shows how to generate an instance of type <see cref="IconMessageViewModel"/> 
	/// representing a message and icon, using one of the constructors.
	/// <code>
	/// var iconMessageModel = new IconMessageViewModel(IconType.Information, message)
	/// </code>
	/// </example>
	public class IconMessageViewModel : ViewModelBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IconMessageViewModel" /> class.
		/// </summary>
		/// <param name="icon">Type of the icon.</param>
		public IconMessageViewModel(IconType icon) : this(icon, string.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IconMessageViewModel"/> class.
		/// </summary>
		/// <param name="icon">Type of the icon.</param>
		/// <param name="message">The message.</param>
		public IconMessageViewModel(IconType icon, string message)
		{
			IconType = icon;
			// The Message setter decides the initial visibility. A null or empty message leaves
			// the instance hidden.
			Message = message;
			// IconType must be set first, because the path is built from its name. For example,
			// IconType.Warning gives ".../Images/Warning.png", so each IconType member needs an
			// image of the same name.
			IconSource = string.Format("/FenveZa.Virgo.UI.Views.GT8.DriveViewCommon;component/IconMessages/Images/{0}.png", this.IconType);
		}

		/// <summary>
		/// Gets the icon type
		/// </summary>
		public IconType IconType
		{
			get;
			private set;
		}

		private string _message;

		/// <summary>
		/// Gets or sets the message
		/// </summary>
		public string Message
		{
			get
			{
				return _message;
			}

			set
			{
				if (_message != value)
				{
					_message = value;
					// Any change of text resets visibility: empty or null hides the message, and
					// other text shows it. Setting the same text again leaves IsVisible alone.
					IsVisible = !string.IsNullOrEmpty(value);
					RaisePropertyChanged(() => Message);
				}
			}
		}

		/// <summary>
		/// Gets the icon source
		/// </summary>
		public string IconSource
		{
			get;
			private set;
		}

		private bool _isVisible;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is visible.
		/// </summary>
		/// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}

			set
			{
				if (_isVisible != value)
				{
					_isVisible = value;
					RaisePropertyChanged(() => IsVisible);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is highlighted.
		/// </summary>
		/// <value><c>true</c> if this instance is highlighted; otherwise, <c>false</c>.</value>
		public bool IsHighlighted
		{
			get
			{
				// IconType never changes after construction, so this needs no change notification.
				return IconType == IconType.Task;
			}
		}
	}
}
