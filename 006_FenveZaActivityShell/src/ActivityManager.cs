/*
 * Gathers activity implementations discovered through MEF composition and exposes them sorted by
 * ordinal, building the list once on first read. Each lazy export is created and initialised, and
 * only those that do not throw are kept. The first kept activity serves as the default, so
 * composition must fill the imported collection before either property is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using FenveZa.ActivityShell.Application.Activities;

namespace FenveZa.ActivityShell
{
    /// <summary>
    /// extension point for activities. Uses MEF for discovering activities.
    /// </summary>

    [Export]
    [Export(typeof(IActivityManager))]
    internal class ActivityManager : IActivityManager
    {
        #region Members

        /// <summary>
        /// Set by MEF composition; CacheActivities enumerates it and needs it to be non-null.
        /// </summary>
        [ImportMany]
        private List<Lazy<IActivity, IExportActivityMetadataView>> _importedActivities;
        
        /// <summary>
        /// Stays null until the first property read, then holds only successfully initialised
        /// activities.
        /// </summary>
        private List<IActivity> _activities;

        #endregion Members

        #region Constructors

        public ActivityManager()
        {
        }
        
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Caches the imported activities
        /// </summary>
        public IEnumerable<IActivity> Activities
        {
            get
            {
                if (_activities == null)
                {
                    CacheActivities();
                }

                return _activities;
            }
        }

        /// <summary>
        /// Gets the default activity on startup
        /// </summary>
        public IActivity DefaultActivity
        {
            get
            {
                if (_activities == null)
                {
                    CacheActivities();
                }

                // Empty when nothing was imported or every activity threw, giving a null default.
                if (_activities.Count > 0)
                {
                    return _activities[0];
                }
                return null;
            }
        }

        #endregion

        #region Activities configuration

        protected void CacheActivities()
        {
            _activities = new List<IActivity>();

            // The sort is stable, so with ordinals 2, 1 and 1 the two ordinal-1 activities come
            // first in import order.
            foreach (var lazyItem in _importedActivities.OrderBy(lazyItem => lazyItem.Metadata.Ordinal))
            {
                // A throw from creating or initialising an activity skips just that activity.
                try
                {
                    // Initializes the activity if it uses the lazy load pattern
                    lazyItem.Value.Initialise();

                    _activities.Add(lazyItem.Value);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion Activities configuration
    }
}
