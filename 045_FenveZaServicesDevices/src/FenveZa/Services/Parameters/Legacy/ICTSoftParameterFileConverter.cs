/*
 * Loads a legacy parameter file for a target drive, reports a ParameterFileStatus, and exposes the
 * converted file separately.
 */
using FenveZa.Parameters;
using FenveZa.Devices;

namespace FenveZa.Services.Parameters.Legacy
{
   public interface ICTSoftParameterFileConverter
   {
      ParameterFileStatus LoadAndConvertLegacyParameterFile(string file, IDrive targetDrive);

      IParameterFile ConvertedParameterFile
      {
         get;
      }
   }
}
