using System;
using System.ComponentModel.Composition;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Exports a drive view as an <see cref="IView"/> under its view id, which is how the MEF view
    /// provider asks for it (GetExport&lt;IView&gt;(viewId)).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportDriveViewAttribute : ExportAttribute
    {
        public ExportDriveViewAttribute(string viewId)
            : base(viewId, typeof(IView))
        {
        }
    }
}
