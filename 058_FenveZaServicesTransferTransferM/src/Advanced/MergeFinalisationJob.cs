/*
 * Shared base for jobs that finish a drive transfer by merging a temporary parameter file. It
 * keeps the drive transfer data and that file for subclasses and always reports a null device and
 * the Download direction. The constructor composes the instance through the MEF container, so
 * derived jobs get their [Import] fields filled.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Transfers;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
  internal abstract class MergeFinalisationJob : TransferFinalisationJob
  {
    private readonly DriveTransferData _driveTransferData;
    private readonly IParameterFile _tempParameterFile;

    [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1110:OpeningParenthesisMustBeOnDeclarationLine", Justification = "Style remains unchanged.")]
    protected MergeFinalisationJob(DriveTransferData driveTransferData, IParameterFile tempParameterFile)
      : base(null, TransferDirection.Download)
    {
      _driveTransferData = driveTransferData;
      _tempParameterFile = tempParameterFile;

      AttributedModelServices.SatisfyImportsOnce(SystemInstances.MEFContainer, this);
    }

    protected DriveTransferData DriveTransferData
    {
      get
      {
        return _driveTransferData;
      }
    }

    protected IParameterFile TempParameterFile
    {
      get
      {
        return _tempParameterFile;
      }
    }

    public override void Dispose()
    {
      base.Dispose();

      // The transfer data is owned and disposed here; the temporary parameter file is not.
      if (_driveTransferData != null)
      {
        _driveTransferData.Dispose();
      }
    }
  }
}
