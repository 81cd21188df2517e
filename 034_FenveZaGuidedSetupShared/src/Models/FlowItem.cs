/*
 * A titled flow step with an optional description and image that reports its one-based position in
 * the list that owns it.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using System;
using System.Collections;
using System.Windows.Media.Imaging;

namespace FenveZa.GuidedSetup.Shared.Models
{
    public class FlowItem(string title, string description = null, BitmapImage image = null,
        bool suppressLocation = false) : BindableBase
    {
        public IList Collection { get; internal set; }

        public string Title { get; } = title;

        public string Description { get; } = description;

        public BitmapImage Image { get; } = image;

        public bool SuppressLocation { get; } = suppressLocation;

        /// <summary>
        /// An item at index 0 of its Collection gives Location 1. A missing Collection or a
        /// suppressed location gives null. An item not found in its Collection gives 0, since
        /// IndexOf returns -1.
        /// </summary>
        public int? Location => SuppressLocation ? new int?() : Collection?.IndexOf(this) + 1;
    }
}
