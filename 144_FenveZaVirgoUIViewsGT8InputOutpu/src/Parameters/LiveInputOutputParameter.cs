/*
 * Exposes a named parameter from the given data as a live tool parameter, adding nothing beyond
 * its base class.
 */
using System.ComponentModel.Composition;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;

namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Parameters
{
    public class LiveInputOutputParameter : LiveToolParameter
    {
        /// <summary>
        /// Internal constructor, so only this assembly can create instances.
        /// </summary>
        internal LiveInputOutputParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {

        }
    }
}
