/*
 * A mutable collection of drive sources that adds one event, IncludedSourceCountChanged, for
 * listeners to subscribe to.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FenveZa.Virgo.ProjectActivity.Drives.ImportSources
{
    public interface IDriveSourceCollection : ICollection<IDriveSource>
    {
        event EventHandler IncludedSourceCountChanged;
    }
}
