using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Resources {
    public class LocalResources:ResourceDictionary {

        private bool _contentLoaded;

        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/FenveZa.Virgo.UI.Views.GT8.MotorisedPot;component/resources/localresources.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
    }
}
