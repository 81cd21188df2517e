/*
 * Code-behind for the WPF progress control. Its constructor only calls InitializeComponent, which
 * loads the XAML part of this partial class, so no state is set in this file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;
using System.Windows.Media.Animation;


namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Views
{
    public partial class ProgressView : UserControl 
    {

        
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
