using Newtonsoft.Json;
using System;
using System.Linq;

namespace RenbeNo
{
    public class DataParser
    {
        /// <summary>
        /// Holds leftover bytes between calls, either an unfinished packet or the tail after a
        /// command. It is static and shared by all devices and threads, so the parser handles only
        /// one stream at a time.
        /// </summary>
        static byte[] endbytes = null;

        /// <summary>
        ///  receive data and parser
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string receiveData(string strData)
        {
            byte[] bytes = Common.HexStringToBytes(strData);
            return receiveData(bytes);
        }

        /// <summary>
        ///  receive data and parser
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string receiveData(byte[] bytes)
        {
            //如果有之前有结尾的部分数据进行组合
            byte[] destBytes = null;
            // Puts held-over bytes in front of the new chunk so a packet split across reads is
            // parsed whole.
            if (endbytes != null && endbytes.Length > 0)
            {
                destBytes = Common.CombineBytes(endbytes, bytes);
                endbytes = null;
            }
            else
            {
                destBytes = bytes;
            }

            int index = 0;
            byte[] resultbytes = null;
            // Skips garbage up to the first 0x7E (binary) or 0x28 '(' (text) and parses only that
            // frame. Any later frame in the same chunk is kept for the next call.
            foreach (byte bt in destBytes)
            {
                if (bt == 0x7E)
                {
                    //截取掉前面包头的数据
                    resultbytes = destBytes.Skip(index).Take(destBytes.Length - index).ToArray();
                    return parserLocation(resultbytes);
                }
                else if (bt == 0x28)
                {
                    //截取掉前面包头的数据
                    resultbytes = destBytes.Skip(index).Take((destBytes.Length - index)).ToArray();
                    return parserCommand(resultbytes);
                }
                index++;
            }
            // When neither marker is present, the data is dropped. It is not buffered.
            return null;
        }



        /// <summary>
        /// 终端数据包=(0x7e 消息头  消息体 校验码  0x7e) 
        /// 0x7e之间为消息包，不包括两个标识位。
        /// </summary>
        /// <param name="bytes"></param>
        private static string parserLocation(byte[] bytes)
        {
            // A null result means no closing 7E was found yet, so the whole frame is kept for the
            // next call.
            byte[] recvArr = PacketUtil.decodePacket(bytes);
            //packet tail has not yet been accepted, reservation information is parsed into the
            if (recvArr == null)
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
            // At least 12 bytes are needed for the header; offset 0 is the leading 7E.
            if (recvArr.Length < 12)
            {
                return null;
            }

            Result result = new Result();
            // The offsets are taken from the unescaped frame with the start flag still at index 0,
            // so the message id is at bytes 1-2.
            int msgId = Common.SwapUInt16(BitConverter.ToUInt16(recvArr, 1));//消息Id
            int bodyAttr = Common.SwapUInt16(BitConverter.ToUInt16(recvArr, 3));//消息体属性
            // The low 10 bits are the body length, with a maximum of 1023.
            int msgBodylength = bodyAttr & 0x3ff;   //消息长度 1023位
            byte[] terminalNumArr = recvArr.Skip(5).Take(6).ToArray();  //终端号
            // Strips leading zeros from the BCD terminal number. An all-zero id becomes an empty
            // string.
            result.DeviceID = Common.ByteToHexStr(terminalNumArr).TrimStart('0');
            // The flow id is a single byte, and the reply echoes it back incremented.
            int msgFlowId = recvArr[11];  //消息流水号
            // Take does not fail if fewer bytes than declared remain. The body is just cut short
            // and may then fail the 35-byte minimum.
            byte[] msgBodyArr = recvArr.Skip(12).Take(msgBodylength).ToArray(); //消息包

            #region 判断消息类型
            if (msgId == 0x5501 || msgId == 0x5502) //位置信息 / 报警信息
            {
                var locationData = PacketUtil.parseLocationBody(msgBodyArr);
                if (locationData == null)
                {
                    return null;
                }
                locationData.Index = msgFlowId;
                locationData.DataLength = msgBodylength;
                result.MsgType = "Location";
                result.DataBody = locationData;

                // Only location and alarm messages get an acknowledgement. Other ids are reported
                // as heartbeat with no reply.
                result.ReplyMsg = PacketUtil.replyBinaryMessage(terminalNumArr, msgFlowId, msgId); //回复
            }
            else
            {
                result.MsgType = "heartbeat";
            }
            #endregion

            return JsonConvert.SerializeObject(result);
        }


        /// <summary>
        /// T-BOX透传自定义命令格式
        /// </summary>
        /// <param name="bytes"></param>
        private static string parserCommand(byte[] bytes)
        {
            Result result = new Result();

            byte[] resultbyte = null;
            // Adding one turns a -1 miss into 0 and makes a hit the exclusive end index, just past
            // ')'.
            int index = Common.BytesIndexOf(bytes, 0x29) + 1; //结束符
            if (index > 0)
            {
                if (bytes.Length > index)
                {
                    // Bytes after ')' are kept for the next call, which may begin the next
                    // command.
                    endbytes = bytes.Skip(index).Take(bytes.Length - index).ToArray();
                }
                resultbyte = bytes.Skip(0).Take(index).ToArray();
            }
            else
            {
                // No ')' yet, so the whole partial command waits in the buffer.
                endbytes = bytes;
            }

            if (resultbyte != null && resultbyte.Length > 0)
            {
                string strA = Common.ByteToASCII(resultbyte);
                // Commas are the only separator. A field that contains a comma would shift every
                // later index.
                string[] strArr = strA.Replace("(", "").Replace(")", "").Split(',');
                result.DeviceID = strArr[0];
                string type = string.Empty;
                // Fewer than six fields yields no result, even though the command was consumed.
                if (strArr.Length > 5)
                    type = strArr[3] + strArr[4];
                else
                    return null;

                result.MsgType = type;
                result.DataBody = strA;
                string stationAckResponseString = string.Empty;
                // A time-sync request gets an answer carrying the server's UTC time. Every other
                // command returns an empty reply.
                if (type.Equals("BASE2") && strArr[5].ToUpper().Equals("TIME"))  //回复基站对时应答消息
                {
                    stationAckResponseString = PacketUtil.replyBASE2Message(strArr);
                }

                result.ReplyMsg = stationAckResponseString;
                return JsonConvert.SerializeObject(result);
            }
            return null;
        }
    }
}
