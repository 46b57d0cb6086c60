/*
 * Defines a Button subclass that carries a free-form tag object and a text-wrapping choice as
 * bindable properties, and exposes its own Pressed and Released events. Those events are raised
 * only through OnPressed and OnReleased, so subscribers hear nothing until some caller invokes
 * those methods.
 */
using System;
using Xamarin.Forms;

namespace Work
{
	public class CustomButton : Button
	{
		/// <summary>
		/// Default is null, so TagValue is null until set or bound; any object type is accepted.
		/// </summary>
		public static BindableProperty TagValueProperty = BindableProperty.CreateAttached("TagValue", typeof(object), typeof(BindableObject), null, BindingMode.OneWay);
		public object TagValue
		{
			get { return GetValue(TagValueProperty); }
			set { SetValue(TagValueProperty, value); }
		}

		/// <summary>
		/// These hide Button's events, so handlers attached through a Button-typed reference go to
		/// the base events instead.
		/// </summary>
		public new event EventHandler Pressed;
		public new event EventHandler Released;

		public enum WrapMode { WRAP, NOWRAP };

        /// <summary>
        /// Defaults to NOWRAP, so text is not wrapped unless WRAP is set.
        /// </summary>
        public static BindableProperty TextWrappingModeProperty = BindableProperty.CreateAttached("TextWrappingMode", typeof(WrapMode), typeof(BindableObject), WrapMode.NOWRAP, BindingMode.OneWay);

        public WrapMode TextWrappingMode
        {
            get { return (WrapMode)GetValue(TextWrappingModeProperty); }
            set { SetValue(TextWrappingModeProperty, value); }
        }
        
        public virtual void OnPressed()
        {
            if (Pressed != null)
                Pressed(this, EventArgs.Empty);
        }

        public virtual void OnReleased()
        {
            if (Released != null)
                Released(this, EventArgs.Empty);
        }
    }

}
