/*
 * Exposes a DigitalLabelBase to UI Automation as a read-only value equal to the label's Text,
 * reported as the Custom control type under the owner's runtime class name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

/// <summary>
/// Represents an automation peer for a <see cref="T:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.DigitalLabelBase" />.
/// </summary>
internal class DigitalLabelBaseAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
{
	bool IValueProvider.IsReadOnly
	{
		get
		{
			return true;
		}
	}

	string IValueProvider.Value
	{
		get
		{
			DigitalLabelBase label = (DigitalLabelBase)Owner;
			return label.Text;
		}
	}

	public DigitalLabelBaseAutomationPeer(DigitalLabelBase owner)
		: base(owner)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal void RaiseValueChanged(string oldValue, string newValue)
	{
		// Only a real change raises the Value property event, so setting the same text sends
		// automation clients nothing.
		if (oldValue != newValue)
		{
			RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
		}
	}

	[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
	void IValueProvider.SetValue(string value)
	{
	}

	protected override AutomationControlType GetAutomationControlTypeCore()
	{
		return AutomationControlType.Custom;
	}

	protected override string GetClassNameCore()
	{
		return Owner.GetType().Name;
	}

	/// <summary>
	/// Returning this peer for the Value pattern lets clients reach the IValueProvider members
	/// above; every other pattern gets null.
	/// </summary>
	public override object GetPattern(PatternInterface patternInterface)
	{
		if (patternInterface == PatternInterface.Value)
		{
			return this;
		}
		return null;
	}
}
