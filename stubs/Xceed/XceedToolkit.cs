// Stand-in for the Xceed WPF Toolkit (not served): the few controls BELVOVIK uses, written from
// their callers as small working WPF controls.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public enum SpinDirection { Increase, Decrease }

    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(SpinDirection direction) { Direction = direction; }
        public SpinDirection Direction { get; private set; }
    }

    /// <summary>Two stacked repeat buttons that raise Spin with Increase or Decrease.</summary>
    public class ButtonSpinner : ContentControl
    {
        public event EventHandler<SpinEventArgs> Spin;

        public ButtonSpinner()
        {
            var panel = new UniformGrid { Rows = 2, Columns = 1 };
            panel.Children.Add(MakeButton("▲", SpinDirection.Increase));
            panel.Children.Add(MakeButton("▼", SpinDirection.Decrease));
            Content = panel;
        }

        private RepeatButton MakeButton(string glyph, SpinDirection direction)
        {
            var button = new RepeatButton { Content = glyph, FontSize = 7, Padding = new Thickness(0) };
            button.Click += (s, e) => OnSpin(new SpinEventArgs(direction));
            return button;
        }

        protected virtual void OnSpin(SpinEventArgs e)
        {
            Spin?.Invoke(this, e);
        }
    }

    /// <summary>A text box holding a date: Text and Value follow each other.</summary>
    public class DateTimePicker : TextBox
    {
        /// <summary>
        /// This control is a plain TextBox that holds the date as text, with no drop-down calendar.
        /// Xceed's DateTimePicker opens a drop-down calendar.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimePicker));

        private bool updating;

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (DateTimePicker)d;
            if (!picker.updating)
            {
                picker.updating = true;
                // Here Text always takes the fixed invariant yyyy-MM-dd form. Xceed's
                // DateTimePicker formats the value by its Format property and the culture.
                picker.Text = e.NewValue == null ? string.Empty : ((DateTime)e.NewValue).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                picker.updating = false;
            }
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Text set from code (a binding) takes effect at once; typed text when focus leaves,
            // so a half-typed date does not reach Value.
            if (!IsKeyboardFocusWithin)
            {
                UpdateValueFromText();
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            UpdateValueFromText();
        }

        private void UpdateValueFromText()
        {
            if (updating)
            {
                return;
            }
            DateTime date;
            updating = true;
            Value = DateTime.TryParse(Text, out date) ? date : (DateTime?)null;
            updating = false;
        }
    }
}
