/*
 * Describes one language, either a keypad slot or a selectable culture, as a bindable view model.
 * It derives the display name, tooltip and a 16-character keypad name from the stored culture, and
 * falls back to an explicit name or LCID when these are set. KeypadInfo fills the slot fields
 * while reading a keypad; IsSelected raises change notification so that views can track which slot
 * is chosen for programming.
 */
using System;
using System.Globalization;
using System.Resources;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.KeypadTool.Strings;
using FenveZa.KeypadSupport;

namespace FenveZa.Connect.Views.KeypadTool.Keypad
{
    public sealed class LanguageInfo : ViewModelBase
    {
        #region Private fields
        private bool _isSelected;
        private string _name;
        private int _lcid;
        #endregion Private fields

        #region Constructors
        public LanguageInfo()
        {
            IsAvailable = true;
            // A SlotIndex of -1 marks an entry that is not tied to a keypad slot.
            SlotIndex = -1;
        }

        public LanguageInfo(int slot)
        {
            IsAvailable = true;
            SlotIndex = slot;
        }

        public LanguageInfo(CultureInfo culture)
        {
            Culture = culture;
            IsAvailable = true;
            SlotIndex = -1;
        }
        #endregion Constructors

        #region Public properties
        /// <summary>
        /// Gets or sets Culture.
        /// </summary>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Gets or sets LCID.
        /// </summary>
        public int LCID
        {
            get
            {
                // A stored LCID of zero or less defers to the culture's LCID, or 0 without one, so
                // assigning 0 does not hide the culture's value.
                if (_lcid <= 0)
                {
                    return Culture?.LCID ?? 0;
                }
                
                return _lcid;
            }
            set { _lcid = value; }
        }

        /// <summary>
        /// Gets the name
        /// </summary>
        public string Name
        {
            get
            {
                // An explicitly set name always wins over the name derived from the culture.
                if (!string.IsNullOrEmpty(_name))
                    return _name;

                if (Culture != null)
                {
                    // A specific culture is shown through its parent neutral culture, and a
                    // neutral culture, whose parent is invariant, is shown as itself, in the form
                    // "English (Native)", e.g. "German (Deutsch)".
                    CultureInfo cultureToUse = Culture.Parent.Equals(System.Globalization.CultureInfo.InvariantCulture) 
                        ? Culture 
                        : Culture.Parent; 

                    return string.Format("{0} ({1})", cultureToUse.EnglishName, cultureToUse.NativeName);
                }

                return Strings.SR.EmptyLanguageSlot;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets the SlotIndex.
        /// </summary>
        public int SlotIndex { get; private set; }

        /// <summary>
        /// Gets or sets IsAvailable.
        /// </summary>
        public bool IsAvailable { get; set; }

        /// <summary>
        /// Gets or sets InUse.
        /// </summary>
        public bool InUse { get; set; }

        public bool IsProgrammable { get; set; }

        public bool IsEraseable
        {
            // Only an in-use slot that can be programmed can be erased.
            get { return IsProgrammable && InUse; }
        }

        public bool IsSuperseded { get; set; }

        /// <summary>
        /// Gets or sets Version.
        /// </summary>
        public System.Version Version { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Assigning the current value again raises no notification.
                if (value.Equals(_isSelected))
                    return;

                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsSelectedOnKeypad { get; set; }
        #endregion Public properties

        #region Public methods
        public override string ToString()
        {
            return Name;
        }
        #endregion Public methods

        #region Public Properties
        public string ToolTip
        {
            get
            {
                return LCID > 0
                           ? string.Format(
                               Strings.SR.LanguageSlotTooptip, Culture != null ? Culture.Name : string.Empty, LCID, Version)
                           : Strings.SR.EmptyLanguageSlotTooltip;
            }
        }

        public string KeypadDisplayName
        {
            get
            {
                if (Culture == null)
                    return Strings.SR.UnknownLanguageKeypadName;

                var ci = GetInvariantCulture(Culture);
                var name = ci.NativeName;
                
                // Falls back from the native name to the English name, then to the culture code,
                // whenever KeypadStrings.CheckStringContent returns a non-empty result for the
                // candidate.
                if (KeypadStrings.CheckStringContent(name) != string.Empty)
                {
                    name = ci.EnglishName;
                
                    if (KeypadStrings.CheckStringContent(name) != string.Empty)
                        name = Culture.Name;
                }

                // Cut to at most 16 characters.
                return name.Length <= 16 ? name : name.Substring(0, 16);
            }
        }

        public bool CompareLcid(int lcid)
        {
            // Matches either this entry's own LCID or its culture's parent LCID, so a neutral LCID
            // also matches a specific culture.
            if (lcid == LCID)
                return true;

            if (Culture != null && Culture.Parent.LCID == lcid)
                return true;

            return false;
        }

        private static CultureInfo GetInvariantCulture(CultureInfo ci)
        {
            var invariantCi = ci;
            // Walks up to the ancestor whose parent is the invariant culture, which is the neutral
            // culture. The invariant culture itself is its own parent and is returned unchanged.
            while (invariantCi.Parent.LCID != 0x7F) // 0x7F invariant culture LCID.
                invariantCi = invariantCi.Parent;

            return invariantCi;
        }
        #endregion Public Properties
    }
}
