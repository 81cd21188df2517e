using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents the base class for a filter, which can filter based on a Boolean value.
	/// </summary>
	public abstract class BooleanFilterBase : DataFilter {

		/// <summary>
		/// Identifies the <see cref="BooleanFilterBase.Operation"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty OperationProperty = DependencyProperty.Register("Operation", typeof(BooleanFilterOperation), typeof(BooleanFilterBase), new FrameworkPropertyMetadata(BooleanFilterOperation.Equals, OnFilterChanged));

		/// <summary>
		/// Identifies the <see cref="BooleanFilterBase.Value"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(bool), typeof(BooleanFilterBase), new FrameworkPropertyMetadata(Boxes.True, OnFilterChanged));

		/// <summary>
		/// Called when any relevant filter property changes.
		/// </summary>
		private static void OnFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs args) {
			BooleanFilterBase dataFilterBase = (BooleanFilterBase)d;
			dataFilterBase.OnFilterChanged();
		}

		/// <summary>
		/// Performs the Boolean filtering operation on the specified source using the local <see cref="BooleanFilterBase.Operation"/> and <see cref="BooleanFilterBase.Value"/>.
		/// </summary>
		/// <param name="source">The value to check.</param>
		/// <returns>
		/// A <see cref="Boolean"/> that indicates whether the value does not satisfy the Boolean operation.
		/// </returns>
		protected bool Filter(bool source) {
			bool localValue = this.Value;
			switch (this.Operation) {
				case BooleanFilterOperation.Equals:
					return source != localValue;
				case BooleanFilterOperation.NotEquals:
					return source == localValue;
				case BooleanFilterOperation.And:
					if (!source)
						return true;
					return !localValue;
				case BooleanFilterOperation.Or:
					if (source)
						return false;
					return !localValue;
				case BooleanFilterOperation.Xor:
					return !(source ^ localValue);
				default:
					return false;
			}
		}

		/// <summary>
		/// Gets or sets the type of Boolean operation to apply when filtering.
		/// </summary>
		/// <value>
		/// A <see cref="BooleanFilterOperation"/> that indicates the type of Boolean operation to apply when filtering.
		/// </value>
		public BooleanFilterOperation Operation {
			get { return (BooleanFilterOperation)this.GetValue(BooleanFilterBase.OperationProperty); }
			set { this.SetValue(BooleanFilterBase.OperationProperty, value); }
		}

		/// <summary>
		/// Gets or sets the Boolean value to check.
		/// </summary>
		/// <value>
		/// The Boolean value to check.
		/// </value>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public bool Value {
			get { return (bool)this.GetValue(BooleanFilterBase.ValueProperty); }
			set { this.SetValue(BooleanFilterBase.ValueProperty, value); }
		}
	}
}
