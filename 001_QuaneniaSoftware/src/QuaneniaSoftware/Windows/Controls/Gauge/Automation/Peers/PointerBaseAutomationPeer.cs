using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers
{

	/// <summary>
	/// Represents the UI Automation class for a <see cref="PointerBase"/> control.
	/// </summary>
	public class PointerBaseAutomationPeer : FrameworkElementAutomationPeer, IRangeValueProvider
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="PointerBaseAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner <see cref="PointerBase"/> control.</param>
		/// <remarks>
		/// It is not recommended that you explicitly call this constructor from your code unless it is from a peer factory since the UI Automation system needs to create matching peers for various UI Automation purposes.
		/// </remarks>
		public PointerBaseAutomationPeer(PointerBase owner) : base(owner) {
		}

		/// <summary>
		/// Raises the maximum property changed event.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RaiseMaximumPropertyChanged(double oldValue, double newValue) {
			if (oldValue != newValue)
				this.RaisePropertyChangedEvent(RangeValuePatternIdentifiers.MaximumProperty, oldValue, newValue);
		}

		/// <summary>
		/// Raises the minimum property changed event.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RaiseMinimumPropertyChanged(double oldValue, double newValue) {
			if (oldValue != newValue)
				this.RaisePropertyChangedEvent(RangeValuePatternIdentifiers.MinimumProperty, oldValue, newValue);
		}

		/// <summary>
		/// Raises the value property changed event.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RaiseValuePropertyChanged(double oldValue, double newValue) {
			if (oldValue != newValue)
				this.RaisePropertyChangedEvent(RangeValuePatternIdentifiers.ValueProperty, oldValue, newValue);
		}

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

		/// <summary>
		/// Returns the pattern requested for the element, if has been implemented.
		/// </summary>
		/// <param name="patternInterface">An enumeration value that specifies the control pattern to return.</param>
		/// <returns>
		/// An object that supports the control pattern, or null if this element does not support the pattern.
		/// </returns>
		/// <remarks>
		/// This implementation always returns this instance for <see cref="PatternInterface.RangeValue"/>.
		/// </remarks>
		public override object GetPattern(PatternInterface patternInterface) {
			if (PatternInterface.RangeValue == patternInterface)
				return this;
			return null;
		}

		#region IRangeValueProvider Members

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		bool IRangeValueProvider.IsReadOnly {
			get { return true; }
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double IRangeValueProvider.LargeChange {
			get { return Double.NaN; }
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double IRangeValueProvider.Maximum {
			get {
				PointerBase owner = (PointerBase)this.Owner;
				return owner.Maximum;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double IRangeValueProvider.Minimum {
			get {
				PointerBase owner = (PointerBase)this.Owner;
				return owner.Minimum;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void IRangeValueProvider.SetValue(double value) {
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double IRangeValueProvider.SmallChange {
			get { return Double.NaN; }
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double IRangeValueProvider.Value {
			get {
				PointerBase owner = (PointerBase)this.Owner;
				return owner.Value;
			}
		}

		#endregion

	}

}
