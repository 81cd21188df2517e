/*
 * Declares how a string is turned into bytes with a character map and a substitution character,
 * with an event for encoding errors.
 */
namespace FenveZa.KeypadSupport.StringDatabase
{
    using System;
    using FenveZa.KeypadSupport.Characters;

    internal interface IKeypadStringEncoder
    {
        event EventHandler<MessageEventArgs> EncodingError;

        byte[] GetBytes(string s, CharacterMap characterMap, char substChar);
    }
}
