using System;

using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Parameters
{
	/// <summary>
	/// Responsible identifying, accessing and instantiating parameters.
	/// </summary>
	internal class ParameterFactory : ParameterFactoryBase
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="ParameterFactory"/> class.
		/// </summary>
		/// <param name="mainViewModel">The main view model.</param>
		public ParameterFactory(DriveViewModelBase mainViewModel) : base(mainViewModel, true)
		{
		}

		/// <summary>
		/// Instantiate evaluators and load specified parameters.
		/// </summary>
		/// <param name="parameterName">The parameter mnemonic.</param>
		/// <returns>
		/// The parameter.
		/// </returns>
		public IToolParameter CreateParameter(string parameterName)
		{
			// Every parameter the factory creates is a live TripLogParameter over the view's data.
			Func<string, IToolParameter> createParameter = name => new TripLogParameter(name, ViewData);
			// The base factory decides when the delegate runs; a result that is not an
			// IToolParameter comes back as null.
			return CreateParameter(parameterName, createParameter) as IToolParameter;
		}
	}
}
