/*
 * Sends the login request to the remote service and passes the outcome to the presenter. If the
 * call succeeds and the credentials are accepted, it stores the session data, starts the sync
 * queue and signals success. Rejected credentials and failed calls both become a login error.
 */
using Xamarin.Forms;


namespace Work
{
    class LoginInteractor : ILoginInteractor
    {
        private ILoginOutputActionPresenter _presenter;

        public LoginInteractor(ILoginOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        public async System.Threading.Tasks.Task DoLogin(LoginViewModel loginVm)
        {
            var result = await RemoteDataManager.Instance.LoginDataService.DoLogin(loginVm);
            switch(result.Event)
            {
                case OutcomeEvents.success:
                    // A successful call can still carry a refused login, which is reported as
                    // authFailed.
                    if (!result.Element.LoginSuccess)
                    {
                        _presenter.ActionLoginError(new LoginException(LoginException.Types.authFailed));
                    }
                    else
                    {
                        //saving login data
                        await SessionManager.Instance.StoreLoginData(loginVm.Pin, result.Element);

                        //Queue initialization for data sync service after login
                        DataQueueManager.Instance.Initialize();

                        //actual login action
                        _presenter.ActionLoginSuccess();
                    }
                    break;
                case OutcomeEvents.error:
                    // The error from the service result is passed on unchanged; an event other
                    // than success or error reaches no presenter call.
                    _presenter.ActionLoginError(result.Error);
                    break;
            }
        }
    }
}
