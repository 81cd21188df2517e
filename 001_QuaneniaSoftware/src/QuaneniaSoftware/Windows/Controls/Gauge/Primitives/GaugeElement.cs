using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Serves as the base class for gauge elements.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class GaugeElement : FrameworkElement, ILogicalParent, IVisualParent {
		
		#region Static Fields
		
		/// <summary>Identifies the ZIndex attached dependency property.</summary>
		public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(GaugeElement), new FrameworkPropertyMetadata(0, OnZIndexPropertyChanged));
		
		#endregion
		
		#region Fields
		
		// Collection fields
		private VisualCollection visualChildren;
		#endregion
		
		#region Constructors/Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="GaugeElement"/> class.
		/// </summary>
		protected GaugeElement() {
			this.visualChildren = new VisualCollection(this);
		}
		
		#endregion
		
		#region Methods

		private static void OnZIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			UIElement element = d as UIElement;
			if (element == null)
				return;

			if (e.OldValue.Equals(e.NewValue))
				return;

			GaugeElement parent = VisualTreeHelper.GetParent(element) as GaugeElement;
			if (parent == null)
				return;

			parent.MoveVisualChild(element);
		}

		private void InvalidateLayout() {
			this.InvalidateArrange();
			this.InvalidateMeasure();
			this.InvalidateVisual();
			this.UpdateLayout();
		}

		private void MoveVisualChild(Visual child) {
			if (child == null)
				return;
			((IVisualParent)this).RemoveVisualChild(child);
			((IVisualParent)this).AddVisualChild(child);
		}
	
		#region Explicit IVisualParent Methods
		
		void QuaneniaSoftware.Windows.ILogicalParent.AddLogicalChild(object child) {
			this.AddLogicalChild(child);
		}

		void QuaneniaSoftware.Windows.ILogicalParent.RemoveLogicalChild(object child) {
			this.RemoveLogicalChild(child);
		}

		void QuaneniaSoftware.Windows.Media.IVisualParent.AddVisualChild(Visual child) {
			int index = -1;
			int myZIndex = 0;
			UIElement element = child as UIElement;
			if (element != null)
				myZIndex = GaugeElement.GetZIndex(element);

			// Determine where to insert
			int count = this.VisualChildren.Count;
			for (int i = 0; i < count; i++) {
				int itemZIndex = 0;
				element = this.VisualChildren[i] as UIElement;
				if (element != null)
					itemZIndex = GaugeElement.GetZIndex(element);

				// Found where to insert
				if (itemZIndex > myZIndex) {
					index = i;
					break;
				}
			}

			if (index < 0)
				this.VisualChildren.Add(child);
			else
				this.VisualChildren.Insert(index, child);

			this.InvalidateLayout();
		}

		void IVisualParent.RemoveVisualChild(Visual child) {
			this.VisualChildren.Remove(child);
			this.InvalidateLayout();
		}

		#endregion
		
		#region Protected

		/// <summary>Returns the visual child at the specified index position.</summary>
		/// <param name="index">The zero-based index position of the visual child.</param>
		/// <returns>The visual child at the specified <paramref name="index"/>.</returns>
		protected override Visual GetVisualChild(int index) {
			if (index >= 0) {
				if (index < this.VisualChildren.Count)
					return this.VisualChildren[index];
			}
			throw new ArgumentOutOfRangeException("index");
		}

		#endregion
				
		#region Public

		/// <summary>Gets the ZIndex attached property for the specified element.</summary>
		/// <param name="element">The element for which to retrieve the ZIndex attached property.</param>
		/// <returns>A <see cref="Int32"/>.</returns>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static int GetZIndex(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (int)element.GetValue(GaugeElement.ZIndexProperty);
		}

		/// <summary>Sets the ZIndex attached property for the specified element.</summary>
		/// <param name="element">The element for which to set the ZIndex attached property.</param>
		/// <param name="value">The attached property value to set.</param>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static void SetZIndex(UIElement element, int value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(GaugeElement.ZIndexProperty, value);
		}

		#endregion
		
		#endregion
		
		#region Properties
		
		#region Protected
		
		/// <summary>
		/// Gets a collection of child visuals.
		/// </summary>
		/// <value>A <see cref="VisualCollection"/>.</value>
		protected virtual VisualCollection VisualChildren {
			get { return this.visualChildren; }
		}
		
		/// <summary>
		/// Gets the number of visual child elements within this element.
		/// </summary>
		/// <value>An <see cref="int"/> representing the number of visual child elements for this element.</value>
		protected override int VisualChildrenCount {
			get { return this.VisualChildren.Count; }
		}
		
		/// <summary>Gets or sets the ZIndex attached property for the element.</summary>
		/// <value>
		/// A <see cref="Int32"/>.
		/// The default value is <c>0</c>.
		/// </value>
		public int ZIndex {
			get { return (int)this.GetValue(ZIndexProperty); }
			set { this.SetValue(ZIndexProperty, value); }
		}
		
		#endregion

		#endregion
	}
}
