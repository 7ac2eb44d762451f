/*
 * Renders a list of options as checkbox buttons headed by a Select All button, and keeps Value, a
 * list of the checked option values, in step with taps. Setting Options rebuilds every child and
 * clears Value, then refills Value from the options marked IsSelected. Each option's command
 * toggles its button, adds or removes its value, and updates the Select All button at Children[0].
 * The Select All command sets or clears every option at once.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using LanriNia.Models;

namespace LanriNia.CustomControls
{
	public class CheckboxLayout:StackLayout
	{
		public CheckboxLayout()
		{
			HorizontalOptions = LayoutOptions.CenterAndExpand;
		}

		/// <summary>
		/// Each CheckboxLayout that never gets its own Value has a default list of its own. TwoWay
		/// lets selections flow back to the bound list.
		/// </summary>
		public static readonly BindableProperty ValueProperty =
		   BindableProperty.Create("Value", typeof(List<string>), typeof(CheckboxLayout), null, propertyChanged: ValuePropertyChanged,defaultBindingMode:BindingMode.TwoWay, defaultValueCreator: bindable => new List<string>());
	
		public List<string> Value
		{
			get { return (List<string>)GetValue(ValueProperty); }
			set {  SetValue(ValueProperty, value);	}
		}

		static void ValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CheckboxLayout)bindable;
			if (control != null)
			{
			  control.Value =  (List<string>)newValue;
			}
		}

		/// <summary>
		/// Options defaults to an empty list and binds one way, so the control only reads it; only
		/// assigning a different list triggers the rebuild, and adding items to the current list
		/// does not.
		/// </summary>
		public static readonly BindableProperty OptionsProperty =
			BindableProperty.Create("Options", typeof(List<SelectListItem>), typeof(CheckboxLayout), new List<SelectListItem>(), propertyChanged: OptionsPropertyChanged,defaultBindingMode:BindingMode.OneWay);

		public List<SelectListItem> Options
		{
            get { return (List<SelectListItem>)GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
		}

        static void OptionsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CheckboxLayout)bindable;
            if (control != null)
            {
				control.Children.Clear();
				// Clears the list Value currently holds, which under TwoWay binding is the bound
				// source list itself, so earlier selections are dropped there too.
				control.Value.Clear();
                List<SelectListItem> listItems = (List<SelectListItem>)newValue;
				// Built and added first so it stays at Children[0], where the option commands look
				// for it.
				MB_CheckBoxButton selectAllView = new MB_CheckBoxButton()
				{
					LabelText = "Select All",
					Value = "ALL",
					ImageOn = "checkedCheckbox",
					ImageOff = "uncheckedCheckbox",
					LabelFontSize = "10",
					IsSelected = true,
					Command = new Command((param) =>
					{
						var view = (MB_CheckBoxButton)param;
						// A tap on a checked Select All unchecks every option and empties Value;
						// any child whose Value is "ALL" counts as the Select All button and is
						// skipped.
						if (view.IsSelected)
						{
							view.IsSelected = false;
							foreach (var childView in control.Children)
							{
								if (((MB_CheckBoxButton)childView).Value != "ALL")
								{
									((MB_CheckBoxButton)childView).IsSelected = false;
								}
							}
							control.Value.Clear();

						}
						else
						{
							view.IsSelected = true;
							// Value is cleared before the refill so each option's value appears
							// once, in child order.
							control.Value.Clear();
							foreach (var childView in control.Children)
							{
								if (((MB_CheckBoxButton)childView).Value != "ALL")
								{
									((MB_CheckBoxButton)childView).IsSelected = true;
									control.Value.Add(((MB_CheckBoxButton)childView).Value);
								}
							}
						}
					})
				};
				control.Children.Add(selectAllView);
                foreach (SelectListItem item in listItems)
                {
                    MB_CheckBoxButton checkBoxButton = new MB_CheckBoxButton()
                    {
                        LabelText = item.Text,
                        Value = item.Value,
                        ImageOn = "checkedCheckbox",
                        ImageOff = "uncheckedCheckbox",
                        LabelFontSize = "10",
                        IsSelected=item.IsSelected,
                        Command = new Command((param) =>
                        {
                            MB_CheckBoxButton view = (MB_CheckBoxButton)param;
							if (view.IsSelected)
                            {
                                view.IsSelected = false;
                                control.Value.Remove(view.Value);

								// Example: with 3 options all checked, unchecking one leaves Value
								// with 2, which equals 3 - 1, so Select All is unchecked.
								if (control.Value.Count == listItems.Count-1 && control.Children.Count >0) //== this condition check for select all
								{
									MB_CheckBoxButton childView = (MB_CheckBoxButton)control.Children[0];
									if(childView.IsSelected){	
                                childView.IsSelected = false;
									}
								}
                            }
                            else
                            {
                                view.IsSelected = true;
                                control.Value.Add(view.Value);

								// Checking the last unchecked option brings Value's count up to
								// the option count, so Select All becomes checked; this compares
								// counts only, not which values are in Value.
								if(control.Value.Count == listItems.Count && control.Children.Count > 0) //== this condition check for select all
								{
									MB_CheckBoxButton childView = (MB_CheckBoxButton)control.Children[0];
									if(!childView.IsSelected){
									childView.IsSelected = true;
									}
								}
                            }

                        })
                    };
                    // Value starts out as the selected options, so checking an unselected one
                    // later adds it once.
                    if (item.IsSelected)
                        control.Value.Add(item.Value);
                    // Options are added in list order after Select All, so Children[i + 1] holds
                    // the button for listItems[i].
                    control.Children.Add(checkBoxButton);
                }
            }
        }
	}
}
