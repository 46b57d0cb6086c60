/*
 * Contract with one synchronous method returning a version as a string.
 */
namespace Work
{
    public interface IVersionService
    {
        string GetVersion();
    }
}
