/*
 * Converts a string to the bytes a keypad character map expects. GetBytes looks each character up
 * first in the map named LATIN, then in the one named CHINESE, among the maps given at
 * construction. Characters found in neither are recorded in MissingCharacters and written as the
 * substitute character's code from the requested map. Two-byte codes are shifted and marked before
 * writing, and codes too large for that scheme are reported through EncodingError and replaced.
 * Each character's output width follows the BytesPerCharacter of whichever map supplied its code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using FenveZa.KeypadSupport.Characters;

namespace FenveZa.KeypadSupport.StringDatabase
{   
    /// <summary>
    /// Encodes a string in a <see cref="CharacterMap"/>
    /// </summary>
    internal class KeypadStringEncoder : IKeypadStringEncoder
    {
        public List<char> MissingCharacters { get; private set; } 
        public List<CharacterMap> CharacterMaps { get; set; }

        public event EventHandler<MessageEventArgs> EncodingError;

        public KeypadStringEncoder(IEnumerable<CharacterMap> fontFamilies)
        {
            CharacterMaps = new List<CharacterMap>(fontFamilies);
            MissingCharacters = new List<char>();
        }

        public byte[] GetBytes(string s, CharacterMap characterMap, char substChar)
        {
            // A null map, or one that is not in CharacterMaps, falls back to UTF-8. In that case
            // the substitute character is not checked and MissingCharacters is not updated.
            if (characterMap == null || !CharacterMaps.Contains(characterMap))
            {
                return Encoding.UTF8.GetBytes(s);
            }

            // The substitute must exist in the requested map because its code is the default for
            // every character and the output for unknown ones.
            if (!characterMap.CharacterMapping.ContainsKey(substChar))
            {
                throw new InvalidOperationException(string.Format(
                    CultureInfo.InvariantCulture, "Substitute character is not present in character map - {0}",
                    characterMap.Name));
            }

            var bytes = new List<byte>();

            CharacterMap latin = null;
            CharacterMap chinese = null;

            foreach (CharacterMap cm in CharacterMaps)
            {
                // Names match case-insensitively and the first map with each name wins. These two
                // lookup maps are chosen the same way whatever characterMap is passed.
                if (cm.Name.ToUpperInvariant() == "LATIN" && latin == null)
                {
                    latin = cm;
                }
                else if (cm.Name.ToUpperInvariant() == "CHINESE" && chinese == null)
                {
                    chinese = cm;
                }
            }

            foreach (var c in s)
            {
                var encodedValue = characterMap.CharacterMapping[substChar].Value;
                CharacterMap characterMapToUse = null;

                if (latin != null && latin.CharacterMapping.ContainsKey(c))
                {
                    characterMapToUse = latin;
                }
                else if (chinese != null && chinese.CharacterMapping.ContainsKey(c))
                {
                    characterMapToUse = chinese;
                }

                if (characterMapToUse != null)
                {
                    encodedValue = characterMapToUse.CharacterMapping[c].Value;
                    if (characterMapToUse.BytesPerCharacter == 2)
                    {
                        // Only 13-bit codes fit, because the shift and the marker set bits 14–15
                        // and bit 0. For example, 0x0041 becomes 0x0082 | 0xC001 = 0xC083, and the
                        // largest code, 0x1FFF, becomes 0xFFFF.
                        if (encodedValue > 0x1FFF)
                        {
                            OnEncodingError(string.Format(
                                CultureInfo.InvariantCulture,
                                "The character {0} in character map \"{1}\" has the value {2} that is too large; so has been replaced by the substitute character",
                                c, characterMapToUse.Name, encodedValue));
                            encodedValue = characterMapToUse.CharacterMapping[substChar].Value;
                        }
                        else
                        {
                            //add indication of dual byte character
                            encodedValue = (encodedValue << 1) | 0xC001;
                        }
                    }
                }
                else
                {
                    // Each missing character is listed once, and the list keeps growing across
                    // calls because it is not cleared here.
                    if (!MissingCharacters.Contains(c))
                    {
                        MissingCharacters.Add(c);
                    }

                    characterMapToUse = characterMap;
                }

                switch (characterMapToUse.BytesPerCharacter)
                {
                    case 1:
                        bytes.Add((byte)encodedValue);
                        break;
                    case 2:
                        // BitConverter uses the platform's byte order, so on little-endian
                        // machines 0xC083 is written as 0x83, 0xC0.
                        bytes.AddRange(BitConverter.GetBytes((ushort)encodedValue));
                        break;
                    default:
                        // A map with any other width ends the whole encoding with an exception.
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                            "Don't know how to encode a character to {0} byte value",
                            characterMapToUse.BytesPerCharacter));
                }
            }

            return bytes.ToArray();
        }

        protected virtual void OnEncodingError(string message)
        {
            // Copying the delegate first stops a handler removed between the check and the call
            // from causing a null invocation.
            var handler = EncodingError;
            if (handler != null)
            {
                handler(this, new MessageEventArgs(message));
            }
        }
    }
}
