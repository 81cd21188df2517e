/*
 * Deprecated alias of MenuAccessor: the sealed subclass passes its parameter sequence straight to
 * the base constructor and adds nothing else.
 */
using System;
using System.Collections.Generic;
using FenveZa.Properties;
using FenveZa.Menus;

namespace FenveZa.Parameters
{
    [Obsolete("Please use MenuAccessor instead.")]
    public sealed class FileMenuAccessor : MenuAccessor
    {
        public FileMenuAccessor(IEnumerable<IParameter> parameters)
            : base(parameters)
        {
        }
    }
}
