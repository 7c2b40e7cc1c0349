/*
 * Carries one message's device ID, message type, untyped parsed body and reply string.
 */
using System;

namespace Jt705DataParser
{
    public class Result
    {
        public string DeviceID { get; set; }

        public string MsgType { get; set; }

        public Object DataBody { get; set; }

        public string ReplyMsg { get; set; }

    }
}
