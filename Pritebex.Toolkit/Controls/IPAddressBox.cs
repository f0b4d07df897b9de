/*
 * Edits an IPv4 address through four template text boxes, one per octet, and keeps them in step
 * with the two-way bindable Address property. OnApplyTemplate finds the boxes and wires their
 * input handlers. Edits are clamped octet by octet in TextChanged, then joined and parsed back
 * into Address by UpdateAddress. A change to Address goes the other way: OnAddressChanged writes
 * its bytes into the boxes while the _isWritingAddress flag keeps UpdateAddress from firing
 * mid-write. IsSubnetMask relaxes the first-octet rules so that 0 and values above 223 are kept.
 */
namespace Pritebex.Toolkit.Controls
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [TemplatePart(Name = "PART_TextBox4", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_TextBox1", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_TextBox2", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_TextBox3", Type = typeof(TextBox))]
    public class IPAddressBox : Control
    {
        #region DependencyProperty
        /// <summary>
        /// Initialized through FirstInitialize, so the default style key is overridden during type
        /// initialization, before Address is registered. Static fields initialize in textual order,
        /// so this runs before IsSubnetMaskProperty is registered.
        /// </summary>
        public static readonly DependencyProperty AddressProperty = FirstInitialize();
        public static readonly DependencyProperty IsSubnetMaskProperty = DependencyProperty.Register("IsSubnetMask", typeof(bool), typeof(IPAddressBox), new FrameworkPropertyMetadata(false, OnIsSubnetMaskChanged));
        #endregion

        /// <summary>
        /// Octet boxes in order, with index 0 holding PART_TextBox1. The array is null until the
        /// template is applied, and a slot stays null when the template lacks that part.
        /// </summary>
        private TextBox[] _textBoxs;
        /// <summary>
        /// True only while OnAddressChanged writes all four boxes; UpdateAddress returns at once
        /// while it is set.
        /// </summary>
        private bool _isWritingAddress;

        private static DependencyProperty FirstInitialize()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IPAddressBox), new FrameworkPropertyMetadata(typeof(IPAddressBox)));
            return DependencyProperty.Register("Address", typeof(IPAddress), typeof(IPAddressBox), new FrameworkPropertyMetadata(IPAddress.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnAddressChanged));
        }

        public IPAddress Address
        {
            get { return (IPAddress)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A fresh array is built for each template and filled slot by slot. The final
            // OnAddressChanged copies the current Address into the new boxes, so a value set
            // before the template existed is shown.
            _textBoxs = new TextBox[4];
            ResetTextBox(0);
            ResetTextBox(1);
            ResetTextBox(2);
            ResetTextBox(3);
            OnAddressChanged(Address);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Focus on the control itself is forwarded to the first octet. Focus that bubbles up
            // from an octet box stays there.
            if (e.OriginalSource == this && _textBoxs != null && _textBoxs.Length > 0)
            {
                _textBoxs[0].Focus();
            }
        }

        /// <summary>
        /// Maps a slot index to a part name, from 0 to PART_TextBox1 up to 3 to PART_TextBox4. It
        /// removes the three handlers from whatever box the slot held and attaches them to the box
        /// found in the template.
        /// </summary>
        private void ResetTextBox(int index)
        {
            TextBox textBox = _textBoxs[index];
            if (textBox != null)
            {
                textBox.PreviewTextInput -= TextBox_PreviewTextInput;
                textBox.TextChanged -= TextBox_TextChanged;
                textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
            }

            string name = "PART_TextBox" + (index + 1);
            textBox = GetTemplateChild(name) as TextBox;
            if (textBox != null)
            {
                textBox.PreviewTextInput += TextBox_PreviewTextInput;
                textBox.TextChanged += TextBox_TextChanged;
                textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            }

            _textBoxs[index] = textBox;
        }

        /// <summary>
        /// Empty or unparsable text, including numbers too large for int, counts as 0 here. Each
        /// rewrite below sets Text, which raises this handler again with an in-range value, so the
        /// nesting ends after one level.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            int value = 0;
            if (!int.TryParse(textBox.Text, out value))
            {
                value = 0;
            }

            // Out of range here means 0 or above 255. Values from 1 to 255 reach only the 223
            // check further down.
            if (value > 255 || value <= 0)
            {
                // The first octet is recognised by its template part name.
                if (textBox.Name == "PART_TextBox1")
                {
                    if (value == 0)
                    {
                        // Empty text is left alone so the box can be cleared while typing. A typed
                        // 0 becomes 1 unless the box is a subnet mask, where 0 is kept.
                        if (!string.IsNullOrEmpty(textBox.Text) && !IsSubnetMask)
                        {
                            textBox.Text = 1.ToString();
                            // Selecting the rewritten text lets the next typed digit replace it
                            // instead of appending to it.
                            textBox.SelectAll();
                        }
                    }
                    else if (value > 223 && !IsSubnetMask)
                    {
                        // For example, 300 typed into the first box of an address ends as 223,
                        // whereas for a mask it is capped at 255 by the next branch.
                        textBox.Text = 223.ToString();
                        textBox.SelectAll();
                    }
                    else if (value > 255)
                    {
                        textBox.Text = 255.ToString();
                        textBox.SelectAll();
                    }
                    else if (value < 0)
                    {
                        textBox.Text = 1.ToString();
                        textBox.SelectAll();
                    }
                }
                else
                {
                    // In boxes 2 to 4, a value above 255 becomes 255, while 0 and empty text are
                    // kept as typed.
                    if (value > 0 && !string.IsNullOrEmpty(textBox.Text))
                    {
                        textBox.Text = 255.ToString();
                        textBox.SelectAll();
                    }
                    else if (value < 0 && !string.IsNullOrEmpty(textBox.Text))
                    {
                        textBox.Text = 1.ToString();
                        textBox.SelectAll();
                    }
                }
            }
            else if (textBox.Name == "PART_TextBox1" && value > 223 && !IsSubnetMask)
            {
                // Values from 224 to 255 in the first octet are capped at 223 unless IsSubnetMask
                // is set.
                textBox.Text = 223.ToString();
                textBox.SelectAll();
            }

            // Runs after every edit, including the rewrites above, except while OnAddressChanged
            // writes the boxes.
            UpdateAddress();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Cancels the text input when none of its characters is a number, so letters and dots
            // never reach the box.
            e.Handled = e.Text.All(c => !char.IsNumber(c));
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Space is cancelled at key level. The other keys below are only marked handled when
            // they move focus; otherwise the box processes them as usual.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Left || e.Key == Key.Up)
            {
                // Left or Up at the very start of the text moves to the end of the previous box.
                // In the first box the key is left to the box.
                if (textBox.CaretIndex == 0)
                {
                    int index = Array.IndexOf(_textBoxs, textBox) - 1;
                    if (index >= 0)
                    {
                        TextBox previousTextBox = _textBoxs[index];
                        previousTextBox.Focus();
                        previousTextBox.CaretIndex = previousTextBox.Text == null ? 0 : previousTextBox.Text.Length;
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.Right || e.Key == Key.Down)
            {
                // Right or Down at the end of the text jumps to the next box and places the caret
                // at the end of that box's text.
                if (textBox.Text != null && textBox.CaretIndex == textBox.Text.Length)
                {
                    int index = Array.IndexOf(_textBoxs, textBox) + 1;
                    // IndexOf returns -1 for a box that is not in the array, which becomes 0 here
                    // and is excluded, as is stepping past the fourth box.
                    if (index > 0 && index < _textBoxs.Length)
                    {
                        TextBox nextTextBox = _textBoxs[index];
                        nextTextBox.Focus();
                        nextTextBox.CaretIndex = nextTextBox.Text == null ? 0 : nextTextBox.Text.Length;
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
            {
                // A period from either the main keyboard or the keypad moves to the next box
                // wherever the caret is. In the last box the key is not handled here, and
                // PreviewTextInput then rejects the dot.
                int index = Array.IndexOf(_textBoxs, sender) + 1;
                if (index > 0 && index < _textBoxs.Length)
                {
                    TextBox nextTextBox = _textBoxs[index];
                    nextTextBox.Focus();
                    nextTextBox.CaretIndex = nextTextBox.Text == null ? 0 : nextTextBox.Text.Length;
                    e.Handled = true;
                }
            }
        }

        private static void OnAddressChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((IPAddressBox)obj).OnAddressChanged((IPAddress)e.NewValue);
        }

        private void OnAddressChanged(IPAddress newAddress)
        {
            // Only 4-byte (IPv4) addresses are shown, and nothing happens for a null address or
            // before the template is applied. UpdateAddress is held back while the boxes are
            // written, so no mixed address is assigned, and runs once after the last write.
            byte[] bytes = (newAddress != null) ? newAddress.GetAddressBytes() : new byte[0];
            if (bytes.Length == 4 && _textBoxs != null)
            {
                _isWritingAddress = true;
                _textBoxs[0].Text = bytes[0].ToString();
                _textBoxs[1].Text = bytes[1].ToString();
                _textBoxs[2].Text = bytes[2].ToString();
                _textBoxs[3].Text = bytes[3].ToString();
                _isWritingAddress = false;
                UpdateAddress();
            }
        }

        public bool IsSubnetMask
        {
            get { return (bool)GetValue(IsSubnetMaskProperty); }
            set { SetValue(IsSubnetMaskProperty, value); }
        }

        private static void OnIsSubnetMaskChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Joins the four box texts with dots and parses the result. When the joined text does not
        /// parse, Address keeps its previous value.
        /// </summary>
        private void UpdateAddress()
        {
            if (_isWritingAddress)
            {
                return;
            }

            IPAddress address = null;
            var splits = new string[_textBoxs.Length];
            for (int i = splits.Length - 1; i >= 0; i--)
            {
                splits[i] = _textBoxs[i].Text;
            }

            string text = string.Join(".", splits);
            if (IPAddress.TryParse(text, out address))
            {
                // Assigning Address raises OnAddressChanged, which rewrites the boxes from the
                // parsed bytes under the _isWritingAddress guard.
                Address = address;
            }
        }
    }
}
