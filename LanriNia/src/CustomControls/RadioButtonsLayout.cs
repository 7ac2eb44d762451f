/*
 * Builds a horizontal row of radio buttons from a list of options and keeps one string Value,
 * bound two-way, matched to the selected button. Setting Options rebuilds the buttons; a tap
 * clears every button, writes the tapped button's value to Value, marks that button selected, then
 * runs the optional Command. Setting Value from outside reselects the buttons by comparing their
 * values.
 */
using System.Collections.Generic;
using System.Windows.Input;
using LanriNia.Models;
using Xamarin.Forms;

namespace LanriNia.CustomControls
{
    public class RadioButtonsLayout : StackLayout
    {
        public RadioButtonsLayout()
        {
            // Places the buttons side by side, centred in the space the parent gives.
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
        }

        #region ValueProperty
        /// <summary>
        /// Two-way, so a tap writes the chosen value back to the bound source.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(string), typeof(RadioButtonsLayout), string.Empty, 
                propertyChanged: ValuePropertyChanged, defaultBindingMode: BindingMode.TwoWay);

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        static void ValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as RadioButtonsLayout;
            if (control != null)
                // The button holding the new value shows selected and the others clear, so a value
                // set by the bound source shows as the choice.
                foreach (MB_RadioButton child in control.Children)
                    child.IsSelected = child.Value == (string)newValue;
        }
        #endregion

        #region OptionsProperty
        public static readonly BindableProperty OptionsProperty =
            BindableProperty.Create(nameof(Options),
                typeof(List<SelectListItem>), typeof(RadioButtonsLayout), new List<SelectListItem>(), propertyChanged: OptionsPropertyChanged);

        public List<SelectListItem> Options
        {
            get => (List<SelectListItem>)GetValue(OptionsProperty);
            set => SetValue(OptionsProperty, value);
        }

        static void OptionsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as RadioButtonsLayout;
            if (control != null)
            {
                // Each new list replaces all existing buttons. Each button's first selection comes
                // from its item's IsSelected, not from Value.
                control.Children.Clear();
                foreach (SelectListItem item in (List<SelectListItem>)newValue)
                {
                    var btn = new MB_RadioButton
                    {
                        LabelText = item.Text,
                        Value = item.Value,
                        ImageOn = "checked",
                        ImageOff = "unchecked",
                        LabelFontSize = "10",
                        IsSelected = item.IsSelected,
                        Command = new Command((param) =>
                        {
                            // Clearing every button first leaves just one selected. Setting Value
                            // below re-runs the value handler, which selects each button whose
                            // value equals it, so two items sharing a value both show selected.
                            control.ResetBtn();
                            var rbtn = (MB_RadioButton)param;
                            control.Value = rbtn.Value;
                            // Marks the tapped button even when Value already held that value,
                            // because the property system then raises no change and the reset
                            // above would otherwise leave nothing selected.
                            rbtn.IsSelected = true;
                            if (control.Command != null)
                                control.Command.Execute(null);
                        })
                    };
                    control.Children.Add(btn);
                }
            }
        }
        #endregion

        /// <summary>
        /// Only touches buttons that are already selected. Casts every child, so all children must
        /// be MB_RadioButton.
        /// </summary>
        private void ResetBtn()
        {
            foreach (MB_RadioButton child in Children)
            {
                if (child.IsSelected)
                    child.IsSelected = false;
            }
        }

        #region CommandProperty
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RadioButtonsLayout), null);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        #endregion
    }
}
