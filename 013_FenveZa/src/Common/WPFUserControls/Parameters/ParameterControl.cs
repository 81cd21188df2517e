/*
 * A WPF control that rebuilds its whole content whenever Parameter is set. Build puts the caption
 * on the left and fills the rest with either a combo box of mnemonic captions or a text box, and
 * both editors write straight to the parameter's Value. A null parameter empties the control. The
 * editors read the value only when they are built, apart from the text box refresh after an edit.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Common.WPFUserControls.Parameters
{
    /// <summary>
    /// One parameter with its caption: a choice list for a parameter with mnemonics, else its value as text, written
    /// back when the text is left; read-only parameters are shown, not edited.
    /// </summary>
    public class ParameterControl : UserControl
    {
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register(
            nameof(Parameter), typeof(IParameter), typeof(ParameterControl), new PropertyMetadata(null, (d, e) => ((ParameterControl)d).Build()));

        public IParameter Parameter
        {
            get => (IParameter)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        private void Build()
        {
            var parameter = Parameter;
            if (parameter == null)
            {
                Content = null;
                return;
            }

            var panel = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
            var caption = new TextBlock { Text = parameter.Caption, MinWidth = 200, VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(caption, Dock.Left);
            panel.Children.Add(caption);

            // A mnemonic parameter with no caption list falls back to the text box.
            if (parameter.Mnemonic && parameter.MnemonicCaptionList != null)
            {
                var items = parameter.MnemonicCaptionList.ToList();
                var choice = new ComboBox { ItemsSource = items, DisplayMemberPath = nameof(IEnum.Name), IsEnabled = parameter.Writeable };
                // Matches the current value as an integer; if nothing matches, nothing is
                // selected.
                choice.SelectedItem = items.FirstOrDefault(item => item.Value == parameter.Value.AsInt);
                choice.SelectionChanged += (sender, args) =>
                {
                    if (choice.SelectedItem is IEnum item) parameter.Value = new PValue((int)item.Value);
                };
                panel.Children.Add(choice);
            }
            else
            {
                var text = new TextBox { Text = parameter.Value.ToString(), IsReadOnly = !parameter.Writeable };
                text.LostFocus += (sender, args) =>
                {
                    // Text that does not parse in the current culture is ignored, and the text is
                    // always reset from the parameter, so a rejected or adjusted write shows the
                    // actual value. For example, "12,5" in a comma-decimal culture writes 12.5.
                    if (decimal.TryParse(text.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var value)) parameter.Value = new PValue(value);
                    text.Text = parameter.Value.ToString();
                };
                panel.Children.Add(text);
            }

            Content = panel;
        }
    }
}
