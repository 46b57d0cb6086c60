/*
 * Contract with one method that opens a store given a URL.
 */
namespace Work
{
    public interface IUpdateAppDependency
    {
        void OpenStore(string url);
    }
}
