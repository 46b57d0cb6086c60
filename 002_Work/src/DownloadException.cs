/*
 * An exception that only carries a message and its inner cause.
 */
using System;

namespace Work
{
    public class DownloadException : Exception
    {
        public DownloadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
