/*
 * Handles the login flow. The view binds LoginUserText to the pin in the presenter's own
 * LoginViewModel, and ActionLogin passes that model to the interactor. The interactor then calls
 * back ActionLoginSuccess or ActionLoginError, which update the view or route to the home page.
 */
using Xamarin.Forms;


namespace Work
{
    class LoginPresenter:ILoginDataPresenter, ILoginInputActionPresenter, ILoginOutputActionPresenter
    {
        private ILoginView _view;
        private ILoginRouter _router;
        private ILoginInteractor _interactor;

        //Login viewmodel
        private LoginViewModel _loginVm = new LoginViewModel();

        public LoginPresenter(ILoginView view)
        {
            _view = view;
            _router = new LoginRouter(view);
            _interactor = new LoginInteractor(this);
        }

        public void ActionLogin()
        {
            // login action - Fire and Forget
            _interactor.DoLogin(_loginVm);
        }

        public void ActionLoginSuccess()
        {
            //resetting error messages
            _view.UpdateErrorMessage(null);
            //going to home page
            _router.GoToHome();
        }

        public void ActionLoginError(LoginException e)
        {
            // Every login error shows the same message and re-enables the login control, so the
            // user can try again.
            _view.UpdateErrorMessage("Pin errato");
            _view.EnableLogin();
        }

        public string LoginUserText
        {
            get => _loginVm.Pin;
            set => _loginVm.Pin = value;
        }
    }
}
