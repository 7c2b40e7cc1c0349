using System;

namespace ZenreRix
{
    /// <summary>
    /// Holds one decoded message: the device, its message type, the decoded body and any reply
    /// text.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public string MsgType { get; set; }

        /// <summary>
        /// 消息正文
        /// </summary>
        public Object DataBody { get; set; }

        /// <summary>
        /// Reply text to send back to the device; it can be empty.
        /// </summary>
        public string ReplyMsg { get; set; }

    }
}
