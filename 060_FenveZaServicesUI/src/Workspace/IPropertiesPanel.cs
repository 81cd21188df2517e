/*
 * A properties page with a category, names, a GUID and content. It checks whether it applies to an
 * object, and it can validate and reset.
 */
using System;

namespace FenveZa.Services.UI.Workspace
{
    public interface IPropertiesPanel
    {
        string Category { get; }
        string InternalName { get; }
        string Title { get; }
        Guid Guid { get; }
        object Content { get; }

        bool IsApplicableForObject(object o); // to select.
        bool Validate(); // to save.
        void Reset();
    }
}
