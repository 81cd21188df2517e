using System;
using System.ComponentModel;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>Serves as the base class for scales: the bar along which its tick sets are laid out.</summary>
	[DesignTimeVisible(false)]
	public abstract class ScaleBase : GaugeScaleElement {

		/// <summary>Identifies the BarExtent attached dependency property, inherited by the scale's elements.</summary>
		public static readonly DependencyProperty BarExtentProperty = DependencyProperty.RegisterAttached("BarExtent", typeof(Unit), typeof(ScaleBase), new FrameworkPropertyMetadata(Unit.Percentage(100d), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits), Unit.ValidateIsPositive);

		/// <summary>Identifies the IsBarVisible dependency property.</summary>
		public static readonly DependencyProperty IsBarVisibleProperty = DependencyProperty.Register("IsBarVisible", typeof(bool), typeof(ScaleBase), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Gets or sets the length of the scale bar.</summary>
		public Unit BarExtent {
			get { return (Unit)this.GetValue(BarExtentProperty); }
			set { this.SetValue(BarExtentProperty, value); }
		}

		/// <summary>Gets or sets whether the scale bar is drawn.</summary>
		public bool IsBarVisible {
			get { return (bool)this.GetValue(IsBarVisibleProperty); }
			set { this.SetValue(IsBarVisibleProperty, value); }
		}

		/// <summary>Gets the BarExtent attached property of the specified element.</summary>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Unit GetBarExtent(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (Unit)obj.GetValue(BarExtentProperty);
		}

		/// <summary>Sets the BarExtent attached property of the specified element.</summary>
		public static void SetBarExtent(DependencyObject obj, Unit value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(BarExtentProperty, value);
		}

		/// <summary>Returns a <see cref="ScaleBaseAutomationPeer"/>.</summary>
		protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer() {
			return new ScaleBaseAutomationPeer(this);
		}
	}
}
