/*
 * Deprecated, sealed alias of ParameterAccessor whose only constructor forwards the given
 * parameter list to the base unchanged.
 */
using FenveZa.Menus;
using FenveZa.Properties;
using System;
using System.Collections.Generic;

namespace FenveZa.Parameters
{
    [Obsolete("Please use ParameterAccessor instead.")]
    public sealed class FileParameterAccessor : ParameterAccessor
    {
        public FileParameterAccessor(List<IParameter> pars)
            : base(pars)
        {
        }
    }
}
