using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Core;
using FenveZa.Services.UI.Workspace;

namespace FenveZa.Virgo.Panels.PropertiesPanel
{
    /// <summary>
    /// The properties panel's content: the first exported properties panel that applies to the current selection,
    /// else the fallback panel (none when there is no fallback); it follows the selection as it changes.
    /// </summary>
    internal class PropertiesHostControl : ContentControl
    {
        [ImportMany]
        private IEnumerable<Lazy<IPropertiesPanel, IPropertiesPanelExportView>> _panels;

        [Import(AllowDefault = true)]
        private ISelectionManager _selectionManager;

        public PropertiesHostControl()
        {
            IoC.SatisfyImports(this);
            if (_selectionManager != null)
            {
                _selectionManager.SelectionChanged += (sender, args) => ShowPanelFor(_selectionManager.CurrentSelection);
                ShowPanelFor(_selectionManager.CurrentSelection);
            }
        }

        /// <summary>
        /// Every panel forgets its last object first; a panel takes the selection when it applies to it.
        /// </summary>
        private void ShowPanelFor(object selection)
        {
            var panels = _panels.Where(p => !p.Metadata.IsFallback).ToList();
            panels.ForEach(p => p.Value.Reset());
            var panel = panels.FirstOrDefault(p => p.Value.IsApplicableForObject(selection))
                        ?? _panels.FirstOrDefault(p => p.Metadata.IsFallback);
            Content = panel?.Value.Content;
        }
    }
}
