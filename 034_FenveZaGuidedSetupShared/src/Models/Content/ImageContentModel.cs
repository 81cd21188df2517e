namespace FenveZa.GuidedSetup.Shared.Models.Content
{
	#region Using directives

	using System.Windows.Media.Imaging;

	#endregion

	/// <summary>
	/// Implementation of <see cref="IImageContentModel"/>
	/// </summary>
	public sealed class ImageContentModel : IImageContentModel
	{
		/// <summary>
		/// <see cref="IImageContentModel.Title"/>
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// <see cref="IImageContentModel.Description"/>
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// <see cref="IImageContentModel.ImageDiagram"/>
		/// </summary>
		public BitmapImage ImageDiagram { get; set; }

		/// <summary>
		/// <see cref="IImageContentModel.HelpId"/>
		/// </summary>
		public string HelpId { get; set; }

		/// <summary>
		/// <see cref="IImageContentModel.ImageLegend"/>
		/// </summary>
		public string ImageLegend { get; set; }
	}
}
