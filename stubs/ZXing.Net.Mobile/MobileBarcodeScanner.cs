// Stand-in for ZXing.Net.Mobile's camera scanner (a device): Scan() waits until the start's
// `camera CODE` command shows the camera a code.
using System.Collections.Generic;
using System.Threading.Tasks;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        static readonly List<TaskCompletionSource<Result>> Waiting = new List<TaskCompletionSource<Result>>();

        public Task<Result> Scan()
        {
            var scan = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (Waiting) Waiting.Add(scan);
            return scan.Task;
        }

        // Driver: the camera sees code; completes every waiting Scan() and says if there was one.
        public static bool Show(string code)
        {
            TaskCompletionSource<Result>[] scans;
            lock (Waiting)
            {
                scans = Waiting.ToArray();
                Waiting.Clear();
            }
            foreach (var scan in scans)
                scan.SetResult(new Result(code, null, null, BarcodeFormat.CODE_128));
            return scans.Length > 0;
        }
    }
}
