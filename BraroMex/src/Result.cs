/*
 * Holds one device message: ID, type, untyped data body and reply text.
 */
namespace BraroMex
{
    public class Result
    {
        public string DeviceID { get; set; }
        public string MsgType { get; set; }
        public object DataBody { get; set; }
        public string ReplyMsg { get; set; }
    }
}
