using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels
{
    /// <summary>
    /// View model representation for a HomepageSection.
    /// </summary>
    public class HomepageSectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public String Title { get; set; }

        public String SectionID { get; }

        public Object AdditionalContent { get; internal set; }

        public Orientation Orientation { get; internal set; }

        public ObservableCollection<object> Items { get; internal set; } = new ObservableCollection<object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="HomepageSectionViewModel"/> class.
        /// </summary>
        /// <param name="sectionId">The identifier.</param>
        public HomepageSectionViewModel(String sectionId)
        {
            this.SectionID = sectionId;
        }

        /// <summary>
        /// Determines whether [contains] [the specified object].
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if [contains] [the specified object]; otherwise, <c>false</c>.
        /// </returns>
        public Boolean Contains(Object obj)
        {
            if (this.AdditionalContent == obj)
            {
                return true;
            }

            if (Items?.Contains(obj) ?? false)
            {
                return true;
            }

            // Items that are not wrapped widgets are skipped here, so a match is found either
            // directly in Items or through a wrapper's Widget, never by comparing wrappers to one
            // another.
            var itm = Items?.OfType<SectionWidgetViewModel>();
            if (itm != null)
            {
                // Comparison is by reference, so an IView counts as contained only when this exact
                // instance is held by a wrapper.
                return itm.Any(wrapper => wrapper.Widget == obj);
            }

            return false;
        }

        /// <summary>
        /// Removes the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        public void Remove(Object obj)
        {
            // The Contains check lets a missing object fall through without closing or disposing
            // anything.
            if (this.Contains(obj))
            {
                // AdditionalContent is checked first, so an object held both there and in Items is
                // removed only from AdditionalContent on this call.
                if (this.AdditionalContent == obj)
                {
                    OptionHomepageViewModelBase.CloseAndDispose(this.AdditionalContent);
                    this.AdditionalContent = null;
                }
                else
                {
                    // Removing from the ObservableCollection while enumerating it is only sound
                    // because each branch breaks straight after the removal; without the break the
                    // next iteration would throw.
                    foreach (var item in this.Items)
                    {
                        if (item == obj)
                        {
                            OptionHomepageViewModelBase.CloseAndDispose(item);
                            this.Items.Remove(item);

                            break;
                        }

                        // For a wrapped widget the widget itself is closed and disposed, while the
                        // wrapper is the entry that comes out of Items.
                        if (item is SectionWidgetViewModel model && model.Widget == obj)
                        {
                            var widgetContentModel = model;
                            
                            OptionHomepageViewModelBase.CloseAndDispose(widgetContentModel.Widget);
                            this.Items.Remove(widgetContentModel);

                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Defines a wrapper for a widget such that it can be registered as a <see cref="HomepageSectionViewModel"/> content.
    /// The widget itself may otherwise conflict with the view model created internally to wrap the IView.DataContext.
    /// </summary>
    public class SectionWidgetViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor; it may be null, in which case WidgetInfo is also null.
        /// </summary>
        public IView Widget { get; }
        
        public IViewInfo WidgetInfo => Widget?.ViewInfo;

        public SectionWidgetViewModel(IView widget)
        {
            this.Widget = widget;
        }
    }
}
