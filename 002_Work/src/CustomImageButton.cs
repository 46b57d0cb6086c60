/*
 * Extends ImageButton with an IsEnabled that also dims the button, using OpacityDisabled (default
 * 0.5) while disabled and full opacity while enabled. A binding change runs IsEnabledChanged,
 * which calls the setter, which syncs base.IsEnabled and Opacity.
 */
using Xamarin.Forms;

namespace Work
{
    public class CustomImageButton : ImageButton
    {
        public static BindableProperty OpacityDisabledProperty = BindableProperty.CreateAttached("OpacityDisabled", typeof(double), typeof(BindableObject), 0.5, BindingMode.OneWay);

        public static BindableProperty IsEnabledProperty = BindableProperty.CreateAttached("IsEnabled", typeof(bool), typeof(BindableObject), true, BindingMode.TwoWay, propertyChanged: IsEnabledChanged);

        public double OpacityDisabled
        {
            get { return (double)GetValue(OpacityDisabledProperty); }
            set { SetValue(OpacityDisabledProperty, value); }
        }

        public new bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set
            {
                SetValue(IsEnabledProperty, value);
                base.IsEnabled = value;
                // Opacity is computed only when IsEnabled is assigned; changing OpacityDisabled
                // later does not update a button that is already disabled.
                base.Opacity = (value) ? 1d : OpacityDisabled;
            }
        }
        private static void IsEnabledChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            CustomImageButton ibtn = bindable as CustomImageButton;
            // Re-entering the setter stores an unchanged value, so the change callback does not
            // fire again.
            ibtn.IsEnabled = (bool)newvalue;
        }
        public CustomImageButton()
        {
            // IsEnabled defaults to true here, so a new button starts at opacity 1.
            base.Opacity = (IsEnabled) ? 1d : OpacityDisabled;
        }
    }
}
