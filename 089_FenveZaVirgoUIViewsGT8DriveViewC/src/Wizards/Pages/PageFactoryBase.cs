/*
 * Subclasses supply pages through AddPages; CreatePages then copies them in order into a new
 * collection with AddLinkedPage, initialising each page right after it is linked.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Pages
{
  public abstract class PageFactoryBase
  {
    protected abstract void AddPages(PageCollection pages);

    public PageCollection CreatePages()
    {
      var pages = new PageCollection();
      AddPages(pages);

      var linkedPages = new PageCollection();
      foreach (var page in pages)
      {
        linkedPages.AddLinkedPage(page);
        page.Initialise();
      }

      return linkedPages;
    }
  }
}
