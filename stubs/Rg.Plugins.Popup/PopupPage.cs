// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown as a modal page, with the
// animation hooks that PopupNavigation calls around push and pop.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    /// <summary>
    /// Empty here, whereas the real interface declares the methods that animate a popup in and out,
    /// so no animation runs for a popup in this stub.
    /// </summary>
    public interface IPopupAnimation
    {
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        protected virtual bool OnBackgroundClicked() => true;

        protected virtual void OnAppearingAnimationBegin() { }
        protected virtual void OnAppearingAnimationEnd() { }
        protected virtual void OnDisappearingAnimationBegin() { }
        protected virtual void OnDisappearingAnimationEnd() { }

        protected virtual Task OnAppearingAnimationBeginAsync() => Task.CompletedTask;
        protected virtual Task OnAppearingAnimationEndAsync() => Task.CompletedTask;
        protected virtual Task OnDisappearingAnimationBeginAsync() => Task.CompletedTask;
        protected virtual Task OnDisappearingAnimationEndAsync() => Task.CompletedTask;

        internal async Task AppearingAnimationBegin()
        {
            OnAppearingAnimationBegin();
            await OnAppearingAnimationBeginAsync();
        }

        internal async Task AppearingAnimationEnd()
        {
            OnAppearingAnimationEnd();
            await OnAppearingAnimationEndAsync();
        }

        internal async Task DisappearingAnimationBegin()
        {
            OnDisappearingAnimationBegin();
            await OnDisappearingAnimationBeginAsync();
        }

        internal async Task DisappearingAnimationEnd()
        {
            OnDisappearingAnimationEnd();
            await OnDisappearingAnimationEndAsync();
        }
    }
}
