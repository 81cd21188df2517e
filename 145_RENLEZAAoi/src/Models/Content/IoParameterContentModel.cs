namespace RENLEZA.Aoi.Models.Content
{
	#region Using's

	using System.Collections.Generic;
	using RENLEZA.Aoi.Models.Io;
	using RENLEZA.Aoi.ContextHelp;

	#endregion

	/// <summary>
	/// Implementation of <see cref="IIoParameterContentModel"/>
	/// </summary>
	public sealed class IoParameterContentModel : IIoParameterContentModel
	{
		/// <summary>
		/// The only way to create the model is through the Builder, and the values cannot change
		/// after Build.
		/// </summary>
		private IoParameterContentModel(Builder builder)
		{
			Title = builder.Title;
			Description = builder.Description;
			// The builder's list is stored by reference, so later changes to that list show up in
			// this model.
			IoParameters = builder.IoParameters;
			ContextHelp = builder.ContextHelp;
		}

		/// <summary>
		/// <see cref="IIoParameterContentModel.Title"/>
		/// </summary>
		public string Title { get; }

		/// <summary>
		/// <see cref="IIoParameterContentModel.Description"/>
		/// </summary>
		public string Description { get; }

		/// <summary>
		/// <see cref="IIoParameterContentModel.IoParameters"/> 
		/// </summary>
		public IList<IIoParameterModel> IoParameters { get; }

		/// <summary>
		/// <see cref="IParameterContentModel.ContextHelp"/>
		/// </summary>
		public IContextHelpModel ContextHelp { get; }

		/// <summary>
		/// Builder that helps to create <see cref="IoParameterContentModel"/> instructions
		/// </summary>
		public class Builder
		{
			/// <summary>
			/// <see cref="IIoParameterContentModel.Title"/>
			/// </summary>
			public string Title { get; set; }

			/// <summary>
			/// <see cref="IIoParameterContentModel.Description"/>
			/// </summary>
			public string Description { get; set; }

			/// <summary>
			/// <see cref="IIoParameterContentModel.IoParameters"/>
			/// </summary>
			public IList<IIoParameterModel> IoParameters { get; set; }

			/// <summary>
			/// <see cref="IParameterContentModel.ContextHelp"/>
			/// </summary>
			public IContextHelpModel ContextHelp { get; set; }

			/// <summary>
			/// Creates an <see cref="IoParameterContentModel"/> instruction from this builder values
			/// </summary>
			/// <returns>Created <see cref="IoParameterContentModel"/> instruction</returns>
			public IIoParameterContentModel Build()
			{
				// Every call creates a new model from the builder's current values; values that
				// were not set stay null.
				return new IoParameterContentModel(this);
			}
		}
	}
}
