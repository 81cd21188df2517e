// Stand-in for the vendor ribbon's checkable command parameter (QuaneniaSoftware.Ribbon.Wpf, not to be had): a toggle
// control passes it to its command so the command can read and set the checked state; Tag carries the caller's item.
namespace QuaneniaSoftware.Windows.Controls.Ribbon.Input {

	public interface ICheckableCommandParameter {
		bool? IsChecked { get; set; }
		bool Handled { get; set; }
		object Tag { get; set; }
	}

	public class CheckableCommandParameter : ICheckableCommandParameter {
		public bool? IsChecked { get; set; }
		public bool Handled { get; set; }
		public object Tag { get; set; }
	}
}
