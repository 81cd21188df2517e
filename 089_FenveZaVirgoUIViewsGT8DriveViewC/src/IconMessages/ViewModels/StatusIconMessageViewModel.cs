namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels
{
	using FenveZa.Common.Utils.MVVM.ViewModels;

	using Options;

	/// <summary>
	/// Represents a view model, which encapsulates a good and a bad icon message for display within 
	/// a <see cref="Views.StatusIconMessageView"/>
	/// </summary>
	/// <remarks>
	/// The StatusIconMessageViewModel is a <see cref="ViewModelBase"/>  class designed to 
	/// hold a good message, shown with a tick, and a bad message, shown with a cross.
	/// It exposes the <see cref="GoodIconMessage"/> and <see cref="BadIconMessage"/> properties,
	/// which are bound to the view, and switches between the two messages by means of
	/// <see cref="IsGoodMessageVisible"/> and <see cref="IsBadMessageVisible"/>.
	/// </remarks>
	public class StatusIconMessageViewModel : ViewModelBase
	{
		public StatusIconMessageViewModel(string goodMessage, string badMessage)
		{
			GoodIconMessage = new IconMessageViewModel(IconType.Tick, goodMessage);
			BadIconMessage = new IconMessageViewModel(IconType.Cross, badMessage);
			// This overrides the visibility the messages took from their text, so exactly one of
			// the two is shown, even when the good message is empty.
			IsGoodMessageVisible = true;
		}

		public IconMessageViewModel GoodIconMessage { get; set; }
		public IconMessageViewModel BadIconMessage { get; set; }

		public bool IsGoodMessageVisible
		{
			get
			{
				return GoodIconMessage.IsVisible;
			}

			set
			{
				GoodIconMessage.IsVisible = value;
				// The two messages are always set to opposite states, so assigning either property
				// shows exactly one of them.
				BadIconMessage.IsVisible = !value;
			}
		}

		public bool IsBadMessageVisible
		{
			get
			{
				return !IsGoodMessageVisible;
			}

			set
			{
				IsGoodMessageVisible = !value;
			}
		}

		public void HideBothMessages()
		{
			// This leaves neither message visible. The next assignment to IsGoodMessageVisible or
			// IsBadMessageVisible brings back exactly one.
			GoodIconMessage.IsVisible = false;
			BadIconMessage.IsVisible = false;
		}
	}
}
