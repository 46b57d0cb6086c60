// Stand-in for the Honeywell handheld's barcode reader (a device): the start's `scan CODE`
// command pulls the trigger of every open reader.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Honeywell.AIDC.CrossPlatform
{
    public class BarcodeDataArgs : EventArgs
    {
        public BarcodeDataArgs(string data, DateTime timeStamp)
        {
            Data = data;
            TimeStamp = timeStamp;
        }

        public string Data { get; }
        public DateTime TimeStamp { get; }
    }

    public class BarcodeReader
    {
        static readonly List<BarcodeReader> Open = new List<BarcodeReader>();

        public event EventHandler<BarcodeDataArgs> BarcodeDataReady;

        public Task<bool> OpenAsync()
        {
            lock (Open)
                if (!Open.Contains(this)) Open.Add(this);
            return Task.FromResult(true);
        }

        public Task CloseAsync()
        {
            lock (Open) Open.Remove(this);
            return Task.CompletedTask;
        }

        // Driver: every open reader reads data.
        public static void PullTrigger(string data)
        {
            BarcodeReader[] readers;
            lock (Open) readers = Open.ToArray();
            foreach (var reader in readers)
                reader.BarcodeDataReady?.Invoke(reader, new BarcodeDataArgs(data, DateTime.Now));
        }
    }
}
