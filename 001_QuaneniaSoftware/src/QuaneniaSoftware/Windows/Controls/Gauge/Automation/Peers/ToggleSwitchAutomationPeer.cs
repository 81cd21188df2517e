using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers
{

	/// <summary>
	/// Represents the UI Automation class for a <see cref="ToggleSwitch"/> control.
	/// </summary>
	public class ToggleSwitchAutomationPeer : GaugeBaseAutomationPeer, IToggleProvider
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ToggleSwitchAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner <see cref="ToggleSwitch"/> control.</param>
		/// <remarks>
		/// It is not recommended that you explicitly call this constructor from your code unless it is from a peer factory since the UI Automation system needs to create matching peers for various UI Automation purposes.
		/// </remarks>
		public ToggleSwitchAutomationPeer(ToggleSwitch owner) : base(owner) { }

		#endregion

		#region Private Methods

		/// <summary>
		/// Converts a tri-state <see cref="Nullable&lt;Boolean&gt;"/> to a <see cref="ToggleState"/>.
		/// </summary>
		/// <param name="value">A tri-state <see cref="Nullable&lt;Boolean&gt;"/>.</param>
		/// <returns>A <see cref="ToggleState"/> representing the nullable boolean.</returns>
		private static ToggleState ToggleStateFromNullableBool(bool? value) {
			if (value.HasValue)
				return value.Value ? ToggleState.On : ToggleState.Off;
			return ToggleState.Indeterminate;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Raises the toggle state property changed event.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void RaiseToggleStatePropertyChangedEvent(bool? oldValue, bool? newValue) {
			if (oldValue != newValue)
				this.RaisePropertyChangedEvent(TogglePatternIdentifiers.ToggleStateProperty, ToggleStateFromNullableBool(oldValue), ToggleStateFromNullableBool(newValue));
		}

		#endregion

		/// <summary>
		/// Returns the pattern requested for the element, if has been implemented.
		/// </summary>
		/// <param name="patternInterface">An enumeration value that specifies the control pattern to return.</param>
		/// <returns>
		/// An object that supports the control pattern, or null if this element does not support the pattern.
		/// </returns>
		/// <remarks>
		/// This implementation always returns this instance for <see cref="PatternInterface.Toggle"/>.
		/// </remarks>
		public override object GetPattern(PatternInterface patternInterface) {
			if (PatternInterface.Toggle == patternInterface)
				return this;
			return null;
		}

		#region IToggleProvider Members

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void IToggleProvider.Toggle() {
			ToggleSwitch owner = (ToggleSwitch)this.Owner;
			owner.OnToggle();
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		ToggleState IToggleProvider.ToggleState {
			get {
				ToggleSwitch owner = (ToggleSwitch)this.Owner;
				return ToggleStateFromNullableBool(owner.IsChecked);
			}
		}

		#endregion

	}

}
