/*
 * Renders a string-to-int dictionary as a white, rounded two-row table in which each entry becomes
 * a column with its key above its value. Each change to Value rebuilds Content from scratch in
 * ValuePropertyChanged. If Command is non-null at that moment, an orange "Actual Data" frame is
 * added below the table, and tapping it runs Command. Command and CommandParameter have no change
 * callback, so Command must be set before Value for the button to appear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace LanriNia.CustomControls
{
    public class TableFrame : Frame
    {
        /// <summary>
        /// Content padding is zero, so the grid runs to the frame's rounded edges; the margin is 15
        /// horizontally and 10 vertically.
        /// </summary>
        public TableFrame()
        {
            this.CornerRadius = 5;
            this.Padding = 0;
            this.Margin = new Thickness(15, 10);
            this.HasShadow = false;
            this.BackgroundColor = Color.White;
        }

        /// <summary>
        /// The default is one empty dictionary shared by every TableFrame. The callback fires only
        /// when a different instance is assigned, so a frame shows nothing until Value gets a new
        /// dictionary; mutating the current one does not rebuild it.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
          BindableProperty.Create(nameof(Value), typeof(IDictionary<string, int>), typeof(TableFrame), new Dictionary<string, int>(), BindingMode.TwoWay, null, ValuePropertyChanged);

        public IDictionary<string, int> Value
        {
            get { return (IDictionary<string, int>)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Discards any earlier labels and button and builds a new layout on each change.
        /// </summary>
        private static void ValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TableFrame)bindable;
            if (control != null)
            {
                var items = (IDictionary<string, int>)newValue;

                var masterStack = new StackLayout();

                var grid = new Grid();

                // Adds one star-width column per entry, so all columns share the width equally;
                // three entries get a third each.
                for (int i = 0; i < items.Count; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                }

                // Row 0 holds the keys and row 1 the values, and both rows size to their labels.
                grid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });

                grid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });

                // Copies keys and values in the same enumeration order, so index j pairs each key
                // with its own value. For example, {"In": 3, "Out": 5} puts In and Out in row 0
                // with 3 and 5 beneath them.
                var names = new List<string>();
                var values = new List<int>();


                foreach (var item in items)
                {
                    names.Add(item.Key);
                    values.Add(item.Value);
                }

                // Visits every cell of the 2-by-N grid and places exactly one label per column in
                // each row.
                for (int i = 0; i < grid.RowDefinitions.Count; i++)
                {
                    for (int j = 0; j < grid.ColumnDefinitions.Count; j++)
                    {
                        if (i == 0)
                        {
                            var label = new Label()
                            {
                                Text = names[j],
                                FontSize = 12,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Style = (Style)Application.Current.Resources["lbl_regular_text"]

                            };

                            grid.Children.Add(label, j, i);
                        }
                        else if (i == 1)
                        {
                            var label = new Label()
                            {
                                Text = values[j].ToString(),
                                FontSize = 12,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Style = (Style)Application.Current.Resources["lbl_regular_text"]
                            };

                            grid.Children.Add(label, j, i);
                        }
                    }
                }

                masterStack.Children.Add(grid);

                // Command is read only here, so assigning it later adds no button until Value
                // changes again.
                if (control.Command != null)
                {
                    var button = new Frame()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#ffbd87"),
                        Content = new StackLayout()
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                new Label()
                                {
                                    Text = "Actual Data",
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    TextColor = Color.Black,
                                    Style = (Style)Application.Current.Resources["lbl_regular_text"]
                                },
                            }
                        }
                    };

                    var tap = new TapGestureRecognizer();
                    // The handler captures control, so Command and CommandParameter are read at
                    // tap time, not at build time.
                    tap.Tapped += (sender, e) =>
                    {
                        // Falls back to the tap's EventArgs when CommandParameter is null.
                        var command = control.CommandParameter ?? e;
                        // A null Command gives true here, but the null-conditional Execute then
                        // does nothing.
                        if (control.Command?.CanExecute(command) ?? true)
                            control.Command?.Execute(command);
                    };

                    button.GestureRecognizers.Add(tap);

                    masterStack.Children.Add(button);
                }

                control.Content = masterStack;
            }
        }

        public event EventHandler<EventArgs> Tapped;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// Both properties are two-way and have no change callback, so updating them never rebuilds
        /// the content.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TableFrame), null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TableFrame), null, BindingMode.TwoWay);
    }
}
