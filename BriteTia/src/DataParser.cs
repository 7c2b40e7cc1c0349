/*
 * Turns incoming chunks of device data into one JSON-serialized Result per call. The first 0x7E
 * byte sends the rest of the input to the binary frame parser, the first '(' (0x28) sends it to
 * the text command parser, and any earlier bytes are dropped. The static endbytes holds an
 * incomplete frame, or the bytes after a complete one, and the next call puts it in front of the
 * new data. Calls must therefore arrive in stream order, and all callers share one buffer.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace BriteTia
{
    public class DataParser
    {
        private static byte[] endbytes = null;

        public static string receiveData(string strData)
        {
            byte[] bytes = Common.HexStringToBytes(strData);
            return receiveData(bytes);
        }

        public static string receiveData(byte[] bytes)
        {
            byte[] data = null;
            // The pending bytes are cleared once they are merged; if the merged data holds neither
            // marker, null is returned and they are not kept.
            if (endbytes != null && endbytes.Length > 0)
            {
                data = Common.CombineBytes(endbytes, bytes);
                endbytes = null;
            }
            else
            {
                data = bytes;
            }
            int index = 0;
            byte[] searchBytes = null;
            foreach (var b in data)
            {
                if (b == 0x7E)
                {
                    searchBytes = data.Skip(index).Take(data.Length - index).ToArray();
                    return parserLocation(searchBytes);
                }
                else if (b == 0x28)
                {
                    searchBytes = data.Skip(index).Take(data.Length - index).ToArray();
                    return parserCommand(searchBytes);
                }
                index++;
            }

            return null;
        }

        //解析相关数据
        private static string parserLocation(byte[] bytes)
        {
            //解包
            var packet = PacketUtil.decodePacket(bytes);
            if (packet == null)
            {
                endbytes = bytes;
                return null;
            }
            // Bytes after this frame's closing 7E are kept for the next call, as the bytes after a
            // command's ')' are.
            int frameLength = Common.BytesIndexOf(bytes.Skip(1).ToArray(), 0x7E) + 2;
            // For 7E 01 02 7E 05, the search in 01 02 7E 05 gives 2, so frameLength is 4 and {
            // 0x05 } stays pending.
            if (bytes.Length > frameLength)
            {
                endbytes = bytes.Skip(frameLength).ToArray();
            }

            // packet still begins with the opening 0x7E, so the header reads use offsets 1 to 12
            // and need 13 bytes.
            if (packet.Length < 13)
            {
                return null;
            }

            var result = new Result();
            int msgId = Common.SwapUInt16(BitConverter.ToUInt16(packet, 1));
            int attributes = Common.SwapUInt16(BitConverter.ToUInt16(packet, 3));
            // For example, attributes 0x001C gives a body length of 28.
            int msgBodyLength = attributes & 0x3ff; // 0011 1111 1111 消息体
            var deviceID = packet.Skip(5).Take(6).ToArray();
            // The six id bytes become hex digits with leading zeros removed: 01 23 45 67 89 01
            // gives "12345678901".
            result.DeviceID = Common.ByteToHexStr(deviceID).TrimStart('0');
            int msgFlowId = Common.SwapUInt16(BitConverter.ToUInt16(packet, 11));

            // If fewer bytes follow than the length states, Take returns what is there, and
            // parseLocationBody rejects any body shorter than 28 bytes.
            var body = packet.Skip(13).Take(msgBodyLength).ToArray();
            // Only message id 0x0200 is parsed and acknowledged; every other id is reported as a
            // heartbeat with no body and no reply.
            if (msgId == 0x200)
            {
                LocationData dto= PacketUtil.parseLocationBody(body);
                if (dto == null)
                {
                    return null;
                }
                dto.Index = msgFlowId;
                dto.DataLength=msgBodyLength;
                result.MsgType ="Location";
                result.DataBody =dto;
                result.ReplyMsg=PacketUtil.replyBinaryMessage(deviceID, msgFlowId);
            }
            else {
                result.MsgType ="heartbeat";
            }
         return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        ///  "(860927031062377,2.20,Q0,BASE2,0,TIME,2)";
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static string parserCommand(byte[] bytes)
        {
            
             var result = new Result();
            byte[] itembytes = null;
            // Adding 1 turns a miss (-1) into 0 and a hit into the command's length. For
            // "(A,B)(C", endIndex is 5, "(A,B)" is parsed and "(C" is kept; with no ')' the whole
            // input is kept and null is returned.
            int endIndex = Common.BytesIndexOf(bytes, 0x29)+1;
            if (endIndex > 0)
            {
                if (bytes.Length > endIndex)
                {
                    endbytes = bytes.Skip(endIndex).Take(bytes.Length - endIndex).ToArray();
                }
                itembytes = bytes.Skip(0).Take(endIndex).ToArray();
            }
            else {
                endbytes=bytes;
            }

            if(itembytes==null||itembytes.Length==0)return null;
            string dataBody = Common.ByteToASCII(itembytes);

          string[] itemList= dataBody.Replace("(","").Replace(")","").Split(',');
          // DeviceId, DeviceVersion, DeviceType, CmdName, Status, CmdString, CmdId
            result.DeviceID=itemList[0];
          string msgType= string.Empty;
          // Field 5 is read below, so at least six fields are required.
          if(itemList.Length>5)
          {
              // "BASE2" and "0" give the type "BASE20".
              msgType=itemList[3]+itemList[4];
         }else
         {
             return null;
         }
            result.MsgType=msgType;
            result.DataBody =dataBody;
             string reply= string.Empty;
          // The second test gives a reply whatever field 4 holds once field 3 is BASE2; the reply
          // is still built only when field 5 is TIME, and otherwise ReplyMsg is empty.
          if(msgType.Equals("BASE2") || itemList[3].Equals("BASE2"))
          {
           if(itemList[5].ToUpper().Equals("TIME"))
           {
             reply=  PacketUtil.replyBASE2Message(itemList);
          }
          }
             result.ReplyMsg =reply;
            return JsonConvert.SerializeObject(result);
        }

    }
}
