using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers
{

	/// <summary>
	/// Represents the UI Automation class for a <see cref="ScaleBase"/> control.
	/// </summary>
	public class ScaleBaseAutomationPeer : FrameworkElementAutomationPeer
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleBaseAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner <see cref="ScaleBase"/> control.</param>
		/// <remarks>
		/// It is not recommended that you explicitly call this constructor from your code unless it is from a peer factory since the UI Automation system needs to create matching peers for various UI Automation purposes.
		/// </remarks>
		public ScaleBaseAutomationPeer(ScaleBase owner) : base(owner) { }

		/// <summary>
		/// Called by <see cref="GetAutomationControlType"/>.
		/// </summary>
		/// <returns>
		/// The <see cref="AutomationControlType"/>.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore() {
			return AutomationControlType.Custom;
		}

		/// <summary>
		/// Gets the class name for the owner.
		/// </summary>
		/// <returns>
		/// The class name for the owner.
		/// </returns>
		protected override string GetClassNameCore() {
			return this.Owner.GetType().Name;
		}
	}

}
