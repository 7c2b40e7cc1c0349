/*
 * Holds one Wi-Fi access point: its colon-separated BSSID and RSSI.
 */
namespace ZenreRix
{
    public class WifiInfo
    {
        public string BssId { get; set; }

        public int Rssi { get; set; }
    }
}
