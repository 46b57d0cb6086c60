using System.Threading.Tasks;

namespace Work
{
    /// <summary>
    /// ILoginDataService
    /// </summary>
    public interface ILoginDataService
    {
        /// <summary>
        /// Verify that the login parameters are correct
        /// </summary>
        /// <param name="loginAuthModel">information relating to the login request to verify</param>
        Task<Outcome<TechnicianModel, LoginException>> DoLogin(LoginViewModel loginAuthModel);
    }
}
