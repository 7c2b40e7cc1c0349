/*
 * Handles the binary frame format in both directions. decodePacket finds the closing 0x7E and has
 * unescape rebuild the frame bytes from the 7D escape pairs. parseLocationBody reads the fixed
 * 28-byte big-endian location block and passes any remainder to parseExtraInfo, which walks
 * id-length-value items into the same LocationData. replyBinaryMessage builds the acknowledgement
 * the other way round: header and body, XOR check code, escaping, then the two markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteTia
{
    public class PacketUtil
    {
        /// 除去转义后有用的数据
        public static byte[] decodePacket(byte[] bytes)
        {
            // The search starts after the opening marker, so index is also the count of bytes,
            // marker included, passed to unescape. For example, 7E 01 02 03 7E decodes to 7E 01
            // 02, which leaves out the byte just before the closing marker.
            var b2 = bytes.Skip(1).Take(bytes.Length-1).ToArray();
            int index = Common.BytesIndexOf(b2, 0x7e);

            // -1 means no closing marker yet, so the caller keeps the bytes for later; 0 means the
            // two markers are adjacent.
            if (index <= 0)
                return null;

            return unescape(bytes, index).ToArray();

        }

        // 对消息依次取值,进行可能的转义,最大长度为bodyLen相当于转义
        public static List<byte> unescape(byte[] bytes, int bodyLen)
        {
            // 7D 01 becomes 7D, 7D 02 becomes 7E, and 7D followed by any other byte keeps both
            // bytes. Each pair advances i by 2, so 7E 30 7D 02 with bodyLen 4 gives 7E 30 7E.
            int i = 0;
            List<byte> packetData = new List<byte>();

            while (i < bodyLen)
            {
                byte b = bytes[i];
                if (b == 0x7d) //转义
                {
                    byte b2 = bytes[i + 1];
                    if (b2 == 0x01)
                    {
                        packetData.Add(0x7D);
                    }
                    else if (b2 == 0x02)
                    {
                        packetData.Add(0x7E);
                    }
                    else
                    {
                        packetData.Add(b);
                        packetData.Add(b2);
                    }
                    i += 2;
                    continue;
                }
                packetData.Add(b);
                i++;
            }
            return packetData;
        }

        public static LocationData parseLocationBody(byte[] msgBodyBuf)
        {
            // Fixed layout, all big-endian: 0–3 warn, 4–7 status bits, 8–11 latitude and 12–15
            // longitude in millionths of a degree, 16–17 altitude, 18–19 speed in tenths, 20–21
            // direction, and 22–27 the BCD time.
            if (msgBodyBuf == null || msgBodyBuf.Length < 28)
            {
                return null;
            }
            long warn = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 0));
            long status = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 4));
            // A raw value of 22543210 gives 22.54321; the sign comes from status bits 2 and 3
            // below.
            double latitude = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 8)) *0.000001;
            double longitude = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 12))*0.000001;
            int altitude = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 16));
            double speed = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 18))*0.1;
            int direction = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 20));
            DateTime dateTime = Common.GetDataTime(msgBodyBuf.Skip(22).Take(6).ToArray());

            if (Common.getBitValue(status, 2) == 1)
            {
                latitude = -latitude;
            }
            if (Common.getBitValue(status, 3) == 1)
            {
                longitude = -longitude;
            }
            // Bit 18 is tried first, then bit 1, and then bit 6 gives 2. Status 0x40 with bits 18
            // and 1 clear gives 2; 0 means none of the three bits is set.
            int locType = Common.getBitValue(status, 18);
            if (locType == 0) {
                locType=Common.getBitValue(status,1);
            }
            if (locType == 0) {
                locType= Common.getBitValue(status,6)>0? 2:0;
                //2:差分
            }

            LocationData dataPacket = new LocationData();
            dataPacket.GpsTime = dateTime;
            dataPacket.Latitude = latitude;
            dataPacket.Longitude = longitude;
            dataPacket.LocationType = locType;
            // A raw speed of 123 is 12.3 and is stored as 12, because the int cast drops the
            // fraction.
            dataPacket.Speed = (int)speed;
            dataPacket.Altitude = altitude;
            dataPacket.LockRope = Common.getBitValue(status, 12);//0--是 1--否 是否车锁
            dataPacket.RunStatus = Common.getBitValue(status, 23);        //1--运动  0 --静止
            dataPacket.CoverStatus = Common.getBitValue(status, 24);   //1--非正常打开  0--连接状态
            dataPacket.Direction = direction;

            // Extra items are applied after the status bits, so a 0xDA item overwrites LockRope
            // and RunStatus.
            if (msgBodyBuf.Length > 28)
            {
                var body = msgBodyBuf.Skip(28).Take(msgBodyBuf.Length - 28).ToArray();
               parseExtraInfo(body, dataPacket);
            }
            return dataPacket;
        }

        private static void parseExtraInfo(byte[] msgBody, LocationData location)
        {
            byte[] extraInfo = null;
            // Each item is an id byte, a length byte and that many value bytes. The loop stops
            // when fewer than two bytes remain or when a declared length runs past the buffer, and
            // fields already set are kept. Unknown ids, and items too short for their id, are
            // skipped.
            while (msgBody.Length > 1)
            {
                int extraId = msgBody[0];
                int length = msgBody[1];
                if (msgBody.Length - 2 < length)
                {
                    return;
                }
                extraInfo = msgBody.Skip(2).Take(length).ToArray();
                msgBody = msgBody.Skip(2 + length).Take(msgBody.Length - (2 + length)).ToArray();
               switch (extraId)
                {
                   
                      case 0x30:
                        if (extraInfo.Length < 1) break;
                        location.GSMSignal=extraInfo[0];
                        break;
                    case 0x31:
                        if (extraInfo.Length < 1) break;
                        location.GpsSignal=extraInfo[0];
                        break;
                    case 0xD4:
                        if (extraInfo.Length < 1) break;
                        location.Battery=extraInfo[0]; //定位器电池电量
                        break;
                    case 0xD5:
                        if (extraInfo.Length < 2) break;
                        int volt = Common.SwapUInt16(BitConverter.ToUInt16(extraInfo, 0));
                        // 0x0172 is 370, which gives 3.70.
                        location.Voltage=volt*0.01;//定位器电池电压
                        break;
                    case 0xDA:
                        if (extraInfo.Length < 3) break;
                        int unLockTime = Common.SwapUInt16(BitConverter.ToUInt16(extraInfo, 0));
                        int status = extraInfo[2];
                        // A status byte of 0x0B (bits 0, 1 and 3 set) gives isUnLocked 0, isMoving
                        // 1, isSimAbnormal 0, and awaken 1 from bits 3 to 5.
                        int isUnLocked = (status & 0x01) == 1 ? 0 : 1;//0--上锁，1--开锁
                        int isMoving = (status & 0x02) > 0 ? 1 : 0;//0--静止，1--运动
                        int isSimAbnormal = (status & 0x04) > 0 ? 1 : 0;//0 --Sim卡检测功能正常，1--Sim卡检测功能异常
                        int awaken = status >> 3 & 0x07;                              //唤醒状态：000 GPS唤醒 ； 001 震动唤醒 ； 100 冲入电池唤醒 ； 010 充出电池唤醒 ； 101 状态改变唤醒 101 近距离无线唤醒 
                        location.LockStatus = isUnLocked;
                        location.LockRope=isUnLocked;
                        location.UnLockTime=unLockTime;
                        location.RunStatus=isMoving;
                        location.SimStatus=isSimAbnormal;
                        location.Awaken=awaken;
                        break;
                    case 0xDB:
                        if (extraInfo.Length < 2) break;
                        location.SendDataCount=Common.SwapUInt16(BitConverter.ToUInt16(extraInfo, 0));
                        break;                    
                    case 0xF8:
                        if (extraInfo.Length < 2) break;
                        int temperatureInt = Common.SwapUInt16(BitConverter.ToUInt16(extraInfo, 0));
                        // Apart from the 0xFFFF marker, the value is tenths offset by 50: 0x0258
                        // (600) gives 10.0 and 0x0190 (400) gives -10.0.
                        if(temperatureInt==0xffff){
                            location.Temperature=-1000;
                        }else {
                            location.Temperature=Math.Round((temperatureInt/10.0-50),1);
                        }
                        break;
                    case 0xF9:
                        if (extraInfo.Length < 2) break;
                        location.Version=Common.SwapUInt16(BitConverter.ToUInt16(extraInfo, 0));
                        break;
                    case 0xFD:
                        // The nine bytes are MCC at 0–1, MNC at 2, CELLID at 3–6 and LAC at 7–8.
                        if (extraInfo.Length < 9) break;
                        location.MCC=Common.SwapUInt16(BitConverter.ToUInt16(extraInfo, 0));
                        location.MNC = extraInfo[2];
                        location.CELLID=Common.SwapUInt32(BitConverter.ToUInt32(extraInfo, 3));
                        location.LAC=Common.SwapUInt16(BitConverter.ToUInt16(extraInfo, 7));
                        break;
                    case 0xFE:
                        if (extraInfo.Length < 4) break;
                        location.Mileage = Common.SwapUInt32(BitConverter.ToUInt32(extraInfo, 0));
                        break;
                   
                    default:
                        break;
                }
            }
        }

        private static double parseTemperature(int temperatureInt)
        {
            if (temperatureInt == 0xFFFF)
                return -1000;
            double temperature = (short)(temperatureInt << 4) >> 4;
            temperature = temperature * 0.1;
            if (temperatureInt >> 12 > 0) {
                temperature = -temperature;
            }
            return temperature;
        }

        /// <summary>
        /// 构造平台通用应答消息体
        /// </summary>
        /// <param name="terminalNumArr">终端号</param>
        /// <param name="msgFlowId">终端消息的流水号</param>
        public static string replyBinaryMessage(byte[] terminalNumArr, int msgFlowId)
        {
            // The header is id 0x8001, attributes 0x0005 (a 5-byte body), the six terminal bytes
            // unchanged and a random serial. The body is the flow number, 0x0200 (the id
            // parserLocation handles) and result byte 0x00.
            List<byte> outBytes = new List<byte>();
            outBytes.AddRange(Common.HexStringToBytes("8001"));
            outBytes.AddRange(Common.HexStringToBytes("0005")); //0000 0000 0101
            outBytes.AddRange(terminalNumArr);
            outBytes.AddRange(Common.ShortToBytes(Common.RandomNumber(0, 65534)));
            // The flow number is written big-endian, so 0x1234 is sent as 12 34.
            outBytes.AddRange(Common.ShortToBytes((short)msgFlowId));
            outBytes.AddRange(Common.HexStringToBytes("0200"));
            outBytes.Add(0x00);
            // The check code covers every header and body byte and is escaped along with them.
            // Only the two 0x7E markers stay unescaped, and the frame is returned as uppercase hex
            // text.
            outBytes.Add(Common.xor(outBytes));
            byte[] escapebyte = Common.escape(outBytes);
            List<byte> byteList = new List<byte>();
            byteList.Add(0x7e); //标识
            byteList.AddRange(escapebyte);
            byteList.Add(0x7e); //标识
            return Common.ByteToHexStr(byteList.ToArray());
        }

        //  "(860927031062377,2.20,Q0,BASE2,0,TIME,2)";
        public static string replyBASE2Message(string[] itemList)
        {
            try
            {
                // The reply is the first five fields followed by the UTC time. With fewer than
                // five fields, the index exception is caught and an empty reply is returned.
                return string.Format("({0},{1},{2},{3},{4},{5})", itemList[0], itemList[1], itemList[2], itemList[3], itemList[4], DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            }
            catch (Exception)
            {
                return "";
            }
        }


    }
}
