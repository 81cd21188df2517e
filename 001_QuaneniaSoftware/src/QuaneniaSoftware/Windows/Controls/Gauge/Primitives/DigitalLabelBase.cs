using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Serves as the base class for digital labels: <see cref="Text"/> is drawn one character per cell, the cells
	/// sharing the width equally; a separator (see <see cref="IsSeparator"/>) takes a half-width cell.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class DigitalLabelBase : FrameworkElement {

		/// <summary>Identifies the DimmedBrush dependency property.</summary>
		public static readonly DependencyProperty DimmedBrushProperty = DependencyProperty.Register("DimmedBrush", typeof(Brush), typeof(DigitalLabelBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the Foreground dependency property.</summary>
		public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(DigitalLabelBase), new FrameworkPropertyMetadata(Brushes.Red, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the LedOpacity dependency property.</summary>
		public static readonly DependencyProperty LedOpacityProperty = DependencyProperty.Register("LedOpacity", typeof(double), typeof(DigitalLabelBase), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the Text dependency property.</summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DigitalLabelBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnTextPropertyChanged));

		private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			DigitalLabelBaseAutomationPeer peer = UIElementAutomationPeer.FromElement((UIElement)d) as DigitalLabelBaseAutomationPeer;
			if (peer != null)
				peer.RaiseValueChanged((string)e.OldValue, (string)e.NewValue);
		}

		/// <summary>Draws one character within <paramref name="bounds"/>.</summary>
		protected abstract void DrawCharacter(DrawingContext drawingContext, Rect bounds, char character);

		/// <summary>Returns whether the character is a separator, drawn in a half-width cell.</summary>
		protected virtual bool IsSeparator(char character) {
			return false;
		}

		protected override AutomationPeer OnCreateAutomationPeer() {
			return new DigitalLabelBaseAutomationPeer(this);
		}

		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			string text = this.Text;
			if (!string.IsNullOrEmpty(text)) {
				double units = 0d;
				foreach (char character in text)
					units += this.IsSeparator(character) ? 0.5d : 1d;

				double unitWidth = this.ActualWidth / units;
				double left = 0d;
				foreach (char character in text) {
					double width = this.IsSeparator(character) ? unitWidth / 2d : unitWidth;
					this.DrawCharacter(drawingContext, new Rect(left, 0d, width, this.ActualHeight), character);
					left += width;
				}
			}

			base.OnRender(drawingContext);
		}

		/// <summary>Gets or sets the brush of the unlit segments or dots; null draws none.</summary>
		public Brush DimmedBrush {
			get { return (Brush)this.GetValue(DimmedBrushProperty); }
			set { this.SetValue(DimmedBrushProperty, value); }
		}

		/// <summary>Gets or sets the brush of the lit segments or dots.</summary>
		public Brush Foreground {
			get { return (Brush)this.GetValue(ForegroundProperty); }
			set { this.SetValue(ForegroundProperty, value); }
		}

		/// <summary>Gets or sets the opacity of the lit segments or dots.</summary>
		public double LedOpacity {
			get { return (double)this.GetValue(LedOpacityProperty); }
			set { this.SetValue(LedOpacityProperty, value); }
		}

		/// <summary>Gets or sets the text shown.</summary>
		public string Text {
			get { return (string)this.GetValue(TextProperty); }
			set { this.SetValue(TextProperty, value); }
		}
	}
}
