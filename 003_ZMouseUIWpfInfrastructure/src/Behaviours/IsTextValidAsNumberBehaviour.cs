/*
 * Restricts a TextBox to numeric text of a chosen type by checking each keystroke before it
 * reaches the box, then checking the whole text again when focus leaves. The four properties
 * besides AllowNegativeSign each set a matching Configured flag when their value changes, and both
 * handlers throw until all four flags are set. PreviewTextInput builds the text as it would read
 * after the keystroke and cancels input that Validators.IsValidTextInput rejects for NumberType
 * and ValidLength. LostFocus resets rejected text to the type's default, clamps the number into
 * Minimum..Maximum and writes any change through the Text binding.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ZMouseUI.WpfInfrastructure.Behaviours
{
    public class IsTextValidAsNumberBehaviour : Behavior<TextBox>
    {
        public static readonly DependencyProperty AllowNegativeSignProperty = DependencyProperty.Register(
            "AllowNegativeSign", typeof (bool), typeof (IsTextValidAsNumberBehaviour), new PropertyMetadata(false));

        /// <summary>
        /// Each change callback here and below runs only when the value actually changes, so
        /// assigning a property its default (double.MinValue here, 0 for ValidLength) leaves its
        /// Configured flag false and the handlers throw.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof (double), typeof (IsTextValidAsNumberBehaviour),
            new PropertyMetadata(double.MinValue,
                (o, args) => ((IsTextValidAsNumberBehaviour) o).MaximumConfigured = true));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof (double), typeof (IsTextValidAsNumberBehaviour),
            new PropertyMetadata(double.MinValue,
                (o, args) => ((IsTextValidAsNumberBehaviour) o).MinimumConfigured = true));

        public static readonly DependencyProperty NumberTypeProperty = DependencyProperty.Register(
            "NumberType", typeof (object), typeof (IsTextValidAsNumberBehaviour),
            new PropertyMetadata(null,
                (o, args) => ((IsTextValidAsNumberBehaviour) o).NumberTypeConfigured = true));

        public static readonly DependencyProperty ValidLengthProperty = DependencyProperty.Register(
            "ValidLength", typeof (int), typeof (IsTextValidAsNumberBehaviour),
            new PropertyMetadata(0,
                (o, args) => ((IsTextValidAsNumberBehaviour) o).ValidLengthConfigured = true));

        public bool AllowNegativeSign
        {
            get { return (bool) GetValue(AllowNegativeSignProperty); }
            set { SetValue(AllowNegativeSignProperty, value); }
        }

        public double Minimum
        {
            get { return (double) GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double) GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public Type NumberType
        {
            get { return (Type) GetValue(NumberTypeProperty); }
            set { SetValue(NumberTypeProperty, value); }
        }

        public int ValidLength
        {
            get { return (int) GetValue(ValidLengthProperty); }
            set { SetValue(ValidLengthProperty, value); }
        }

        public bool NumberTypeConfigured { get; set; }

        public bool ValidLengthConfigured { get; set; }

        public bool MinimumConfigured { get; set; }

        public bool MaximumConfigured { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewTextInput += AssociatedObjectOnPreviewTextInput;
            AssociatedObject.LostFocus += AssociatedObjectOnLostFocus;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewTextInput -= AssociatedObjectOnPreviewTextInput;
            AssociatedObject.LostFocus -= AssociatedObjectOnLostFocus;
        }

        private void AssociatedObjectOnPreviewTextInput(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            if (!NumberTypeConfigured || !ValidLengthConfigured || !MinimumConfigured || !MaximumConfigured)
            {
                throw new MissingMemberException("You must specify all properties on IsTextValidAsNumberBehaviour");
            }

            var textBox = (TextBox) sender;
            // The selected text is removed and the remainder trimmed, as typing over a selection
            // would; e.g. "123" with "2" selected at start 1 becomes "13", and typing "5" gives
            // the candidate "153".
            var selectionStart = textBox.SelectionStart;
            var resultingText = (textBox.SelectedText.Any()
                ? textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength)
                : textBox.Text).Trim();
            textBox.Text = resultingText;

            // Assigning Text can move the caret, so it is put back at the old selection start; a
            // start of 0 needs no restore.
            if (selectionStart > 0)
            {
                textBox.CaretIndex = selectionStart;
            }

            var newValue = resultingText.Insert(textBox.CaretIndex, textCompositionEventArgs.Text).Trim();
            var decimalSeparator = CultureInfo.DefaultThreadCurrentCulture.NumberFormat.NumberDecimalSeparator;
            var negativeSign = CultureInfo.DefaultThreadCurrentCulture.NumberFormat.NegativeSign;
            var positiveSign = CultureInfo.DefaultThreadCurrentCulture.NumberFormat.PositiveSign;
            var zeroWithTrailingDecimalSeparator = "0" + decimalSeparator;
            // A lone decimal separator for double or float, e.g. "." typed into an empty box,
            // becomes "0." with the caret after it at index 2, if the validator accepts "0.";
            // Handled stops the typed character from being inserted too.
            if (newValue == decimalSeparator &&
                (NumberType == typeof (double) || NumberType == typeof (float)) &&
                Validators.IsValidTextInput(zeroWithTrailingDecimalSeparator, ValidLength, NumberType))
            {
                textBox.Text = zeroWithTrailingDecimalSeparator;
                textBox.CaretIndex = 2;
                textCompositionEventArgs.Handled = true;
            }
            else if ((textCompositionEventArgs.Text == negativeSign && !AllowNegativeSign) ||
                     textCompositionEventArgs.Text == positiveSign ||
                     !Validators.IsValidTextInput(newValue, ValidLength, NumberType))
            {
                textCompositionEventArgs.Handled = true;
            }
        }

        private void AssociatedObjectOnLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            if (!NumberTypeConfigured || !ValidLengthConfigured || !MinimumConfigured || !MaximumConfigured)
            {
                throw new MissingMemberException("You must specify all properties on IsTextValidAsNumberBehaviour");
            }

            var textBox = (TextBox) sender;
            var text = textBox.Text;

            // Rejected text becomes the default instance of NumberType as a string, e.g. "0" for
            // int, and UpdateSource pushes it to the bound property at once; a TextBox with no
            // binding skips that step.
            if (!Validators.IsValidTextInput(text, ValidLength, NumberType))
            {
                text = Activator.CreateInstance(NumberType).ToString();
                textBox.Text = text;
                routedEventArgs.Handled = true;
                AssociatedObject.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }

            // dynamic lets the converted value be compared with the double limits whatever
            // NumberType is. With Minimum 1, Maximum 10 and int text "25", Math.Max(1, 25) is 25,
            // Math.Min(10, 25) is 10, and converting back to int shows "10".
            dynamic convertedTextInput = Convert.ChangeType(text, NumberType);
            if (convertedTextInput < Minimum || convertedTextInput > Maximum)
            {
                convertedTextInput = Math.Min(Maximum, Math.Max(Minimum, convertedTextInput));
                textBox.Text = Convert.ChangeType(convertedTextInput, NumberType).ToString();
                routedEventArgs.Handled = true;
                AssociatedObject.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }
        }
    }
}
