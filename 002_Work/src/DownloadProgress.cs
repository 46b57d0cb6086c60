/*
 * Snapshot of a download's progress: the file name, bytes received so far, the total when known,
 * and a cancellation token. FileData is the only property settable after construction.
 */
using System.Threading;

namespace Work
{
    public class DownloadProgress
    {
        public DownloadProgress(string fileName, long bytesReceived, long? totalBytes, CancellationToken cancToken)
        {
            this.Filename = fileName;
            this.BytesReceived = bytesReceived;
            this.TotalBytes = totalBytes;
            this.CancToken = cancToken;
        }

        public CancellationToken CancToken
        {
            get;
            private set;
        }

        public long? TotalBytes
        {
            get;
            private set;
        }

        public long BytesReceived
        {
            get;
            private set;
        }

        public double PercentComplete
        {
            get
            {
                // An unknown total reports 0 instead of dividing; otherwise it is a fraction, e.g.
                // 512 of 2048 bytes gives 0.25.
                if (this.TotalBytes.HasValue == false)
                    return 0.0;

                return (double)this.BytesReceived / (double)this.TotalBytes.Value;
            }
        }

        public string Filename
        {
            get;
            private set;
        }

        public bool IsFinished
        {
            // With an unknown total the lifted comparison is false, so it never reads as finished.
            get { return this.BytesReceived == this.TotalBytes; }
        }

        public byte[] FileData { get; set; }
    }
}
