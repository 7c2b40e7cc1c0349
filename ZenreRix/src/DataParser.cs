/*
 * Turns raw device input into a JSON-serialized Result, or null when nothing complete can be read.
 * Input is scanned for the first 0x7E, which starts a binary frame read by parserLocation, or the
 * first '(', which starts a text command read by parserCommand. The static endbytes buffer, shared
 * by every caller, carries incomplete or surplus bytes from one call into the next, where they are
 * placed ahead of the new data.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace ZenreRix
{
    /// <summary>
    /// 数据解析
    /// </summary>
    public class DataParser
    {

        /// <summary>
        /// Holds bytes not yet consumed, or null when there are none; filled by both parsers and
        /// emptied at the start of receiveData.
        /// </summary>
        private static byte[] endbytes = null;
        

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        public static string receiveData(string strData)
        {
            byte[] bytes = Common.HexStringToBytes(strData);
            return receiveData(bytes);
        }

        /// <summary>
        /// 接收数据包体
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string receiveData(byte[] bytes)
        {
            byte[] pushBytes = null;
            // Leftover bytes from the previous call go first so that a frame split across calls is
            // reassembled; the buffer is cleared before parsing may refill it.
            if (endbytes != null && endbytes.Length != 0)
            {
                pushBytes = Common.CombineBytes(endbytes, bytes);
                endbytes = null;
            }
            else
            {

                pushBytes = bytes;
            }
            int start = 0;
            byte[] exBytes = null;
            // Whichever of 0x7E or '(' appears first decides the parser, and bytes before it are
            // skipped; when neither appears, null is returned and the bytes are not kept.
            foreach (var b in pushBytes)
            {
                if (b == 0x7E)
                {
                    exBytes = pushBytes.Skip(start).Take(pushBytes.Length - start).ToArray();
                    return parserLocation(exBytes);
                }

                if (b == '(')
                {
                    exBytes = pushBytes.Skip(start).Take(pushBytes.Length - start).ToArray();
                    return parserCommand(exBytes);
                }
                start++;
            }
            return null;
        }



        private static string parserLocation(byte[] bytes)
        {
            // On a null result all of the bytes are saved in endbytes, so the next call retries
            // them with more data appended.
            var packet = PacketUtil.decodePacket(bytes);
            if (packet == null)
            {
                endbytes = bytes;
                return null;
            }
            // Bytes after this frame's closing 7E are kept for the next call, as the bytes after a
            // command's ')' are.
            int frameLength = Common.BytesIndexOf(bytes.Skip(1).ToArray(), 0x7E) + 2;
            if (bytes.Length > frameLength)
            {
                endbytes = bytes.Skip(frameLength).ToArray();
            }
            Result result = new Result();
            // Header fields sit at fixed offsets and are byte-swapped: command id at 1, properties
            // at 3, a six-byte device id at 5, message id at 11 and the body from 13. Only the low
            // 10 bits of the properties give the body length, so 0x4030 gives 48.
            int cmdid = Common.SwapUInt16(BitConverter.ToUInt16(packet, 1));
            int length = Common.SwapUInt16(BitConverter.ToUInt16(packet, 3));
            var dataLength = length & (0x03FF);
            var deviceID = packet.Skip(5).Take(6).ToArray();
            // Leading zero digits are trimmed, so device bytes 00 12 34 56 78 90 give
            // "1234567890".
            result.DeviceID = Common.ByteToHexStr(deviceID).TrimStart('0');
            int messageID = Common.SwapUInt16(BitConverter.ToUInt16(packet, 11));
            var realbody = packet.Skip(13).Take(dataLength).ToArray();
            // Only command 0x0200 is parsed as a location, with a reply built from the device id
            // and message id; every other command is labelled heartbeat with no body or reply.
            if (cmdid == 0x0200)
            {
                var locationData = PacketUtil.parseLocationBody(realbody);
                locationData.Index = messageID;
                locationData.DataLength = dataLength;
                result.MsgType = "Location";
                result.DataBody = locationData;
                result.ReplyMsg = PacketUtil.replyBinaryMessage(deviceID, messageID);
            }
            else
            {
                result.MsgType = "heartbeat";
            }
            return JsonConvert.SerializeObject(result);
        }

        private static string parserCommand(byte[] bytes)
        {
            Result result = new Result();
            // Index just past the first ')', so 0 when none exists; for "(A,B)XY" it is 5, the
            // frame is "(A,B)" and "XY" is kept for the next call.
            var index = Common.BytesIndexOf(bytes, 0x29) + 1;
            byte[] exBytes = null;
            ///截取完整数据包并保存剩余数据
            if (index > 0)
            {
                ///判断放入endbytes的剩余数据
                if (bytes.Length > index)
                {
                    endbytes = bytes.Skip(index).Take(bytes.Length - index).ToArray();
                }
                ///取出一整条完整数据
                exBytes = bytes.Skip(0).Take(index).ToArray();
            }
            else
            {
                // Without a closing ')' the whole command is held for the next call and null is
                // returned.
                endbytes = bytes;
            }

            if (exBytes != null && exBytes.Length != 0)
            {
                string strdata = Common.ByteToASCII(exBytes);

                // Every parenthesis is removed and the text split on commas; field 0 is the device
                // id, and fields 3 and 4 joined give the type. Fewer than six fields returns null,
                // after any surplus bytes were already kept.
                var bodys = strdata.Replace("(", "").Replace(")", "").Split(new char[] { ',' });
                result.DeviceID = bodys[0];
                var type = string.Empty;
                if (bodys.Length > 5)
                    type = bodys[3] + bodys[4];
                else
                    return null;
                result.MsgType = type;
                result.DataBody = strdata;
                var reply = string.Empty;
                // A reply is built only for type BASE2 whose field 5 is TIME in any letter case,
                // such as "(1,a,b,BASE,2,time)"; otherwise ReplyMsg stays an empty string.
                if (type.Equals("BASE2") && bodys[5].ToUpper().Equals("TIME"))
                {
                    reply = PacketUtil.replyBASE2Message(bodys);
                }
                result.ReplyMsg = reply;
                return JsonConvert.SerializeObject(result);
            }
            else
            {
                return null;
            }
        }

    }
}
