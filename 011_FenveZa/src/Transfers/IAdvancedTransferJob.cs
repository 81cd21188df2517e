/*
 * Base contract for advanced jobs, giving an active description text and an event when it changes.
 */
using System;

namespace FenveZa.Transfers
{
    public interface IAdvancedTransferJob
    {
        event EventHandler ActiveDescriptionChanged;
        bool UsesIndependentParameterFile { get; set; }
        string ActiveDescription { get; }
    }
}
