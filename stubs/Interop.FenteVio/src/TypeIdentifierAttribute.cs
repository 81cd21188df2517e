// Stand-in: the interop declarations built here came from an assembly that embedded them
// ([TypeIdentifier] marks embedded interop types, which other assemblies cannot see). This
// attribute of the same name in the FenteVio namespace is the one those declarations bind to, so
// they are built as ordinary public types of this stand-in interop assembly.
namespace FenteVio
{
    [System.AttributeUsage(System.AttributeTargets.Interface | System.AttributeTargets.Enum | System.AttributeTargets.Struct | System.AttributeTargets.Delegate)]
    internal sealed class TypeIdentifierAttribute : System.Attribute
    {
        public TypeIdentifierAttribute()
        {
        }

        public TypeIdentifierAttribute(string scope, string identifier)
        {
        }
    }
}
