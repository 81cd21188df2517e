/*
 * Holds a signature string for a templated WPF control and exposes it split into words for
 * display. Setting Signature runs a callback that chooses a separator, splits the text and, if
 * Reversed is set, reverses the word order. Reversed is only read during that callback, so it must
 * be set before Signature to affect the words. A copy command puts text on the clipboard, marking
 * short hex groups with a 0x prefix.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
 

namespace FenveZa.Virgo.Views.Options.SafetyViews.Controls
{
    public class SignatureControl : System.Windows.Controls.Control
    {

        /// <summary>
        /// Only changes to this property rebuild Separator and SignatureWords; the other properties
        /// have no change callbacks.
        /// </summary>
        public static readonly DependencyProperty SignatureProperty = DependencyProperty.Register("Signature",
            typeof (string), typeof (SignatureControl), new PropertyMetadata(new PropertyChangedCallback(SignatureChanged)));
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register("Placeholder",
            typeof (string), typeof(SignatureControl));


        /// <summary>
        /// The separator used to form the <see cref="SignatureProperty"/> (Usually '-' or '_' )
        /// </summary>
        internal static readonly DependencyProperty SeparatorProperty = DependencyProperty.Register("Separator",
            typeof (char), typeof (SignatureControl));

        /// <summary>
        /// Contains the words that make up the <see cref="Signature"/>
        /// </summary>
        internal static readonly DependencyProperty SignatureWordsProperty = DependencyProperty.Register("SignatureWords",
            typeof (string[]), typeof (SignatureControl));

        /// <summary>
        /// Tells if the signature words are reversed
        /// </summary>
        internal static readonly DependencyProperty ReversedProperty = DependencyProperty.Register("Reversed",
            typeof (bool), typeof (SignatureControl));

        /// <summary>
        /// Each control gets its own command instance, all sharing the static copy handler, which
        /// takes its text from the command parameter.
        /// </summary>
        public ICommand CopyHexToClipboardCommand { get; } = new DelegateCommand<string>(CopyToClipboardFormatted);

        static SignatureControl()
        {
            // Makes the control look up its default style, and so its template, by this type
            // rather than the base Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SignatureControl), new FrameworkPropertyMetadata(typeof(SignatureControl)));
        }

        public string Signature
        {
            get { return (string)GetValue(SignatureProperty); }
            set { SetValue(SignatureProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        internal char Separator
        {
            get { return (char)GetValue(SeparatorProperty); }
            set { SetValue(SeparatorProperty, value);}
        }
        
        internal string[] SignatureWords
        {
            get { return (string[])GetValue(SignatureWordsProperty); }
            set { SetValue(SignatureWordsProperty, value);}
        }

        internal bool Reversed
        {
            get { return (bool)GetValue(ReversedProperty); }
            set { SetValue(ReversedProperty, value);} 
        }

        private static void SignatureChanged(DependencyObject instance, DependencyPropertyChangedEventArgs e)
        {
            ((SignatureControl)instance).UpdateSignatureWords(); 
        }

        private void UpdateSignatureWords()
        {
            // An underscore anywhere wins, so "AB_CD-EF" splits on '_' into "AB" and "CD-EF"; a
            // null signature falls back to '-'.
            Separator = Signature?.Contains('_') == true ? '_' : '-';
            var rawWords = Signature?.Split(Separator).ToArray();
            // A null signature leaves rawWords null, so SignatureWords becomes null rather than an
            // empty array.
            SignatureWords = Reversed && rawWords != null ? Enumerable.Reverse(rawWords).ToArray() : rawWords;
        }

        private static void CopyToClipboardFormatted(string text)
        {
            long unused;
            // "1A2F" becomes "0x1A2F", while "12345" (five characters) and "ZZZZ" (not hex) are
            // copied unchanged; null copies an empty string.
            var formattedText = text?.Length == 4 && long.TryParse(text, NumberStyles.HexNumber, null, out unused) ? "0x" + text : text ?? "";
            System.Windows.Clipboard.SetText(formattedText);
        }
    }
}
