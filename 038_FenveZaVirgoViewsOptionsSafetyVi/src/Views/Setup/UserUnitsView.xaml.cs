/*
 * Limits text boxes to decimal input: typed or pasted text is spliced into the box's current text
 * in place of the selection, and the input is refused unless the whole result parses as a decimal
 * in the current culture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    /// <summary>
    /// Interaction logic for UserUnitsView.xaml
    /// </summary>
    public partial class UserUnitsView : UserControl
    {
        public UserUnitsView()
        {
            InitializeComponent();
        }

        public void TextInputPreviewDecimalOnly(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled keeps the typed characters out of the text box.
            e.Handled = !TextWillBeDecimal(e);
        }

        bool TextWillBeDecimal(TextCompositionEventArgs e)
        {
            return TextWillBeDecimal(e.Source as TextBox, e.Text);
        }

        public void TextPastePreviewDecimalOnly(object sender, DataObjectPastingEventArgs e)
        {
            (TextWillBeDecimal(e) ? null : e)?.CancelCommand();
        }

        bool TextWillBeDecimal(DataObjectPastingEventArgs e)
        {
            // Clipboard data that is not a string arrives as null and is treated as empty text
            // when spliced.
            return TextWillBeDecimal(e.Source as TextBox, e.DataObject.GetData(typeof(string)) as string);
        }

        private bool TextWillBeDecimal(TextBox textBox, string newText)
        {
            // Combine the selected text with other text from the text box.
            int cursorIndex = Math.Min(textBox.SelectionStart, textBox.Text.Length);
            // The caret is clamped to the text length; with "12.5" and its "2" selected, typing
            // "7" gives "17.5".
            string combinedText = textBox.Text.Remove(cursorIndex, textBox.SelectionLength).Insert(cursorIndex, newText ?? string.Empty);

            return TextIsDecimal(combinedText);
        }

        /// <summary>
        /// A lone "-" does not parse, so a minus sign typed into an empty box is refused.
        /// </summary>
        private bool TextIsDecimal(string text)
        {
            // Check a value type.
            return decimal.TryParse(text, out decimal intValue);
        }
    }
}
