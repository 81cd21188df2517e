namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels
{
	using System;
	using Options;
	using Enums;

	/// <summary>
	/// Represents a view model for an icon message and the message type that generated the message.
	/// </summary>
	/// <typeparam name="TEnum">
	/// A type that represents an enumeration, which defines an item (value) for each
	/// message. For example, an enumeration called 'TaskViewMessageType' with items, such as 'DriveCommunicationError'
	/// and 'TaskEnabledSuccessfully'.
	/// </typeparam>
	/// <seealso cref="IconMessages.ViewModels.IconMessageViewModel" />
	public class IconMessageViewModel<TEnum> : IconMessageViewModel
		where TEnum : struct, IConvertible, IComparable
	{
		/// <summary>
		/// The message starts empty, so this item stays hidden until it is given text or shown
		/// through the collection.
		/// </summary>
		public IconMessageViewModel(TEnum messageType, IconType icon)
            : base(icon)
		{
            EnumTypeManager.ValidateEnumType<TEnum>();
            MessageType = messageType;
		}

		public IconMessageViewModel(TEnum messageType, IconType icon, string message)
			: base(icon, message)
		{
			MessageType = messageType;
		}

		/// <summary>
		/// The owning collection uses this value as the item's key, so it has no public setter.
		/// </summary>
		public TEnum MessageType
		{
			get;
			private set;
		}
	}
}
