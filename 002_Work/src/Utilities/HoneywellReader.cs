using System;
using Honeywell.AIDC.CrossPlatform;

namespace Work.Utilities
{
    /// <summary>
    /// The handheld's barcode reader, opened once; every read is kept in BarcodeData and
    /// BarcodeTimestamp and then announced through ScanEvent.
    /// </summary>
    public class HoneywellReader
    {
        private static HoneywellReader _instance;

        public static HoneywellReader GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HoneywellReader();
            }
            return _instance;
        }

        public event EventHandler ScanEvent;

        public string BarcodeData { get; private set; }
        public DateTime BarcodeTimestamp { get; private set; }

        private HoneywellReader()
        {
            var reader = new BarcodeReader();
            reader.BarcodeDataReady += (sender, e) =>
            {
                BarcodeData = e.Data;
                BarcodeTimestamp = e.TimeStamp;
                ScanEvent?.Invoke(this, EventArgs.Empty);
            };
            reader.OpenAsync();
        }
    }
}
