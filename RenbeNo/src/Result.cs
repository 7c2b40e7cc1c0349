/*
 * Carries one parsed message's device ID, type, decoded body and reply text for JSON
 * serialization.
 */
namespace RenbeNo
{
    public class Result
    {
        //设备ID
        public string DeviceID { get; set; }

        //消息类型
        public string MsgType { get; set; }

        //数据对象
        public object DataBody { get; set; }

        //回复报文
        public string ReplyMsg { get; set; }
    }
}
