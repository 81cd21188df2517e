/*
 * Result contract for initializers: success and failure flags, a message and an exception.
 */
using System;

namespace FenveZa.GuidedSetup.Shared.Initializers
{
    public interface IInitializerResponse
    {
        bool Success { get; }

        bool Failure { get; }

        string Message { get; }

        Exception Exception { get; }
    }
}
