using System.Threading.Tasks;

namespace Work
{
    /// <summary>
    /// ILoginInteractor
    /// </summary>
    internal interface ILoginInteractor
    {
        /// <summary>
        /// Perform the login with the given credentials
        /// </summary>
        /// <param name="loginVm">information relating to the login request</param>
        Task DoLogin(LoginViewModel loginVm);
    }
}
