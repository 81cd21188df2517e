namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes {

	/// <summary>Resource dictionary that defines the TreeListView luna normal color theme resources.</summary>
	public sealed class TreeListViewLunaNormalColorDictionary : QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.TreeListViewCommonDictionary {

		private static QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.TreeListViewLunaNormalColorDictionary instance = null;
	
		/// <summary>Returns an instance of the resource loader cast as the proper type.</summary>
		public static new QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.TreeListViewLunaNormalColorDictionary Instance {
			get {
                if (TreeListViewLunaNormalColorDictionary.instance == null) TreeListViewLunaNormalColorDictionary.instance = new QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.TreeListViewLunaNormalColorDictionary();
                return TreeListViewLunaNormalColorDictionary.instance;
			}
		}

		/// <summary>Gets the location of the assembly as a URI.</summary>
		public override System.Uri LocationUri {
			get {
				return new System.Uri(string.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0};component/Themes/LunaNormalColor.xaml", System.Reflection.Assembly.GetExecutingAssembly()), System.UriKind.Relative);
			}
		}

		/// <summary>Gets the theme name.</summary>
		public override string Theme {
			get {
				return QuaneniaSoftware.Windows.Themes.CommonThemeName.LunaNormalColor.ToString();
			}
		}

	}

}

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes {

	/// <summary>Resource dictionary that defines the TreeListView royale normal color theme resources.</summary>
	public sealed class TreeListViewRoyaleNormalColorDictionary : QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.TreeListViewCommonDictionary {

		private static QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.TreeListViewRoyaleNormalColorDictionary instance = null;
	
		/// <summary>Returns an instance of the resource loader cast as the proper type.</summary>
		public static new QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.TreeListViewRoyaleNormalColorDictionary Instance {
			get {
                if (TreeListViewRoyaleNormalColorDictionary.instance == null) TreeListViewRoyaleNormalColorDictionary.instance = new QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.TreeListViewRoyaleNormalColorDictionary();
                return TreeListViewRoyaleNormalColorDictionary.instance;
			}
		}

		/// <summary>Gets the location of the assembly as a URI.</summary>
		public override System.Uri LocationUri {
			get {
				return new System.Uri(string.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0};component/Themes/RoyaleNormalColor.xaml", System.Reflection.Assembly.GetExecutingAssembly()), System.UriKind.Relative);
			}
		}

		/// <summary>Gets the theme name.</summary>
		public override string Theme {
			get {
				return QuaneniaSoftware.Windows.Themes.CommonThemeName.RoyaleNormalColor.ToString();
			}
		}

	}

}

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>Represents the event data for a routed event that includes a <see cref="PropertyDataAccessor"/> property.</summary>
	public class PropertyDataAccessorRoutedEventArgs : System.Windows.RoutedEventArgs {

		/// <summary>Initializes a new instance of the <see cref="PropertyDataAccessorRoutedEventArgs"/> class.</summary>
		/// <param name="propertyDataAccessor">The <see cref="IPropertyDataAccessor"/> instance that raised this event.</param>
		public PropertyDataAccessorRoutedEventArgs(IPropertyDataAccessor propertyDataAccessor) : this(null, propertyDataAccessor) { }

		/// <summary>Initializes a new instance of the <see cref="PropertyDataAccessorRoutedEventArgs"/> class.</summary>
		/// <param name="routedEvent">An identifier that uniquely identifies a routed event.</param>
		/// <param name="propertyDataAccessor">The <see cref="IPropertyDataAccessor"/> instance that raised this event.</param>
		public PropertyDataAccessorRoutedEventArgs(System.Windows.RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor) : this(routedEvent, propertyDataAccessor, null) { }

		/// <summary>Initializes a new instance of the <see cref="PropertyDataAccessorRoutedEventArgs"/> class.</summary>
		/// <param name="routedEvent">An identifier that uniquely identifies a routed event.</param>
		/// <param name="propertyDataAccessor">The <see cref="IPropertyDataAccessor"/> instance that raised this event.</param>
		/// <param name="source">The object on which an event handler can be invoked in response to the routed event (that is, the object that is returned by the <see cref="RoutedEventArgs.Source">Source</see> property).</param>
		public PropertyDataAccessorRoutedEventArgs(System.Windows.RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, object source) : base(routedEvent, source) {
			this.PropertyDataAccessor = propertyDataAccessor;
		}

		/// <summary>Gets the <see cref="IPropertyDataAccessor"/> instance that raised the event.</summary>
		public IPropertyDataAccessor PropertyDataAccessor { get; private set; }

	}

}

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>Represents the event data for a cancelable, routed event that includes a <see cref="PropertyDataAccessorRoutedEventArgs.PropertyDataAccessor"/> property.</summary>
	public class CancelPropertyDataAccessorRoutedEventArgs : QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives.PropertyDataAccessorRoutedEventArgs {

		/// <summary>Initializes a new instance of the <see cref="CancelPropertyDataAccessorRoutedEventArgs"/> class.</summary>
		/// <param name="propertyDataAccessor">The <see cref="IPropertyDataAccessor"/> instance that raised this event.</param>
		public CancelPropertyDataAccessorRoutedEventArgs(IPropertyDataAccessor propertyDataAccessor) : base(propertyDataAccessor) { }

		/// <summary>Initializes a new instance of the <see cref="CancelPropertyDataAccessorRoutedEventArgs"/> class.</summary>
		/// <param name="routedEvent">An identifier that uniquely identifies a routed event.</param>
		/// <param name="propertyDataAccessor">The <see cref="IPropertyDataAccessor"/> instance that raised this event.</param>
		public CancelPropertyDataAccessorRoutedEventArgs(System.Windows.RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor) : base(routedEvent, propertyDataAccessor) { }

		/// <summary>Initializes a new instance of the <see cref="CancelPropertyDataAccessorRoutedEventArgs"/> class.</summary>
		/// <param name="routedEvent">An identifier that uniquely identifies a routed event.</param>
		/// <param name="propertyDataAccessor">The <see cref="IPropertyDataAccessor"/> instance that raised this event.</param>
		/// <param name="source">The object on which an event handler can be invoked in response to the routed event (that is, the object that is returned by the <see cref="RoutedEventArgs.Source">Source</see> property).</param>
		public CancelPropertyDataAccessorRoutedEventArgs(System.Windows.RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, object source) : base(routedEvent, propertyDataAccessor, source) { }

		/// <summary>Gets or sets whether to cancel the event.</summary>
		public bool Cancel { get; set; }

	}

}

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>Represents a view over a list.</summary>
	internal class DisposableListCollectionView : System.Windows.Data.ListCollectionView, System.IDisposable {

		/// <summary>Initializes a new instance of the <see cref="DisposableListCollectionView"/> class.</summary>
		/// <param name="list">The source list.</param>
		public DisposableListCollectionView(System.Collections.IList list) : base(list) { }

		/// <summary>Finalizes an instance of the <see cref="DisposableListCollectionView"/> class.</summary>
		~DisposableListCollectionView() {
			Dispose(false);
		}

		/// <summary>
		/// Releases all resources used by the <see cref="DisposableListCollectionView"/> object.
		/// </summary>
		/// <overloads>
		/// <summary>
		/// Releases all resources used by the <see cref="DisposableListCollectionView"/> object.
		/// </summary>
		/// <remarks>
		/// <para>Call <see cref="Dispose()">Dispose</see> when you are finished using the <see cref="DisposableListCollectionView"/>. The <see cref="Dispose()">Dispose</see> method leaves the
		///  <see cref="DisposableListCollectionView"/> in an unusable state. After calling <see cref="Dispose()">Dispose</see>, you must release all references to the <see cref="DisposableListCollectionView"/> so the garbage
		///  collector can reclaim the memory that the <see cref="DisposableListCollectionView"/> was occupying.</para>
		/// </remarks>
		/// </overloads>
		public void Dispose() {
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>Releases the resources used by this <see cref="DisposableListCollectionView"/> object.</summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing) {
			System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged = this.SourceCollection as System.Collections.Specialized.INotifyCollectionChanged;
			if (notifyCollectionChanged == null) return;
			notifyCollectionChanged.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.OnCollectionChanged);
		}

	}

}

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>Represents metadata information passed when generating data items, editor items, and other properties needed by the <see cref="PropertyGenerator"/> class.</summary>
	internal class PropertyGeneratorMetadata {

		/// <summary>Gets or sets whether attached properties should be browsable.</summary>
		public bool AreAttachedPropertiesBrowsable { get; set; }

		/// <summary>Gets or sets whether inherited properties should be browsable.</summary>
		public bool? AreInheritedPropertiesBrowsable { get; set; }

		/// <summary>Gets or sets the list of attributes that can be used for browsing.</summary>
		public System.Collections.Generic.IEnumerable<System.Attribute> BrowsableAttributes { get; set; }

		/// <summary>Gets or sets the collection display mode.</summary>
		public PropertyGridCollectionDisplayMode CollectionDisplayMode { get; set; }

		/// <summary>Gets or sets the data factory to use.</summary>
		public IDataFactory DataFactory { get; set; }

		/// <summary>Gets or sets the property expandability.</summary>
		public PropertyGridPropertyExpandability PropertyExpandability { get; set; }

	}

}

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>Contains a helper class to parse property category names.</summary>
	public static class CategoryParser {

		private static System.Text.RegularExpressions.Regex regex;

		/// <summary>Determines whether the specified category name matches a list of category parts.</summary>
		/// <param name="categoryName">The string to compare.</param>
		/// <param name="categoryParts">The category parts.</param>
		/// <returns>
		/// <see langword="true"/> if the category name matches the list of category parts; otherwise, <see langword="false"/>.
		/// </returns>
		public static bool AreEqual(string categoryName, System.Collections.Generic.IList<string> categoryParts) {
			if ((categoryName == null) && (categoryParts == null)) return true;
			if ((categoryParts == null) || (categoryName == null)) return false;

			System.Collections.Generic.IEnumerator<string> enumerator = null;

			try {
				int index = 0;
				string value = null;
				
				enumerator = CategoryParser.Parse(categoryName).GetEnumerator();
				while (enumerator.MoveNext()) {
					value = enumerator.Current;
					if (index >= categoryParts.Count) return false;
					if (string.Compare(value, categoryParts[index++], System.StringComparison.CurrentCulture) != 0) return false;
				}

				return (index == categoryParts.Count);
			} finally {
				if (enumerator != null) enumerator.Dispose();
			} 
		}

		/// <summary>Parses a category name and returns all potential sub-strings in an enumerable collection.</summary>
		/// <param name="text">The category name to parse.</param>
		/// <returns>An <see cref="System.Collections.Generic.IEnumerable{String}"/> instance.</returns>
		public static System.Collections.Generic.IEnumerable<string> Parse(string text) {
			System.Text.RegularExpressions.MatchCollection matches = regex.Matches(text);
			if (matches.Count == 0) {
				yield return text;
				yield break;
			}

			foreach (System.Text.RegularExpressions.Match match in matches) {
				if (!match.Success) continue;
				if (match.Groups.Count != 2) continue;

				string lastValue = match.Groups[1].Value.Trim();
				if (!string.IsNullOrEmpty(lastValue)) yield return lastValue;
			}
		}

		/// <summary>Initializes the <see cref="CategoryParser"/> type.</summary>
		static CategoryParser() {
			regex = new System.Text.RegularExpressions.Regex(@"(?<=^|\.)(?<part>[^\.\[\]]+|\[.+\])(?=\.|$)", System.Text.RegularExpressions.RegexOptions.ExplicitCapture);
		}

	}

}

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>
	/// Provides a class that handles the <see cref="System.Windows.WeakEventManager"/> implementation for
	/// the <see cref="IDataAccessorNotifier"/> events.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Notifier")]
	public class DataAccessorNotifierEventManager : System.Windows.WeakEventManager {

		/// <summary>Prevents a default instance of a <see cref="DataAccessorNotifierEventManager"/> object.</summary>
		private DataAccessorNotifierEventManager() {
		}

		/// <summary>Returns the current <see cref="DataAccessorNotifierEventManager"/> instance.</summary>
		private static DataAccessorNotifierEventManager CurrentManager {
			get {
				System.Type type = typeof(DataAccessorNotifierEventManager);
				DataAccessorNotifierEventManager manager = GetCurrentManager(type) as DataAccessorNotifierEventManager;
				
				// Create the instance if it does not exist
				if (manager == null) {
					manager = new DataAccessorNotifierEventManager();
					SetCurrentManager(type, manager);
				}

				return manager;
			}
		}
		
		/// <summary>Handles events from the centralized event table and distributes the events.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void OnNotify(object sender, System.Windows.RoutedEventArgs e) {
			this.DeliverEvent(sender, e);
		}

		/// <summary>Adds the event listener to this type.</summary>
		public static void AddListener(IDataAccessorNotifier source, System.Windows.IWeakEventListener listener) {
			CurrentManager.ProtectedAddListener(source, listener);
		}

		/// <summary>Removes the event listener from this type.</summary>
		public static void RemoveListener(IDataAccessorNotifier source, System.Windows.IWeakEventListener listener) {
			CurrentManager.ProtectedRemoveListener(source, listener);
		}

		/// <summary>Begins listening for the event on the specified source.</summary>
		/// <param name="source">The source to listen to.</param>
		protected override void StartListening(object source) {
			IDataAccessorNotifier item = (IDataAccessorNotifier)source;
			item.Notify += new System.Windows.RoutedEventHandler(this.OnNotify);
		}

		/// <summary>Stops listening for the event on the specified source.</summary>
		/// <param name="source">The source to stop listening to.</param>
		protected override void StopListening(object source) {
			IDataAccessorNotifier item = (IDataAccessorNotifier)source;
			item.Notify -= new System.Windows.RoutedEventHandler(this.OnNotify);
		}

	}

}
