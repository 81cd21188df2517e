using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Resources {

    [Export(typeof(ResourceDictionary))]
    public class ExportedResources:ResourceDictionary {

        private bool _contentLoaded;

        public ExportedResources() {
            InitializeComponent();
        }

        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/FenveZa.Virgo.UI.Views.GT8.MotorisedPot;component/resources/exportedresources.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
    }
}
