/*
 * Asynchronous contract fetching parameter lists and app data, each typed to fail with
 * ParameterException.
 */
using System.Threading.Tasks;

namespace Work
{
    public interface IParameterDataService
    {
        Task<Outcome<System.Collections.Generic.List<ParameterDataModel>, ParameterException>> GetParameter();
        Task<Outcome<AppDataModel, ParameterException>> GetAppInfo();
    }
}
