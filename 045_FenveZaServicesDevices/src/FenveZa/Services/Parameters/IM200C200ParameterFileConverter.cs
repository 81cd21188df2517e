using System;
using FenveZa.Parameters;
using FenveZa.Devices;

namespace FenveZa.Services.Parameters
{
   /// <summary>
   /// Converts a parameter file into one that fits the target drive.
   /// </summary>
   public interface IM200C200ParameterFileConverter
   {
      /// <summary>
      /// Perform the conversion
      /// </summary>
      /// <returns>The converted file object</returns>
      IParameterFile Convert(IParameterFile file, IDrive targetDrive);
   }
}
