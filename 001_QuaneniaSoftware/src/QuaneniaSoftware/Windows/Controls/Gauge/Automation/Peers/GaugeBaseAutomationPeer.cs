using System.Windows.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers {

	/// <summary>Represents the UI Automation class for a <see cref="GaugeBase"/> control.</summary>
	public class GaugeBaseAutomationPeer : FrameworkElementAutomationPeer {

		/// <summary>Initializes a new instance of the <see cref="GaugeBaseAutomationPeer"/> class.</summary>
		public GaugeBaseAutomationPeer(GaugeBase owner) : base(owner) { }

		protected override AutomationControlType GetAutomationControlTypeCore() {
			return AutomationControlType.Custom;
		}

		protected override string GetClassNameCore() {
			return this.Owner.GetType().Name;
		}
	}
}
