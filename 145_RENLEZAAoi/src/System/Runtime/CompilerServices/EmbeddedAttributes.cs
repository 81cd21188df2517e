namespace System.Runtime.CompilerServices
{
    // This class is needed to compile with .NET 4.0
    //  It enables 'readonly' to be used on properties
    sealed class IsReadOnlyAttribute : Attribute
    {
    }
}

namespace Microsoft.CodeAnalysis
{
    using System;

    // Only required to compile in .NET 4.0
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
