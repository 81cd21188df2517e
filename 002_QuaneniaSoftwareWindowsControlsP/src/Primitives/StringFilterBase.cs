using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>A base class for filters that test a string taken from a data accessor against <see cref="Value"/>.</summary>
	public abstract class StringFilterBase : DataFilter {

		/// <summary>Identifies the <see cref="Value"/> dependency property.</summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(StringFilterBase), new FrameworkPropertyMetadata(null, OnFilterChanged));

		private static void OnFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs args) {
			StringFilterBase dataFilterBase = (StringFilterBase)d;
			dataFilterBase.OnFilterChanged();
		}

		/// <summary>Returns whether <paramref name="source"/> is filtered out: true when it does not contain <see cref="Value"/> (case ignored).</summary>
		/// <param name="source">The string taken from the data accessor.</param>
		protected bool Filter(string source) {
			string localValue = this.Value;
			if (string.IsNullOrEmpty(localValue))
				return false;
			if (source == null)
				return true;
			return source.IndexOf(localValue, StringComparison.CurrentCultureIgnoreCase) < 0;
		}

		/// <summary>Gets or sets the text the source string must contain; null or empty filters nothing out.</summary>
		public string Value {
			get { return (string)this.GetValue(StringFilterBase.ValueProperty); }
			set { this.SetValue(StringFilterBase.ValueProperty, value); }
		}
	}
}
