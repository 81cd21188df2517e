using System.ComponentModel;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Services.TransferManager.UI.ViewModels
{
	/// <summary>
	///     This class provides some properties for validation
	/// </summary>
	public abstract class AdvancedTransferConfigViewModel : ViewModelBase, IDataErrorInfo
	{
		private bool _usesIndependentParameterFiles;
		private bool _isValid;
		/// <summary>
		/// Returns the error text for one bound property, shown by the screen.
		/// </summary>
		public abstract string this[string columnName] { get; }

		/// <summary>
		///     Executes a new validation
		/// </summary>
		protected abstract void Revalidate();

		/// <summary>
		///     Whether the configuration to be generated should only uses parameters
		///     files and not command files
		/// </summary>
		public bool UsesIndependentParameterFiles
		{
			get { return _usesIndependentParameterFiles; }
			set
			{
				// Equal values return early, so no change notification or revalidation happens
				// when a binding writes back the same value.
				if (_usesIndependentParameterFiles != value)
				{
					_usesIndependentParameterFiles = value;
					RaisePropertyChanged(() => UsesIndependentParameterFiles);
					// Raised before revalidating, so bound views see the new mode first;
					// Revalidate then checks the other settings against it.
					Revalidate();
				}
			}
		}
		/// <summary>
		///     It indicates whether some information is wrong or not during the validation
		/// </summary>
		public bool IsValid
		{
			get { return _isValid; }
			set
			{
				if (_isValid != value)
				{
					_isValid = value;
					RaisePropertyChanged(() => IsValid);
				}
			}
		}
		/// <summary>
		///     A string with the error information, empty otherwise
		/// </summary>
		public string Error { get; private set; }

		/// <summary>
		///     Checks whether a file path is null, empty or only white space
		/// </summary>
		protected static bool IsPathEmpty(string filePath)
		{
			// The null check comes first because Trim on null would throw; a path of only spaces
			// trims to empty and counts as empty.
			return filePath == null || string.IsNullOrEmpty(filePath.Trim());
		}
	}
}
