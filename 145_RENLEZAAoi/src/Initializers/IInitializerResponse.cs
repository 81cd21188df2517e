/*
 * Reports an initializer's outcome through success and failure flags, a message and any exception.
 */
using System;

namespace RENLEZA.Aoi.Initializers
{
    public interface IInitializerResponse
    {
        bool Success { get; }
        bool Failure { get; }
        string Message { get; }
        Exception Exception { get; }
    }
}
