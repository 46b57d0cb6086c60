/*
 * Declares media downloads that yield either the file bytes or a DownloadException in an Outcome,
 * optionally reporting progress.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Work
{
    public interface IDownloadService
    {
        Task<Outcome<byte[], DownloadException>> DownloadMediaFile(string url, CancellationToken cancellationToken);
        /// <summary>
        /// A call with only a URL and token binds to the overload above, because C# prefers it to
        /// filling the default reporter.
        /// </summary>
        Task<Outcome<byte[], DownloadException>> DownloadMediaFile(string fileurl, CancellationToken cancellationToken, IProgress<DownloadProgress> progressReporter = null);
    }
}
