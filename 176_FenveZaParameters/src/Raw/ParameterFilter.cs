using System;

namespace FenveZa.Parameters.Raw
{
    /// <summary>
    /// None is 0xFFFF, not 0, so it has every low bit set including Cloneable and NonDefault; test
    /// flags with care.
    /// </summary>
    [Flags]
    public enum ParameterFilter
    {
        /// <summary>
        /// No parameters are filtered 
        /// </summary>
        None = 0xFFFF,

        /// <summary>
        /// Only cloneable parameters (cloneable = 1) are returned. The default is to return all parameters.
        /// </summary>
        Cloneable = 0x0001,

        /// <summary>
        /// Only non-default parameters are returned. Default is all parameters.
        /// </summary>
        NonDefault = 0x0002,

        /// <summary>
        /// Menu zero parameters are included (inserted into the parameter file). Default is not to include menu zero.
        /// </summary>
        IncludeMenuZero = 0x0040,

        /// <summary>
        /// Parameters that are not downloadable are included (inserted into the parameter file).
        /// These parameters are marked with a 'NoDownload'.
        /// </summary>
        /// <remarks>
        /// Default is not to include NoDownload.
        /// </remarks>
        IncludeNoDownload = 0x0080,

        /// <summary>
        /// Parameters that are not visible are included (inserted into the parameter file).
        /// These parameters are normally hidden from the user, as they are information parameters (so
        /// you can't change them). They are marked with Format="NV".
        /// </summary>
        /// <remarks>
        /// Default is not to include NonVisible.
        /// </remarks>
        IncludeNonVisible = 0x0100,

        /// <summary>
        /// Bit 0x0200; no documented meaning beyond its name.
        /// </summary>
        IncludeNonZeroReadOnly = 0x0200,
        // Names the transfer manager's parameter download (FenveZa.Services.Transfer.TransferManager) uses;
        // this version's filter does not act on No_0_59x and No_Common.
        Default = Cloneable,
        No_0_59x = 0x0400,
        No_Common = 0x0800,
        // Names the media card manager (FenveZa.Connect.Views.MediaCard) uses; this version's filter does not act on them.
        SystemParameters = 0x1000,
        StandardSettableParameters = 0x2000
    }
}
