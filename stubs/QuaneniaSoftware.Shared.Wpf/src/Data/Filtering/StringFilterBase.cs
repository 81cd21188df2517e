// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had: the base of a
// data filter that matches an item's text against a string (here: contains, ignoring case).
using System;

namespace QuaneniaSoftware.Windows.Data.Filtering {

	/// <summary>Whether a filter keeps an item.</summary>
	public enum DataFilterResult {
		Included,
		Excluded
	}

	/// <summary>A filter that keeps the items whose text contains <see cref="Value"/>.</summary>
	public abstract class StringFilterBase {

		/// <summary>The text looked for; null or empty keeps every item.</summary>
		public string Value { get; set; }

		protected DataFilterResult IncludedFilterResult {
			get { return DataFilterResult.Included; }
		}

		public abstract DataFilterResult Filter(object item, object context);

		protected bool FilterByString(string text, string value) {
			if (string.IsNullOrEmpty(value))
				return true;
			return text != null && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}
