using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Builds the frames and commands that the tests send, and reads what receiveData returns.
    /// </summary>
    public static class Frame
    {
        public const string Terminal = "000012345678";

        /// <summary>
        /// 7E, message id, attributes (body length), terminal, flow id, body, XOR check byte, 7E,
        /// with 7E and 7D escaped as 7D 02 and 7D 01.
        /// </summary>
        public static string Build(string msgId, string flowId, string body)
        {
            byte[] raw = Convert.FromHexString(msgId + (body.Length / 2).ToString("X4") + Terminal + flowId + body);
            byte check = 0;
            foreach (byte b in raw)
                check ^= b;
            var sb = new StringBuilder("7E");
            foreach (byte b in raw.Append(check))
                sb.Append(b == 0x7E ? "7D02" : b == 0x7D ? "7D01" : b.ToString("X2"));
            return sb.Append("7E").ToString();
        }

        /// <summary>
        /// The 28 fixed bytes of a 0x0200 body: latitude 22.543210, longitude 114.123456,
        /// altitude 0x7D, speed 10.0, direction 0x7E, time 2024-01-02 03:04:05.
        /// </summary>
        public static string Fixed(string alarm = "00000000", string status = "00000000")
        {
            return alarm + status + "0157FB6A06CD62C0007D0064007E240102030405";
        }

        public static string Text(string command)
        {
            return Convert.ToHexString(Encoding.ASCII.GetBytes(command));
        }

        public static JObject Json(string result)
        {
            return result == null ? null : JObject.Parse(result);
        }

        /// <summary>
        /// The bytes between the reply's 7E flags with the escapes undone.
        /// </summary>
        public static byte[] Unwrap(string reply)
        {
            Assert.Matches("^7E([0-9A-F]{2})+7E$", reply);
            byte[] raw = Convert.FromHexString(reply[2..^2]);
            var bytes = new List<byte>();
            for (int i = 0; i < raw.Length; i++)
                bytes.Add(raw[i] != 0x7D ? raw[i] : raw[++i] == 0x01 ? (byte)0x7D : (byte)0x7E);
            Assert.DoesNotContain((byte)0x7E, raw);
            return bytes.ToArray();
        }

        /// <summary>
        /// Checks the 0x8001 acknowledgement: terminal, a flow id of its own, the answered flow
        /// id, 0200, result 0, and an XOR check byte.
        /// </summary>
        public static void AssertAck(string reply, string flowId)
        {
            byte[] ack = Unwrap(reply);
            Assert.Equal(18, ack.Length);
            Assert.Equal("80010005" + Terminal, Convert.ToHexString(ack, 0, 10));
            Assert.Equal(flowId + "020000", Convert.ToHexString(ack, 12, 5));
            Assert.Equal(0, ack.Aggregate(0, (x, b) => x ^ b));
        }

        /// <summary>
        /// Sends a 0x0200 report (flow id 7, the fixed fields and the items GSM 18 and battery 85),
        /// checks the fields every part reads the same way and the acknowledgement, and returns
        /// the DataBody.
        /// </summary>
        public static JToken AssertLocationReport(Func<string, string> receiveData, string alarm, string status)
        {
            var result = Json(receiveData(Build("0200", "0007", Fixed(alarm, status) + "300112D40155")));

            Assert.Equal("12345678", (string)result["DeviceID"]);
            Assert.Equal("Location", (string)result["MsgType"]);
            var body = result["DataBody"];
            Assert.Equal(7, (int)body["Index"]);
            Assert.Equal(34, (int)body["DataLength"]);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), (DateTime)body["GpsTime"]);
            Assert.Equal(-22.54321, (double)body["Latitude"], 6);
            Assert.Equal(-114.123456, (double)body["Longitude"], 6);
            Assert.Equal(125, (int)body["Altitude"]);
            Assert.Equal(10, (int)body["Speed"]);
            Assert.Equal(126, (int)body["Direction"]);
            Assert.Equal(18, (int)body["GSMSignal"]);
            Assert.Equal(85, (int)body["Battery"]);
            AssertAck((string)result["ReplyMsg"], "0007");
            return body;
        }

        public const string TimeRequest = "(864000000000001,1,Q0,BASE,2,TIME)";

        /// <summary>
        /// The DataBody of a frame that must give a Location result.
        /// </summary>
        public static JToken Location(Func<string, string> receiveData, string frame)
        {
            var result = Json(receiveData(frame));
            Assert.Equal("Location", (string)result["MsgType"]);
            return result["DataBody"];
        }

        /// <summary>
        /// A message id other than the location ones gives heartbeat with no reply.
        /// </summary>
        public static void AssertHeartbeat(Func<string, string> receiveData, string frame)
        {
            var result = Json(receiveData(frame));
            Assert.Equal("12345678", (string)result["DeviceID"]);
            Assert.Equal("heartbeat", (string)result["MsgType"]);
            Assert.Null((string)result["ReplyMsg"]);
        }

        /// <summary>
        /// A BASE2 TIME request is answered with the UTC time; another command gets the type of
        /// fields 3 and 4 and an empty reply.
        /// </summary>
        public static void AssertCommands(Func<string, string> receiveData)
        {
            var result = Json(receiveData(Text(TimeRequest)));
            Assert.Equal("864000000000001", (string)result["DeviceID"]);
            Assert.Equal("BASE2", (string)result["MsgType"]);
            Assert.Equal(TimeRequest, (string)result["DataBody"]);
            string reply = (string)result["ReplyMsg"];
            Assert.StartsWith("(864000000000001,1,Q0,BASE,2,", reply);
            Assert.EndsWith(")", reply);
            var time = DateTime.ParseExact(reply[29..^1], "yyyyMMddHHmmss", null);
            Assert.InRange((DateTime.UtcNow - time).TotalSeconds, -1, 60);

            result = Json(receiveData(Text("(864000000000001,1,Q0,LOCA,1,X)")));
            Assert.Equal("LOCA1", (string)result["MsgType"]);
            Assert.Equal("", (string)result["ReplyMsg"]);
        }

        /// <summary>
        /// A frame (flow id 9) and a command cut across two calls give null, then the result; of
        /// two frames in one call, the second is kept and given by the next call.
        /// </summary>
        public static void AssertSplit(Func<string, string> receiveData, string frame)
        {
            Assert.Null(receiveData(frame[..30]));
            Assert.Equal(9, (int)Json(receiveData(frame[30..]))["DataBody"]["Index"]);
            Assert.Equal(9, (int)Json(receiveData(frame + frame))["DataBody"]["Index"]);
            Assert.Equal(9, (int)Json(receiveData(""))["DataBody"]["Index"]);

            string command = Text(TimeRequest);
            Assert.Null(receiveData(command[..20]));
            Assert.Equal("BASE2", (string)Json(receiveData(command[20..]))["MsgType"]);
        }

        /// <summary>
        /// Input with no 7E or '(' and a command of fewer than six fields give null.
        /// </summary>
        public static void AssertUnmarkedOrShortCommandGivesNull(Func<string, string> receiveData)
        {
            Assert.Null(receiveData("0102030405"));
            Assert.Null(receiveData(Text("(864000000000001,1,Q0,BASE,2)")));
        }
    }
}
