namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels
{
	using System;

	using Enums;

	/// <summary>
	/// Represents a view model for a group of icon messages
	/// </summary>
	/// <remarks>
	/// The 'IconMessageGroupViewModel' class is used in a
	/// <see cref="Views.IconMessageGroupView"/> to display messages and associated icons.
	/// </remarks>
	public class IconMessageGroupViewModel<TEnum>
		where TEnum : struct, IConvertible, IComparable
	{
		public IconMessageGroupViewModel()
		{
            // Checked here too, because a group can be built directly, not only through the
            // factory.
            EnumTypeManager.ValidateEnumType<TEnum>();
			// The collection is created once and has a private setter, so bindings always see the
			// same instance.
			IconMessages = new IconMessageViewModelCollection<TEnum>();
		}

		public IconMessageViewModelCollection<TEnum> IconMessages
		{
			get;
			private set;
		}
	}
}
