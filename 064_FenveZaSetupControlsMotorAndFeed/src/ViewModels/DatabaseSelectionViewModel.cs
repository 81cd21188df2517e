using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Setup.Controls.MotorAndFeedback.Events;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Controls.MotorAndFeedback.ViewModels
{
	// The part's own strings, not the FenveZa.Setup.Resources namespace that 'Resources' would find first.
	using Resources = FenveZa.Setup.Controls.MotorAndFeedback.Properties.Resources;

	/// <summary>
	/// Base for searching, picking, saving and removing mechanical device entries of one view model
	/// type. Stock and Custom are kept as opposites; Manual means neither is set.
	/// </summary>
	public abstract class DatabaseSelectionViewModel<T> : PropertyChangedBase where T : EntityViewModel
	{
		public string SearchBoxText
		{
			get { return _searchBoxText; }
			set
			{
				_searchBoxText = value;
				OnPropertyChanged(nameof(SearchBoxText));
			}
		}

		public T SearchBoxItem
		{
			get { return _searchBoxItem; }
			set { _searchBoxItem = value; }
		}

		public void SubmitSelection()
		{
			if (SearchBoxItem != null)
			{
				SelectedItem = SearchBoxItem;
			}
		}

		public bool IsStock
		{
			get { return _isStock; }
			set
			{
				if (_isStock == value) return;

				_isStock = value;
				_isCustom = !_isStock;

				OnPropertyChanged(nameof(IsStock));
			}
		}

		public bool IsCustom
		{
			get { return _isCustom; }
			set
			{
				if (_isCustom == value) return;

				_isCustom = value;
				_isStock = !_isCustom;

				OnPropertyChanged(nameof(IsCustom));
			}
		}

		public bool IsManual
		{
			get { return !IsCustom && !IsStock; }
			// Clears both flags directly, so no change notification is raised for IsStock or
			// IsCustom.
			set
			{
				_isCustom = false;
				_isStock = false;
			}
		}


		public MechanicalDeviceType FilterByEntryType { get; set; }


		public event AddingEntityToDatabaseHandler AddingEntityToDatabase;
		public event SelectionChangingEventHandler SelectionChangingPreview;
		public event SelectionChangingEventHandler RequestUpdateMotorData;

		private string _validationError;
		private bool _isStock;
		private bool _isCustom;
		private IDevice _device;
		private T _searchBoxItem;
		private string _searchBoxText;

		public IDevice Device
		{
			get { return _device; }
			set { SetField(ref _device, value, nameof(Device)); }
		}

		protected abstract IEnumerable<T> AllEntityViewModels();

		private T _selectedItem;

		public T SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				// Any selection, even a cancelled one, switches the source to Manual.
				IsManual = true;
				var args = new SelectionChangingArgs(SelectedItem, value);
				// Listeners can set Cancel to veto the change; the field is only written when
				// nobody cancels.
				SelectionChangingPreview?.Invoke(this, args);

				// Check if we need to update the Motor Data Tab, if the Document Type is a Motor.
				if (!args.Cancel && SelectedItem != null && typeof(T) == typeof(MotorViewModel))
				{
					RequestUpdateMotorData?.Invoke(this, new SelectionChangingArgs(SelectedItem, value));
				}

				if (args.Cancel) return;
				SetField(ref _selectedItem, value, nameof(SelectedItem));
			}
		}

		private string _databaseOperationResultMessage;

		public string DatabaseOperationResultMessage
		{
			get { return _databaseOperationResultMessage; }
			set
			{
				SetField(ref _databaseOperationResultMessage, value, nameof(DatabaseOperationResultMessage));
				OnPropertyChanged(nameof(DatabaseOperationResultMessage));
			}
		}

		public string AssociationTitle { get; protected set; }

		public ICommand AddEntityCommand => new DelegateCommand<T>(AddEntity, CanAddEntity);
		public ICommand RemoveEntityCommand => new DelegateCommand<T>(RemoveEntity, CanRemoveEntity);

		public string ValidationError
		{
			get => _validationError;
			private set => SetField(ref _validationError, value, nameof(ValidationError));
		}

		protected MechanicalDeviceProvider DatabaseEntries => DeviceSupportProvider.MechanicalDeviceProvider;

		/// <summary>
		/// Ranking is compatible entries first, then closest edit distance between the model and
		/// the raw search term, quotes included. The current selection is always kept in the
		/// results, even when it does not match.
		/// </summary>
		public IEnumerable DoSearch(string searchTerm, int maxResults, object extraInfo)
		{
			// make enumerable of word queries, in case "quotes" are used to indicate full phrasing
			IEnumerable<string> queryWords = SplitSearchTermIntoWords(searchTerm);

			// Then, populate with filterd matches
			var finalResults = AllEntityViewModels()
				.Where(entityVm => EntityViewModelMatchesSearch(queryWords, entityVm) || entityVm.Entity == SelectedItem?.Entity)
				.OrderBy(entityVm => entityVm is { Compatible: true } ? 0 : 1) // prioritise compatiable entries
				.ThenBy(entityVm => CalculateLevenshteinDistance(entityVm.Model, searchTerm))
				.Take(maxResults);

			// If there are no query words populate with all entries, without distance ordering
			if (!queryWords.Any())
			{
				finalResults = AllEntityViewModels()
				.Where(entityVm => EntityViewModelMatchesSearch(queryWords, entityVm) || entityVm.Entity == SelectedItem?.Entity)
				.OrderBy(entityVm => entityVm is { Compatible: true } ? 0 : 1) // prioritise compatiable entries
				.Take(maxResults);
			}

			return finalResults;
		}

		/// <summary>
		/// Calculate the Levenshtein distance between two strings, this is used to "fuzzy match" our text search in the database.
		/// </summary>
		private int CalculateLevenshteinDistance(string source, string target)
		{
			if (string.IsNullOrEmpty(source))
			{
				return target.Length;
			}

			if (string.IsNullOrEmpty(target))
			{
				return source.Length;
			}

			var grid = new int[source.Length + 1, target.Length + 1];

			// initialize horisontal axis
			for (var i = 0; i <= source.Length; i++)
			{
				grid[i, 0] = i;
			}

			// initialize vertical axis
			for (var j = 0; j <= target.Length; j++)
			{
				grid[0, j] = j;
			}

			for (var i = 1; i <= source.Length; i++)
			{
				for (var j = 1; j <= target.Length; j++)
				{
					// Each cell is the cheapest of a deletion (above), an insertion (left) or a
					// match or substitution (diagonal).
					var cost = (target[j - 1] == source[i - 1]) ? 0 : 1;
					grid[i, j] = Math.Min(
						Math.Min(grid[i - 1, j] + 1, grid[i, j - 1] + 1),
						grid[i - 1, j - 1] + cost);
				}
			}

			return grid[source.Length, target.Length];
		}

		public T FindByUid(string uid)
		{
			if (string.IsNullOrEmpty(uid)) return null;

			return AllEntityViewModels().FirstOrDefault(entity => entity.Uid == uid);
		}

		/// <summary>
		/// This function checks for a match between the query words and an entity.
		///
		/// Every query word must be a case-insenstive substring of the entity view model's string representation,
		/// with all whitespace removed. When there are no query words, any entity matches.
		/// </summary>
		private bool EntityViewModelMatchesSearch(IEnumerable<string> queryWords, T entityVm)
		{
			var element = entityVm?.Entity;
			if (element == null) return false;

			// Whitespace is removed from both the entity text (here) and each query word (in
			// SplitSearchTermIntoWords), so a quoted phrase that contains a space can still match.
			var entityString = Regex.Replace(entityVm.ToString(), "\\s+", "");

			// An empty quoted phrase ("") matches everything, because IndexOf of an empty string
			// returns 0.
			var querySuccess = queryWords?.All(word => entityString.IndexOf(word, StringComparison.OrdinalIgnoreCase) != -1);
			return querySuccess ?? true;
		}

		/// <summary>
		/// Takes a string and splits it into word queries
		/// Words grouped with "" are used as full terms, useful for combining manufacturer names
		/// e.g.
		/// 	Big Motors TA50
		/// will be split into three queries "Big", "Motors" and "TA50", whereas
		/// 	"Big Motors" TA50
		/// will be split into two queries "Big Motors" and "TA50"
		/// Whitespace is then removed from each query, so the first is matched as "BigMotors".
		/// </summary>
		/// <param name="searchTerm">A string of terms to be split</param>
		private IEnumerable<string> SplitSearchTermIntoWords(string searchTerm)
		{
			// Text outside quotes lands on even indices after the split. With an unmatched quote,
			// everything after it is taken as one phrase.
			return searchTerm.Split('"')
				.Select((element, index) => index % 2 == 0 // If even index
					? element.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) // Split the item
					: new[] { element }) // Keep the entire portion that is within quotes
				.SelectMany(element => element)
				.Select(word => Regex.Replace(word, "\\s+", ""))
				.ToList();
		}

		private bool CanAddEntity(T entityVm)
		{
			return !ValidationErrors(entityVm?.Entity).Any();
		}

		private bool CanRemoveEntity(EntityViewModel entityVm)
		{
			// The selected motor should not be removed from the database!
			// This is because we are currently using it.
			if (entityVm?.Entity?.UniqueIdentifier == SelectedItem?.Uid) return false;
			// Only custom entries can be removed. Stock entries stay fixed.
			return entityVm is { Entity.IsCustom: true };
		}

		/// <summary>
		/// Adding over an entry with the same key replaces it. Any existing duplicates are removed
		/// first, so the result message reports "updated" rather than "saved".
		/// </summary>
		public void AddDatabaseEntry(IMechanicalDevice entity, string manufacturerAndModel)
		{
			if (ValidationErrors(entity).Any()) return;

			var duplicateDevices = DeviceSupportProvider.MechanicalDeviceProvider
				.ListDuplicateDevices(new[] { entity }).ToList();

			var motorWasAlreadyInTheDatabase = duplicateDevices.Any();

			DeviceSupportProvider.MechanicalDeviceProvider
				.RemoveCustomDevices(duplicateDevices);

			// The handler removes itself after its first call, so the message is set only for this
			// add. It is subscribed before AddCustomDevices, so a completion that happens
			// synchronously is still caught.
			EventHandler<DatabaseAddCompletedEventArgs> onAddCompleted = null;
			onAddCompleted =
				(sender, args) =>
				{
					DeviceSupportProvider.MechanicalDeviceProvider.OnAddCompleted -= onAddCompleted;
					DatabaseOperationResultMessage =
						manufacturerAndModel + " " + (motorWasAlreadyInTheDatabase
							? Resources.MotorDatabaseSelectionViewModel_AddEntity_updated
							: Resources.MotorDatabaseSelectionViewModel_AddEntity_saved);
				};
			DeviceSupportProvider.MechanicalDeviceProvider.OnAddCompleted += onAddCompleted;

			// Listeners are notified before the device is handed to the provider.
			AddingEntityToDatabase?.Invoke(this, new AddingEntityToDatabaseEventArgs(entity));

			DeviceSupportProvider.MechanicalDeviceProvider.AddCustomDevices(new[] { entity });
		}

		public IMechanicalDevice RetrieveDatabaseEntry(string uniqueIdentifier)
		{
			if (string.IsNullOrEmpty(uniqueIdentifier)) return null;

			return DeviceSupportProvider.MechanicalDeviceProvider.AllMotors
				.Where(m => m.UniqueIdentifier.Equals(uniqueIdentifier))
				.FirstOrDefault();
		}

		private void AddEntity(T entityVm)
		{
			AddDatabaseEntry(entityVm?.Entity, entityVm?.ManufacturerAndModel);
		}

		private void RemoveEntity(T entityVm)
		{
			if (!entityVm.Entity.IsCustom) return;

			// Nothing is removed unless the user confirms with OK. The completion handler then
			// marks the view model as removed and unsubscribes itself.
			if (ThemedMessageBox.Show(
				string.Format(Resources.RemoveQuestion, "\"" + entityVm.ManufacturerAndModel + "\""),
				Resources.RemoveTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question) ==
			    MessageBoxResult.OK)
			{
				EventHandler<DatabaseRemoveCompletedEventArgs> onRemoveCompleted = null;
				onRemoveCompleted = (sender, args) =>
				{
					DeviceSupportProvider.MechanicalDeviceProvider.OnRemoveCompleted -= onRemoveCompleted;

					entityVm.HasBeenRemoved = true;
					DatabaseOperationResultMessage = entityVm.ManufacturerAndModel + " removed";
				};
				DeviceSupportProvider.MechanicalDeviceProvider.OnRemoveCompleted += onRemoveCompleted;

				DeviceSupportProvider.MechanicalDeviceProvider.RemoveCustomDevices(new[] { entityVm.Entity });
			}
		}

		/// <summary>
		/// Besides returning the list, this stores the first error in ValidationError. Because
		/// CanAddEntity calls it, every command re-query refreshes the displayed error. A null
		/// entity yields only the null error.
		/// </summary>
		private IEnumerable<string> ValidationErrors(IMechanicalDevice entity)
		{
			var errors = new List<string>();

			if (entity == null)
			{
				errors.Add(Resources.ErrorEntityIsNull);
				return errors;
			}

			if (!entity.IsCustom) errors.Add(Resources.EntityIsNotCustom);
			if (string.IsNullOrEmpty(entity.Model)) errors.Add(Resources.ErrorModelNameBlank);

			// Check if the motor name (i.e. Manufacturer + Model) is unique, unless we have overwrite an existing motor
			if (DeviceSupportProvider.MechanicalDeviceProvider
				.ListDuplicateDevices(new[] { entity }).Where(existingEntity => !existingEntity.IsCustom).Any())
				errors.Add(Resources.ErrorKeyNotUnqiue);

			ValidationError = errors.FirstOrDefault();
			return errors;
		}
	}
}
