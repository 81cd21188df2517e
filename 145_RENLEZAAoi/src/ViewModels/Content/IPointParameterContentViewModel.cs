/*
 * Places a parameter content group at a WPF point, the form in which diagram content holds its
 * parameters.
 */
namespace RENLEZA.Aoi.ViewModels.Content
{
	using System.Windows;

	public interface IPointParameterContentViewModel
	{
		IParameterContentViewModel Parameter { get; }

		Point Point { get; }
	}
}
