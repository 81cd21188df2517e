/*
 * Supplies the fallback properties panel, marked by IsFallback on its export. It applies to no
 * object, always passes validation and resets nothing. Its Category, InternalName, Title and Guid
 * throw NotImplementedException when read, so Content is the only property that returns a value.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Panels.PropertiesPanel.Strings;

namespace FenveZa.Virgo.Panels.PropertiesPanel.ViewModels
{
    [ExportPropertiesPanel(IsFallback = true)]
    public class FallbackPanelViewModel : IPropertiesPanel
    {
        #region Implementation of IPropertiesPanel

        public string Category => throw new NotImplementedException();

        public string InternalName => throw new NotImplementedException();

        public string Title => throw new NotImplementedException();

        public Guid Guid => throw new NotImplementedException();

        /// <summary>
        /// Each read creates a new FallbackPanelView.
        /// </summary>
        public object Content => new Views.FallbackPanelView();

        public bool IsApplicableForObject(object o)
        {
            return false;
        }

        public bool Validate()
        {
            return true;
        }

        public void Reset()
        {
        }

        #endregion
    }
}
