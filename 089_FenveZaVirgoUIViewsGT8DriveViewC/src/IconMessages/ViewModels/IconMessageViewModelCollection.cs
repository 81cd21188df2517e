using System.Collections.ObjectModel;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels
{
	using System;
	using System.Linq;
	using Options;
	using Enums;

	/// <summary>
	/// Represents a collection of icon message view models, which is keyed on the message type
	/// </summary>
	/// <remarks>
	/// The 'IconMessageViewModelCollection' is derived from <see cref="KeyedCollection&lt;TKey, TItem&gt;"/> and acts as a container 
	/// to store <see cref="IconMessageViewModel{TEnum}"/> objects. In addition, it contains methods to 
	/// show and hide messages, as defined by the type of message.
	/// </remarks>
	public class IconMessageViewModelCollection<TEnum> : KeyedCollection<TEnum, IconMessageViewModel<TEnum>>
		where TEnum : struct, IConvertible, IComparable
	{
		public IconMessageViewModelCollection()
		{
            EnumTypeManager.ValidateEnumType<TEnum>();
		}

		public bool IsIconTypeVisible(IconType iconType)
		{
			// Only visible messages count, so this is false for an empty collection or one where
			// every message of that icon is hidden.
			int messageCount = this.Count(m => m.IsVisible.Equals(true) && m.IconType.Equals(iconType));
			return messageCount > 0;
		}

		public void ShowMessages(TEnum[] messageTypes)
		{
			foreach (var message in this)
			{
				// Every message is set, not only the listed ones. Listed types are shown whatever
				// their text, and all others are hidden. A null array throws once the collection
				// holds any item.
				message.IsVisible = messageTypes.Contains(message.MessageType);
			}
		}

		public void HideAllMessages()
		{
			foreach (var message in this)
			{
				message.IsVisible = false;
			}
		}

		protected override TEnum GetKeyForItem(IconMessageViewModel<TEnum> item)
		{
			return item.MessageType;
		}
	}
}
