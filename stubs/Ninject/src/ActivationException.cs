// Stand-in for Ninject, written for this project: thrown when a request cannot be resolved.
using System;

namespace Ninject
{
    public class ActivationException : Exception
    {
        public ActivationException(string message)
            : base(message)
        {
        }
    }
}
