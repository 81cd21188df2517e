/*
 * Converts a legacy parameter file for a target drive in two stages: a legacy XML reader writes a
 * converted file and supplies drive metadata, then a ParConverter dialog shows the reader's errors
 * for the user to review. The converted file path is kept in a field shared between the two
 * members. ConvertedParameterFile reloads that path on each read, so it yields a file only after a
 * conversion has set the path.
 */
#region Using directives
using System.ComponentModel.Composition;
using System;
using FenveZa.Parameters;
using FenveZa.Devices;

using FenveZa.Services.Parameters.Legacy;
using FenveZa.Services.Devices;
using FenveZa.Services.Parameters.SPParameterFileConverter.Views;
#endregion
namespace FenveZa.Services.Parameters.SPParameterFileConverter
{
  [Export(typeof(ICTSoftParameterFileConverter))]
  public class LegacyParameterFileConverter : ICTSoftParameterFileConverter
  {
    /// <summary>
    /// Stays empty until ConvertLegacyFile assigns it through its out parameter; null or empty
    /// makes ConvertedParameterFile return null.
    /// </summary>
    private string _convertedFile = "";

    public IParameterFile ConvertedParameterFile
    {
          get
          {
            if (!String.IsNullOrEmpty(_convertedFile))
            {
              ParameterFile convertedParameterFile = new ParameterFile();
              // Each get builds and loads a new ParameterFile, so every read returns a separate
              // instance; any status other than Ok gives null.
              ParameterFileStatus result = convertedParameterFile.Load(_convertedFile);
              if (result == ParameterFileStatus.Ok) 
                return convertedParameterFile;
              return null;
            }            
                return null;
          }
    }
    
  #region public methods section

     /// <returns>返回转换结果状态</returns>
    public ParameterFileStatus LoadAndConvertLegacyParameterFile (string file, IDrive targetDrive)
    {
      LegacyParameterFileXml legacyParemterFileXml = new LegacyParameterFileXml(file,false,targetDrive);

      // The out argument overwrites _convertedFile here, even when a non-Ok status then returns
      // early.
      ParameterFileStatus res = legacyParemterFileXml.ConvertLegacyFile(out  _convertedFile, targetDrive);
      if (res != ParameterFileStatus.Ok)
      {
        return res;
      }       
      // A null or empty current value falls back to "0".
      string driveCurrent = String.IsNullOrEmpty(legacyParemterFileXml.DriveCurrent)?"0":legacyParemterFileXml.DriveCurrent;
      ParConverter conv = new ParConverter()
      {
        DecimalSeparator = legacyParemterFileXml.DecimalSeparator, 
        OutputParfile = _convertedFile,
          DriveType =legacyParemterFileXml.SourceDriveType,
          DriveMode = legacyParemterFileXml.DriveMode,
          DriveName = legacyParemterFileXml.DriveName,
          DriveRegion = legacyParemterFileXml.DriveRegion,
          DriveVoltage=     legacyParemterFileXml.DriveVoltage,
          DriveCurrent= driveCurrent,
          TextFileName=legacyParemterFileXml.TextFileName,
          MultiOption=legacyParemterFileXml.MultiOption,
      };
      // The grid receives the reader's error list and both Gt8 value sets.
      conv.SetErrorGrid(legacyParemterFileXml.Errors, legacyParemterFileXml.Gt8Values, legacyParemterFileXml.Gt8ExValues);
      var ret = conv.ShowDialog();
      // A false dialog result maps to MatchingIssue; otherwise the method reports Ok.
      if (ret == false)
      {
        return ParameterFileStatus.MatchingIssue;
      }
      return ParameterFileStatus.Ok;
    }      

  #endregion

  }
}
