using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Parameters;

using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewModels
{
	/// <summary>
	/// View Model to display the drive's trip log.
	/// </summary>
	[ExportDriveView("Virgo.UI.Views.GT8.TripLogView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class TripLogViewModel : LiveMainViewModel
	{
		/// <summary>
		/// The command manager.
		/// </summary>
		[Import]
		private ICommandManager _commandManager;

		/// <summary>
		/// Parameter which identifies the last requested trip.
		/// </summary>
		private IToolParameter _userTripParameter;

		/// <summary>
		/// Backing command for clearing the trips.
		/// </summary>
		private ICommand _clearTripsCommand;

		/// <summary>
		/// The logger.
		/// </summary>
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Gets the ClearTrips command.
		/// </summary>
		public ICommand ClearTripsCommand
		{
			get
			{
				// Created lazily and cached, so bindings always get the same command instance and
				// its CanExecute query stays tied to one object.
				return _clearTripsCommand ?? (_clearTripsCommand = new DelegateCommand(ClearTrips, CanClearTrips));
			}
		}

		/// <summary>
		/// Gets the device status parameter.
		/// </summary>
		public IToolParameter DriveStatusParameter { get; private set; }

		/// <summary>
		/// Gets the trips.
		/// </summary>
		public IEnumerable<TripItem> Trips { get; private set; }

		/// <summary>
		/// Gets the ResetCommand
		/// </summary>
		public Command ResetCommand { get; private set; }

		/// <summary>
		/// Dispose of this instance.
		/// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Trips is only assigned in InitialiseMain, so this loop relies on initialisation
            // having run before Dispose.
            foreach (TripItem trip in Trips)
            {
                trip.Dispose();
            }
       }

		/// <summary>
		/// Initialise the main aspects of this instance.
		/// </summary>
		protected override void InitialiseMain()
		{
			ParameterFactory parameterFactory = new ParameterFactory(this);
			DriveStatusParameter = parameterFactory.CreateParameter("DriveStatus");
			_userTripParameter = parameterFactory.CreateParameter("UserTrip");

			// The reset command is looked up before the trips are built, and it stays null if no
			// command is named ResetDeviceCommand.
			PopulateResetDeviceCommand();
			Trips = CreateTrips(parameterFactory, ViewDevice.Classifier != null && ViewDevice.Classifier.IsOneOf(Products.Helium));
		}

		private static IEnumerable<TripItem> CreateTrips(ParameterFactory parameterFactory, bool isHelium)
		{
			List<TripItem> trips = new List<TripItem>();
			// Exactly ten trip items are built, numbered 1 to 10, matching the ten-entry trip log.
			for (int number = 1; number <= 10; number++)
			{
				// Helium drives keep only an error code per trip; the others its code, sub-code, date and time.
				TripItem trip = isHelium ? new TripItemHelium(number) : new TripItemDefault(number);
				trip.Initialise(parameterFactory);
				trips.Add(trip);
			}

			return trips;
		}

		private void PopulateResetDeviceCommand()
		{
			foreach (Command command in _commandManager.GetAvailableCommands(typeof(Services.Devices.DeviceControlCommand)))
			{
				string name = command.Name;
				// When several commands share this name, the last match wins.
				if (name == "ResetDeviceCommand")
				{
					ResetCommand = command;
				}
			}
		}

		/// <summary>
		/// Clears the trips.
		/// </summary>
		private void ClearTrips()
		{
			Logger.Info("Clearing all trips");
			// Clearing the log resets the device first, then writes 255 to UserTrip, keeping the
			// parameter's current precision.
			ViewDevice.Reset();
			_userTripParameter.SetValue(new PValue(255, _userTripParameter.Value.Precision));
		}

		/// <summary>
		/// Determines whether this instance [can clear trips].
		/// </summary>
		/// <returns>A bool stating whether ClearTrips can be executed</returns>
		private bool CanClearTrips()
		{
			return IsDriveOnline();
		}

		/// <summary>
		/// Determines whether the drive is online.
		/// </summary>
		/// <returns>A bool stating whether the drive is online</returns>
		private bool IsDriveOnline()
		{
			// The drive counts as online only when its values come from a comms provider, so an
			// offline or file-backed device disables Clear Trips.
			return ViewDevice != null && ViewDevice.ValueProvider is ICommsValueProvider;
		}
	}
}
