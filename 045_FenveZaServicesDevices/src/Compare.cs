using System;

namespace FenveZa.Services.Devices
{
   /// <summary>
   /// Category of an item that differs between two compared objects.
   /// </summary>
   public enum CompareCategory
   {
      /// <summary>
      /// Each member has an explicit value, so existing numbers should stay fixed when members are
      /// added.
      /// </summary>
      Mode = 0,
      Region = 1,
      Model = 2,
      Version = 3,
      Slot = 4,
      Caption = 5,
      Default = 6,
      Maximum = 7,
      Minimum = 8,
      Family = 9,
      Product = 10,
      Name = 11,
      Number = 12,
      Identifier = 13,
      MenuNumber = 14,
      ParamNumber = 15,
      IsParameterPointer = 16,
      Keypad = 17,
      ToolTip = 18,
      Help = 19,
      Value = 20,
      Time = 21,
      Writeable = 22,
      Readable = 23,
      Protected = 24,
      Visible = 25,
      Cloneable = 26,
      RatingDepedent = 27,
      NoDefault = 28,
      VariableRange = 29,
      Mnemonic = 30,
      Destination = 31,
      NoDownload = 32,
      Filtered = 33,
      PseudoReadOnly = 34,
      DisplayFormat = 35,
      Precision = 36,
      Count = 37,
      Type = 38,
      UpdateRate = 39,
      RequestedUpdateRate = 40,
      UnitId = 41,
      UnitSymbol = 42,
      UnitToolTip = 43,
      MnemonicCaption = 44,
      MnemonicToolTip = 45,
      MnemonicHelp = 46,
      MnemonicCaptionList = 47,
      MnemonicToolTipList = 48,
      MnemonicHelpList = 49,
      Groups = 50,
      Relationships = 51,
      Image = 52,
      MetaData = 53,
      ModifiedByUser = 54,
      ParentMenu = 55,
      Owner = 56,
      Mask = 57,
      Size = 58,
      Signed = 59,
      SlotOption = 60
   }

   /// <summary>
   /// Compare restriction defines what needs to match.
   /// </summary>
   public enum CompareRestrictions
   {
      /// <summary>
      /// Full match. Device family, model etc must all match
      /// </summary>
      FullMatch = 0,
      /// <summary>
      /// No restriction. Any device may be compared, but sometimes this may cause errors
      /// </summary>
      None = 1,
      /// <summary>
      /// Device family type must match.
      /// </summary>
      Family = 2,
      /// <summary>
      /// Auto detect what to compare - eg compare servo to servo, rfc to rfc, servo to fixed.
      /// </summary>
      AutoDetect = 3
   }

   /// <summary>
   /// Additional options when comparing devices.
   /// </summary>
   [Flags]
   public enum CompareOptions
   {
      /// <summary>
      /// Default options for the compare method
      /// </summary>
      None = 0x0001,

      /// <summary>
      /// Skip copying menu zero
      /// </summary>
      SkipMenuZero = 0x0002,

      /// <summary>
      /// Ignore the mnemonic titles for parameters when comparing. Only the values or 
      /// visibility will be compared - including combinations thereof.
      /// The values/visibility will still be 'matched' ie stored in the same parameters 
      /// on target drive as the source drive.
      /// </summary>
      SuppressMnemonicCaption = 0x0004,

      /// <summary>
      /// 0x000A is SkipMenuZero (0x0002) plus 0x0008, which no named member covers, so it also sets
      /// the SkipMenuZero bit.
      /// </summary>
      ParameterCompare = 0x000A,

      /// <summary>
      /// With None being 0x0001 rather than zero, "no options" is a set bit; a check for zero will
      /// not detect it.
      /// </summary>
      CompareToDefaults = 0x0010

   }

   /// <summary>
   /// Result of performing a comparison on two drives.
   /// </summary>
   public enum CompareResults
   {
      /// <summary>
      /// Compare was successful
      /// </summary>
      Ok = 0,
      /// <summary>
      /// Compare failed because drives could not be compared for eg a servo vs RFC.
      /// </summary>
      DeviceMismatch = 1,
      /// <summary>
      /// Compare failed because slots did not match
      /// </summary>
      SlotMismatch = 2,
      /// <summary>
      /// Generic failure
      /// </summary>
      Failed = 3
   }
}
