/*
 * Asynchronous contract returning version data in an Outcome with ParameterException errors.
 */
using System.Threading.Tasks;

namespace Work
{
    public interface IVersionDataService
    {
        Task<Outcome<VersionModel, ParameterException>> GetVersionData();
    }
}
