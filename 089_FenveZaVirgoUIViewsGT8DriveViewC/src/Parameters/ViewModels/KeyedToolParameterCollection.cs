/*
 * Stores keyed parameters indexed by their enum key, so adding a second item with an existing key
 * throws. The view can fire value-changed for every item or reload every cached one from the
 * drive.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.ViewModels
{
    public class KeyedToolParameterCollection : KeyedCollection<Enum, IKeyedToolParameter>
    {
        protected override Enum GetKeyForItem(IKeyedToolParameter item)
        {
            return item.ParameterKey;
        }

        public void RaiseParameterValueChanged()
        {
            foreach(var item in this)
            {
                item.RaiseParameterValueChanged();
            }
        }

        public void RefreshLocalValue()
        {
            // Items that are not CachedKeyedToolParameter are skipped.
            foreach (var item in this.OfType<CachedKeyedToolParameter>())
            {
                item.RefreshCachedValue();
            }
        }
    }
}
