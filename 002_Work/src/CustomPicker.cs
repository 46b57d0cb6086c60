/*
 * A Picker with an added bindable Placeholder string, empty by default, that this class only
 * stores.
 */
using Xamarin.Forms;

namespace Work
{
	public class CustomPicker : Picker
	{
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(CustomPicker), string.Empty);

		public string Placeholder
		{
			get { return (string)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}
	}
}
