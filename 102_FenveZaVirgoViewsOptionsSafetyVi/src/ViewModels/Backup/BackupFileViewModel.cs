// ReSharper disable StyleCop.SA1121
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Backup
{
	using System.Windows.Input;
	using FenveZa.Parameters;

	/// <summary>
	/// Pairs a backup parameter file with a delete command for one entry in a backup list; both are
	/// fixed at construction.
	/// </summary>
	public class BackupFileViewModel
	{
		public ParameterFile ParameterFile { get; }

		public ICommand DeleteCommand { get; }
		
		public BackupFileViewModel(ParameterFile parameterFile, ICommand deleteCommand)
		{
			ParameterFile = parameterFile;
			DeleteCommand = deleteCommand;
		}
	}
}
