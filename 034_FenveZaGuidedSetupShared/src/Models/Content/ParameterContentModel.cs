namespace FenveZa.GuidedSetup.Shared.Models.Content
{
	#region Usings

	using System.Collections.Generic;
	using FenveZa.GuidedSetup.Shared.Models.Io;
	using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
	using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

	#endregion

	/// <summary>
	/// Content with a <see cref="IParameterContentModel.Parameters"/>
	/// </summary>
	public sealed class ParameterContentModel : IParameterContentModel
	{		/// <summary>
		/// Default constructor. It will override the null with a default instance to avoid the error null.
		/// </summary>
		public ParameterContentModel()
		{
			// Parameters starts as an empty list, so code that enumerates it does not fail before
			// it is set. Assigning null later is still possible.
			Parameters = new List<IParameterModel>();
		}

		/// <summary>
		/// See <see cref="IParameterContentModel.Title"/>
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// See <see cref="IParameterContentModel.Description"/>
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// See <see cref="IParameterContentModel"/>
		/// </summary>
		public IEnumerable<IParameterModel> Parameters { get; set; }

		/// <summary>
		/// <see cref="IParameterContentModel.ContextHelp"/>
		/// </summary>
		public IContextHelpModel ContextHelp { get; set; }
	}
}
