using System.Collections.Generic;
using System.Windows.Input;

namespace FenveZa.ActivityShell.Contracts.Commands.Utils
{
    public class KeyGestureParseService
    {
        /// <summary>
        /// Parses space-separated parts such as "ModifierKeys.Control Key.S". Returns null for null
        /// or empty input, when no key is recognised, for a modifier without a key, or when WPF does
        /// not accept the key and modifier as a gesture (e.g. a letter key alone).
        /// </summary>
        public static InputGesture ConvertFromString(string inputGestureString)
        {
            if (string.IsNullOrEmpty(inputGestureString))
            {
                return null;
            }

            var key = Key.None;
            var modifier = ModifierKeys.None;

            foreach (var inputPart in SplitString(inputGestureString))
            {
                // "ModifierKeys." does not contain "Key.", so a part never matches both checks.
                if (inputPart.Contains("Key."))
                {
                    key = GetKey(inputPart);
                }
                else if (inputPart.Contains("ModifierKeys."))
                {
                    // A later modifier part replaces an earlier one; combine flags in one part
                    // instead, e.g. "ModifierKeys.Control,Shift".
                    modifier = GetModifierKey(inputPart);
                }
            }

            try
            {
                if(key != Key.None && modifier != ModifierKeys.None)
                {
                    return new KeyGesture(key, modifier);
                }

                if (key != Key.None && modifier == ModifierKeys.None)
                {
                    return new KeyGesture(key);
                }
            }
            catch (System.NotSupportedException)
            {
                // WPF refuses a letter or digit key without Control, Alt or Windows as a gesture.
            }

            return null;
        }

        private static Key GetKey(string keyString)
        {
            var key = Key.None;

            // Strips the 4-character "Key." prefix; a name that does not parse leaves Key.None.
            System.Enum.TryParse(keyString.Remove(0, 4), out key);

            return key;
        }

        private static ModifierKeys GetModifierKey(string modifierKeyString)
        {
            var modifierKey = ModifierKeys.None;

            // 13 is the length of the "ModifierKeys." prefix.
            System.Enum.TryParse(modifierKeyString.Remove(0, 13), out modifierKey);

            return modifierKey;
        }
        private static IEnumerable<string> SplitString(string inputString)
        {
            return inputString.Split(' ');
        }
    }
}
