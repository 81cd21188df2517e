/*
 * Declares the members shared by advanced jobs: a read-only ActiveDescription, an event that pairs
 * with it, and a settable independent-file flag.
 */
using System;

namespace FenveZa.Services.Transfer
{
    public interface IAdvancedTransferJob
    {
        event EventHandler ActiveDescriptionChanged;

        bool UsesIndependentParameterFile { get; set; }

        string ActiveDescription { get; }
    }
}
