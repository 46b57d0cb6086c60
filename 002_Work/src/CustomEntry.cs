/*
 * Adds a bindable BorderVisible flag to Entry; it defaults to true, so the border shows unless it
 * is set false.
 */
using Xamarin.Forms;

namespace Work
{
    public class CustomEntry : Entry
    {
        public static BindableProperty BorderVisibleProperty = BindableProperty.CreateAttached(
            propertyName: "BorderVisible",
            returnType: typeof(bool),
            declaringType: typeof(BindableObject),
            defaultValue: true,
            defaultBindingMode: BindingMode.OneWay);

        public bool BorderVisible
        {
            get { return (bool)GetValue(BorderVisibleProperty); }
            set { SetValue(BorderVisibleProperty, value); }
        }
    }
}
