using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Pages
{
    /// <summary>
    /// The pages of a wizard in the order the user steps through them.
    /// </summary>
    public class PageCollection : Collection<IWizardPage>
    {
        public IWizardPage First
        {
            get { return this.FirstOrDefault(); }
        }

        /// <summary>
        /// Adds the page after the last one and links the two to each other.
        /// </summary>
        public void AddLinkedPage(IWizardPage page)
        {
            IWizardPage last = this.LastOrDefault();
            page.PreviousPage = last;
            page.NextPage = null;
            if (last != null)
            {
                last.NextPage = page;
            }

            Add(page);
        }

        /// <summary>
        /// Marks the pages before the current one completed, the current one current and the rest
        /// pending.
        /// </summary>
        public void UpdateProgressLocations(IWizardPage currentPage)
        {
            int currentIndex = IndexOf(currentPage);
            for (int index = 0; index < Count; index++)
            {
                this[index].Progress = index < currentIndex
                                           ? WizardPageProgress.Completed
                                           : index == currentIndex ? WizardPageProgress.Current : WizardPageProgress.Pending;
            }
        }
    }
}
