/*
 * Wraps three interchangeable input controls (a text entry, a date picker and a picker) behind one
 * view, showing and enabling just the one that InputType selects. Bindable properties carry
 * settings in from the page and push results such as Value, DateValue and Checked back out. The
 * constructor points the inner XAML at this object so its controls bind to those properties.
 * Events from the inner controls are filtered by the current InputType and re-raised through
 * Completed, and SetFocus sends focus to whichever control is active.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomInput : ContentView
    {
        public delegate void DlgCompleted(object sender, EventArgs e);

        /// <summary>
        /// Raised with the inner control as sender, not this view, so a handler that needs the
        /// CustomInput itself must get it some other way.
        /// </summary>
        public event DlgCompleted Completed;
        public enum EN_INPUTTYPE
        {
            ENTRY = 0,
            DATE = 1,
            PICKER = 2
        }

        /// <summary>
        /// Changing it reruns InputSelector. Xamarin raises propertyChanged only on an actual
        /// change, so if the ENTRY default is never set, InputSelector is never called and the
        /// children keep the visibility declared in the XAML.
        /// </summary>
        public static BindableProperty InputTypeProperty = BindableProperty.CreateAttached(
            "InputType",
            typeof(EN_INPUTTYPE),
            typeof(BindableObject),
            EN_INPUTTYPE.ENTRY,
            BindingMode.TwoWay,
            propertyChanged: OnInputTypeChanged);

        public EN_INPUTTYPE InputType
        {
            get { return (EN_INPUTTYPE)GetValue(InputTypeProperty); }
            set { SetValue(InputTypeProperty, value); }
        }

        public static BindableProperty FontSizeProperty = BindableProperty.CreateAttached(
           "FontSize",
           typeof(double),
           typeof(BindableObject),
           (double)12,
           BindingMode.TwoWay,
           propertyChanged: OnFontSizeChanged);

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// OneWayToSource, so the control pushes it out to the page's binding source. It becomes
        /// true after a picker or date selection, and no code here sets it back to false; entry
        /// completion never touches it.
        /// </summary>
        public static BindableProperty CheckedProperty = BindableProperty.CreateAttached(
           "Checked",
           typeof(bool),
           typeof(BindableObject),
           false,
           BindingMode.OneWayToSource);

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        /// <summary>
        /// Also OneWayToSource; besides the inner XAML bindings, it is written by DateValue's
        /// setter, so after a date is assigned it holds that date as short date text.
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.CreateAttached(
          "Value",
          typeof(string),
          typeof(BindableObject),
          null,
          BindingMode.OneWayToSource);
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Replacing the whole list updates bindings, but adding to the same list instance raises
        /// no property change, because SetValue with an equal reference does nothing.
        /// </summary>
        public static BindableProperty PickerValuesProperty = BindableProperty.CreateAttached(
          "PickerValues",
          typeof(List<string>),
          typeof(BindableObject),
          null,
          BindingMode.TwoWay);
        public List<string> PickerValues
        {
            get { return (List<string>)GetValue(PickerValuesProperty); }
            set { SetValue(PickerValuesProperty, value); }
        }

        public static BindableProperty DateValueProperty = BindableProperty.CreateAttached(
         "DateValue",
         typeof(DateTime),
         typeof(BindableObject),
         DateTime.MinValue,
         BindingMode.OneWayToSource);

        public DateTime DateValue
        {
            get { return (DateTime)GetValue(DateValueProperty); }
            // Only assignments through this CLR setter refresh Value; a binding or a direct
            // SetValue on DateValueProperty bypasses it. ToShortDateString follows the current
            // culture, so the same date may read month-first or day-first.
            set
            {
                SetValue(DateValueProperty, value);
                SetValue(ValueProperty, value.ToShortDateString());
            }
        }

        public static BindableProperty HeaderIconSourceProperty = BindableProperty.CreateAttached(
         "HeaderIconSource",
         typeof(ImageSource),
         typeof(BindableObject),
         null,
         BindingMode.TwoWay);

        public ImageSource HeaderIconSource
        {
            get { return (ImageSource)GetValue(HeaderIconSourceProperty); }
            set { SetValue(HeaderIconSourceProperty, value); }
        }

        public static BindableProperty PlaceholderProperty = BindableProperty.CreateAttached(
         "Placeholder",
         typeof(string),
         typeof(BindableObject),
        null,
        BindingMode.OneWay);
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public static BindableProperty KeyboardTypeProperty = BindableProperty.CreateAttached(
         "KeyboardType",
         typeof(Keyboard),
         typeof(BindableObject),
         Keyboard.Default,
        BindingMode.OneWay);
        public Keyboard KeyboardType
        {
            get { return (Keyboard)GetValue(KeyboardTypeProperty); }
            set { SetValue(KeyboardTypeProperty, value); }
        }

        public static BindableProperty IsPasswordProperty = BindableProperty.CreateAttached(
         "IsPassword",
         typeof(bool),
         typeof(BindableObject),
        false,
        BindingMode.TwoWay);
        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }

        /// <summary>
        /// Set true only by a date selection while in DATE mode; being TwoWay, the page can reset
        /// it to false.
        /// </summary>
        public static BindableProperty IsDateSelectedProperty = BindableProperty.CreateAttached(
        "IsDateSelected",
        typeof(bool),
        typeof(BindableObject),
       false,
       BindingMode.TwoWay);

        public bool IsDateSelected
        {
            get { return (bool)GetValue(IsDateSelectedProperty); }
            set { SetValue(IsDateSelectedProperty, value); }
        }

        private static void OnInputTypeChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = bindable as CustomInput;
            // Applies the new mode at once so the visible control matches InputType after every
            // change.
            view.InputSelector();
        }
        private static void OnFontSizeChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = bindable as CustomInput;
            // Writes the incoming value back through FontSize; SetValue with an equal value raises
            // no further change, so this does not loop.
            view.FontSize = (double)newvalue;
        }

        public DateTime MinDate
        {
            get
            {
                return new DateTime(1900, 1, 1);
            }
        }

        /// <summary>
        /// Computed on each read, but without change notification a binding keeps the day it first
        /// read, so a view left open past midnight still caps at the earlier day.
        /// </summary>
        public DateTime MaxDate
        {
            get
            {
                return DateTime.Today;
            }
        }

        public CustomInput()
        {
            InitializeComponent();

            // Subscribed once per instance; the handlers check InputType, so events from hidden
            // controls are ignored, except entry completion, which is always forwarded.
            EntryControl.Completed += EntryControl_Completed;
            DateControl.DateSelected += DateControl_DateSelected;
            PickerControl.SelectedIndexChanged += PickerControl_SelectedIndexChanged;

            // The XAML bindings inside resolve against this control, so bound properties like
            // Value, Placeholder, MinDate and MaxDate are read from here, while bindings set on the
            // control itself by a page keep the page's context.
            Content.BindingContext = this;

            // SetDefaultDateIfNull runs each time the date picker gains focus, before the user
            // picks anything.
            this.DateControl.Focused += (sender, e) =>
            {
                DateControl.SetDefaultDateIfNull();
            };
        }

        /// <summary>
        /// Each case shows and enables exactly one child and hides and disables the other two; a
        /// value outside the three named ones matches no case and leaves the controls as they were.
        /// </summary>
        public void InputSelector()
        {
            switch (InputType)
            {
                case EN_INPUTTYPE.ENTRY:
                    EntryControl.IsVisible = true;
                    EntryControl.IsEnabled = true;
                    DateControl.IsVisible = false;
                    DateControl.IsEnabled = false;
                    PickerControl.IsVisible = false;
                    PickerControl.IsEnabled = false;
                    break;
                case EN_INPUTTYPE.DATE:
                    EntryControl.IsVisible = false;
                    EntryControl.IsEnabled = false;
                    DateControl.IsVisible = true;
                    DateControl.IsEnabled = true;
                    PickerControl.IsVisible = false;
                    PickerControl.IsEnabled = false;
                    break;
                case EN_INPUTTYPE.PICKER:
                    EntryControl.IsVisible = false;
                    EntryControl.IsEnabled = false;
                    DateControl.IsVisible = false;
                    DateControl.IsEnabled = false;
                    PickerControl.IsVisible = true;
                    PickerControl.IsEnabled = true;
                    break;
            }
        }

        private void PickerControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Guarded so a picker hidden by another mode cannot mark the input checked or raise
            // Completed.
            if (InputType == EN_INPUTTYPE.PICKER)
            {
                Checked = true;
                Completed?.Invoke(sender, e);
            }
        }

        private void DateControl_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (InputType == EN_INPUTTYPE.DATE)
            {
                // IsDateSelected and Checked are set before Completed is raised, so handlers
                // already see both flags true.
                IsDateSelected = true;
                Checked = true;
                Completed?.Invoke(sender, e);
            }
        }

        private void EntryControl_Completed(object sender, EventArgs e)
        {
            // Leaves Checked untouched, so finishing text input never marks the control checked
            // through this path.
            Completed?.Invoke(sender, e);
        }

        /// <summary>
        /// Focuses only the active child; in DATE mode this also fires the focus handler added in
        /// the constructor.
        /// </summary>
        public void SetFocus()
        {
            switch (InputType)
            {
                case EN_INPUTTYPE.ENTRY:
                    EntryControl.Focus();
                    break;
                case EN_INPUTTYPE.DATE:
                    DateControl.Focus();
                    break;
                case EN_INPUTTYPE.PICKER:
                    PickerControl.Focus();
                    break;
            }
        }
    }
}
