/*
 * A ListView carrying a bindable SelectionColor, lawn green unless set; the class itself only
 * stores the value and does not draw with it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
    public class SelectionColorListView : ListView
    {
        public static readonly BindableProperty SelectionColorProperty =
          BindableProperty.Create("SelectionColor",
                                  typeof(Color),
                                  typeof(SelectionColorListView),
                                  Color.LawnGreen);

        public Color SelectionColor
        {
            get { return (Color)GetValue(SelectionColorProperty); }
            set { SetValue(SelectionColorProperty, value); }
        }
    }
}
