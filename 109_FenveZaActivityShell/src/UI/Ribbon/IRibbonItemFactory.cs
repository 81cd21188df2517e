/*
 * Factory that builds ribbon items of type T in three ways: bare, from a Command, or from a label;
 * it can also build an IRibbonItem from a control id and a parameter.
 */
using FenveZa.ActivityShell.Commands;

#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonItemFactory
    {
        #region Public Methods

        T Create<T>();

        T Create<T>(Command command);

        T Create<T>(string Label);

        IRibbonItem CreatePopulatedControl(string ControlID, object Parameter);

        #endregion
    }
}
