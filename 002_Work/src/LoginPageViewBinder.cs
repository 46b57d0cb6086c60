/*
 * Binds the login page to a login presenter. Its bindable properties raise change notifications,
 * and its command turns login off before passing the action to the presenter. The entered user
 * name is stored in the presenter rather than here, and the error display comes from session
 * connectivity plus an optional message.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Work
{
    class LoginPageViewBinder : BaseViewModel, ILoginView
    {
        #region Fields
        private bool _LoginEnabled;
        private string _errorText;
        private bool _loginErrorIsVisible;
        /// <summary>
        /// Both presenter fields hold the same LoginPresenter instance, seen through two
        /// interfaces: one for actions and one for entered data.
        /// </summary>
        public ILoginInputActionPresenter _presenter;
        public ILoginDataPresenter _dataPresenter;
        #endregion
        #region Properties
        public LoginPageView CurrentPage { get; private set; }
        public ICommand LoginCommand { get; private set; }
        public LoginPageViewBinder(LoginPageView view)
        {
            this.CurrentPage = view;
            var presenter = new LoginPresenter(this);
            _presenter = presenter;
            _dataPresenter = presenter;

            LoginCommand = new Command(this.ExecuteLogin);
            this.LoginErrorIsVisible = false;
            EnableLogin();
        }
        public string LoginUser
        {
            get
            {
                // There is no backing field: reads and writes go to the presenter's data, so the
                // presenter sees the typed value without a separate sync step.
                return _dataPresenter.LoginUserText;
            }
            set
            {
                _dataPresenter.LoginUserText = value;
                OnPropertyChanged(nameof(LoginUser));
            }
        }
        public bool LoginEnabled
        {
            get
            {
                return _LoginEnabled;
            }
            set
            {
                _LoginEnabled = value;
                OnPropertyChanged(nameof(LoginEnabled));
            }
        }
        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                _errorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }
        public bool LoginErrorIsVisible
		{
			get
			{
				return _loginErrorIsVisible;
			}
			set
			{
				_loginErrorIsVisible = value;
				OnPropertyChanged(nameof(LoginErrorIsVisible));
			}
		}
        public string VersionText => SessionManager.Instance.AppVersion;
        #endregion

        #region Logic
        public void ExecuteLogin()
        {
            // Turning the flag off first blocks a second tap while the login runs; EnableLogin
            // turns it back on.
            LoginEnabled = false;
            _presenter.ActionLogin();
        }
        public void EnableLogin()
        {
            LoginEnabled = true;
        }

        /// <summary>
        /// Visibility first follows connectivity: when offline, the fixed offline message is shown;
        /// when online, the label is hidden but keeps its old text. A non-null errorText then
        /// overrides both, so it is shown even when online. For example, online with null leaves
        /// the label hidden.
        /// </summary>
        public void UpdateErrorMessage(string errorText = null)
        {
            LoginErrorIsVisible = !SessionManager.Instance.IsConnected;

            if (!SessionManager.Instance.IsConnected)
            {
                ErrorText = "Connessione internet assente - collegarsi per effettuare il login.";
            }
            if (errorText != null)
            {
                ErrorText = errorText;
                LoginErrorIsVisible = true;
            }
        }
        #endregion
    }
}
