/*
 * Exposes the project tree's selected object and selects a sibling of a given slot.
 */
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Commands;

namespace FenveZa.Virgo.ProjectActivity.Tree
{
    public interface IProjectTreeSelectionManager
    {
        #region Properties

        object SelectedDataObject { get; }

        #endregion

        #region Methods

        void SelectSiblingSlot(ISlot slot);
        #endregion
    }
}
