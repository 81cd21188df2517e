namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Views
{
    public partial class BlockDiagramWinFormsHost
    {
        /// <summary>The block-diagram ActiveX control (AxValsaLia wrapper), created in InitializeComponent.</summary>
        private AxValsaLia.AxSelleTix axSelleTix1;
    }
}
