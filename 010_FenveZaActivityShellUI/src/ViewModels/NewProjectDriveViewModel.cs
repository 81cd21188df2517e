/*
 * Exposes one new-project drive option for WPF binding, with its fixed id, title, images and
 * command and a filterable view of its classifiers. Setting DriveClassifiersFilter installs
 * DriveClassifierFilterFunc on the classifiers' default collection view, and that view then shows
 * only the entries the predicate accepts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using FenveZa.ActivityShell.UI.Commands;
using FenveZa.Devices;
using FenveZa.JetBrains.Annotations;

namespace FenveZa.ActivityShell.UI.ViewModels
{
    public class NewProjectDriveViewModel
    {
        public NewProjectDriveViewModel(string id, string title, Uri imageLarge, Uri imageSmall, ButtonCommand command, IEnumerable<IClassifier> classifiers)
        {
            Id = id;
            Title = title;
            this.ImageLarge = imageLarge;
            this.ImageSmall = imageSmall;
            this.Command = command;
            // The default view is shared by every binding to the same source collection, so they
            // all see this filter.
            DriveClassifiers = CollectionViewSource.GetDefaultView(classifiers);
        }

        [NotNull]
        public string Id { get; }

        [NotNull]
        public string Title { get; }

        public Uri ImageLarge { get; }

        public Uri ImageSmall { get; }

        public ButtonCommand Command { get; }

        private string _driveClassifiersFilter;
        public string DriveClassifiersFilter
        {
            get => _driveClassifiersFilter;
            set
            {
                if (_driveClassifiersFilter != value)
                {
                    // Setting Filter makes the view re-run the predicate. The cast expects a
                    // ListCollectionView, which is what a list source yields.
                    _driveClassifiersFilter = value;
                    ((ListCollectionView)DriveClassifiers).Filter = DriveClassifierFilterFunc;
                }
            }
        }

        public ICollectionView DriveClassifiers { get; }

        private bool DriveClassifierFilterFunc(object obj)
        {
            if (string.IsNullOrEmpty(DriveClassifiersFilter))
            {
                // No filter to apply, so return all.
                return true;
            }

            if (obj is IClassifier candidate)
            {
                // The match is against this drive's Title, not the candidate's. With the title
                // "Local Disk" and the filter "disk", every classifier passes.
                if (System.Globalization.CultureInfo.CurrentCulture.CompareInfo.IndexOf(this.Title, DriveClassifiersFilter, System.Globalization.CompareOptions.IgnoreCase) >= 0)
                {
                    // Filter on display name.
                    return true;
                }
                // This is a case-insensitive substring test in the current culture, so "usb"
                // matches "USB Stick".
                if (System.Globalization.CultureInfo.CurrentCulture.CompareInfo.IndexOf(candidate.DeviceName, DriveClassifiersFilter, System.Globalization.CompareOptions.IgnoreCase) >= 0)
                {
                    // Filter on device name.
                    return true;
                }
            }

            // Once a filter is set, non-classifier items are hidden.
            return false;
        }
    }
}
