/*
 * Flags naming the kinds of change found in a transfer; each is its own bit, so several can be
 * combined.
 */
using System;

namespace FenveZa.Parameters.Raw.Par
{
    [Flags]
    public enum TransferWarnings
    {
        RatingChange = 1,

        CurrentScalingChange = 2,

        Option1Change = 4,

        Option2Change = 8,

        Option3Change = 16,

        Option4Change = 32,

        DerivativeChange = 64
    }
}
