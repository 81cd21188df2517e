/*
 * Holds one search hit's link and display title as settable properties.
 */
using System;

namespace FenveZa.ActivityShell.UI.ViewModels
{
    public class SearchResultViewModel
    {
        public Uri Uri { get; set; }

        public string Title { get; set; }
    }
}
