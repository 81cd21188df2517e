/*
 * Wraps one mechanical device for display and search, exposing its manufacturer, model and
 * identifier, and carrying optional add and remove commands plus flags a list can bind to.
 */
using System.Windows.Input;
using FenveZa.Mechanical;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Controls.MotorAndFeedback.ViewModels
{
	public abstract class EntityViewModel : PropertyChangedBase
	{
		private string _manufacturerAndModel;
		private bool _hasBeenRemoved;
		private IMechanicalDevice _entity;

		protected EntityViewModel(IMechanicalDevice entity, ICommand addCommand = null, ICommand removeCommand = null)
		{
			Entity = entity;
			AddCommand = addCommand;
			RemoveCommand = removeCommand;
		}

		public IMechanicalDevice Entity
		{
			get { return _entity; }
			private set { SetField(ref _entity, value, nameof(Entity)); }
		}

		public string Manufacturer => Entity?.Manufacturer;
		public string Model => Entity?.Model;

		/// <summary>
		/// Built on first read and then kept; with a null entity it trims to an empty string, and a
		/// null manufacturer with model "X1" gives " X1", trimmed to "X1".
		/// </summary>
		public string ManufacturerAndModel =>
			_manufacturerAndModel ?? (_manufacturerAndModel = (Manufacturer + " " + Model).Trim());

		public string Uid => Entity?.UniqueIdentifier;

		public bool Compatible { get; set; }

		public ICommand AddCommand { get; }
		public ICommand RemoveCommand { get; }

		public bool HasBeenRemoved
		{
			get { return _hasBeenRemoved; }
			set { SetField(ref _hasBeenRemoved, value, nameof(HasBeenRemoved)); }
		}
	}
}
