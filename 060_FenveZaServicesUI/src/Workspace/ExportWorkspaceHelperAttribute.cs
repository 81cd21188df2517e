using System;
using System.ComponentModel.Composition;

namespace FenveZa.Services.UI.Workspace
{
    /// <summary>
    /// Exports a class as an <see cref="IWorkspaceHelper"/> under the name of the workspace it helps
    /// (e.g. "Workspace.Project.Helper"); that workspace imports its helpers by this name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportWorkspaceHelperAttribute : ExportAttribute
    {
        public ExportWorkspaceHelperAttribute(string contractName)
            : base(contractName, typeof(IWorkspaceHelper))
        {
        }
    }
}
