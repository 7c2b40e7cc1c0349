/*
 * Splits incoming device data into frames, one per call, and returns each as a JSON-serialized
 * Result. The first 0x7E byte routes the rest of the input to parserLocation, the first '(' routes
 * it to parserCommand, and any earlier bytes are dropped. The static endbytes keeps an incomplete
 * frame, or the bytes after a complete one, and receiveData puts it in front of the next input.
 * Calls must therefore come in stream order, and all callers share one buffer.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Jt705DataParser
{
    /// <summary>
    /// 数据解析
    /// </summary>
    public class DataParser
    {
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
            // Pending bytes are merged once and then cleared, so input with neither marker returns
            // null and the pending bytes are lost.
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
            var packet = PacketUtil.decodePacket(bytes);
            if (packet == null)
            {
                endbytes = bytes;
                return null;
            }
            // Bytes after this frame's closing 7E are kept for the next call, as the bytes after a
            // command's ')' are.
            int frameLength = Common.BytesIndexOf(bytes.Skip(1).ToArray(), 0x7E) + 2;
            // The +2 adds back the opening marker skipped before the search and counts the closing
            // marker itself.
            if (bytes.Length > frameLength)
            {
                endbytes = bytes.Skip(frameLength).ToArray();
            }
            Result result = new Result();
            // The decoded packet is read at fixed offsets: 1–2 command id, 3–4 a length word whose
            // low 10 bits give the body length, 5–10 device id, 11–12 message id, and the body
            // from 13.
            int cmdid = Common.SwapUInt16(BitConverter.ToUInt16(packet, 1));
            int length = Common.SwapUInt16(BitConverter.ToUInt16(packet, 3));
            var dataLength = length & (0x03FF);
            var deviceID = packet.Skip(5).Take(6).ToArray();
            result.DeviceID = Common.ByteToHexStr(deviceID).TrimStart('0');
            int messageID = Common.SwapUInt16(BitConverter.ToUInt16(packet, 11));
            var realbody = packet.Skip(13).Take(dataLength).ToArray();
            // Only command id 0x0200 is parsed and answered; any other id gives a heartbeat Result
            // with no body and no reply.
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
            // Adding 1 turns a miss (-1) into 0. When index > 0, it is the command's length
            // including the ')', and the bytes after it stay pending; with no ')', the whole input
            // is kept for the next call.
            var index = Common.BytesIndexOf(bytes, 0x29) + 1;
            byte[] exBytes = null;
            ///截取完整数据包并保存剩余数据
            if (index > 0)
            {
                if (bytes.Length > index)
                {
                    endbytes = bytes.Skip(index).Take(bytes.Length - index).ToArray();
                }
                exBytes = bytes.Skip(0).Take(index).ToArray();
            }
            else
            {
                endbytes = bytes;
            }

            if (exBytes != null && exBytes.Length != 0)
            {
                string strdata = Common.ByteToASCII(exBytes);

                var bodys = strdata.Replace("(", "").Replace(")", "").Split(new char[] { ',' });
                result.DeviceID = bodys[0];
                var type = string.Empty;
                // Field 5 is read below, so six fields are needed; type joins fields 3 and 4.
                if (bodys.Length > 5)
                    type = bodys[3] + bodys[4];
                else
                    return null;
                result.MsgType = type;
                result.DataBody = strdata;
                var reply = string.Empty;
                // type must equal BASE2 exactly, so field 4 must be empty; "(A,B,C,BASE2,0,TIME)"
                // gives BASE20 and no reply.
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
