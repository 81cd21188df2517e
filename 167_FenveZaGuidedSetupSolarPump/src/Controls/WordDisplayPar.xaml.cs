/*
 * A WPF user control whose code-behind only loads its XAML and declares no properties of its own.
 */
using System.Windows.Controls;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Controls
{
    public partial class WordDisplayPar : UserControl
    {
        public WordDisplayPar()
        {
            InitializeComponent();
        }
    }
}
