/*
 * Bindable step in a flow with a title, description, image and an optional one-based position that
 * it reads from its owning collection.
 */
using System.Collections;
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Models
{
    public class FlowItem : BindableBase
    {
        public FlowItem(
            string title,
            string description = default,
            BitmapImage image = default,
            bool suppressLocation = false)
        {
            Title = title;
            Description = description;
            Image = image;
            SuppressLocation = suppressLocation;
        }

        public IList Collection { get; internal set; }

        public string Title { get; }

        public string Description { get; }

        public BitmapImage Image { get; }

        public bool SuppressLocation { get; }

        /// <summary>
        /// The third item in its collection gives 3, and an item not found in its collection gives
        /// 0. A missing collection gives null, and so does SuppressLocation.
        /// </summary>
        public int? Location => !SuppressLocation ? Collection?.IndexOf(this) + 1 : default;
    }
}
