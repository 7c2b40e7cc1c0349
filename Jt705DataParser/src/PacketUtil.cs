/*
 * Decodes framed binary messages and builds the replies sent back. decodePacket locates the
 * closing 0x7E and hands that span to unescape. parseLocationBody reads a fixed 28-byte location
 * header and turns its status and alarm words into LocationData fields through parseAlarm. It then
 * passes any remaining bytes to parseExtraInfo, which walks id/length/value items and fills more
 * fields on the same object. replyBinaryMessage and replyBASE2Message build outgoing
 * acknowledgements, one as a hex string and one as a bracketed text line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Jt705DataParser
{
    /// <summary>
    /// Holds no fields; each static method works only from its arguments and Common helpers.
    /// </summary>
    public class PacketUtil
    {
        /// <summary>
        /// Skips the first input byte before searching, so the opening delimiter is not taken as
        /// the end. If Common.BytesIndexOf reports zero or below for 0x7E, null is returned, so
        /// callers must check for null before parsing.
        /// </summary>
        public static byte[] decodePacket(byte[] bytes)
        {
            var frameBuf = bytes.Skip(1).Take(bytes.Length - 1).ToArray();

            int end = Common.BytesIndexOf(frameBuf, 0x7E);
            if (end <= 0)
            {
                return null;
            }

            // unescape receives the full input array, not frameBuf, and scans its first end bytes.
            var unescapeBytebuf = unescape(bytes, end);
            return unescapeBytebuf.ToArray();
        }

        /// <summary>
        /// Reverses the two-byte escapes: 7D 01 becomes 7D and 7D 02 becomes 7E, while 7D followed
        /// by anything else is copied through as both bytes. For example 30 7D 02 08 gives 30 7E
        /// 08. Only positions below bodyLen start a read, but a 7D at position bodyLen-1 still
        /// reads the byte after it, so the array must reach past bodyLen in that case.
        /// </summary>
        public static List<byte> unescape(byte[] bytes, int bodyLen)
        {
            int offset = 0;
            List<byte> newByte = new List<byte>();

            while (offset < bodyLen)
            {
                byte b0 = bytes[offset];

                if (b0 == 0x7d)
                {
                    byte b1 = bytes[offset + 1];

                    if (b1 == 0x01)
                        newByte.Add(0x7d);
                    else if (b1 == 0x02)
                        newByte.Add(0x7e);
                    else
                    {
                        newByte.Add(b0);
                        newByte.Add(b1);
                    }
                    offset += 2;
                }
                else
                {
                    newByte.Add(b0);
                    offset++;
                }
            }
            return newByte;
        }

        /// <summary>
        /// Reads a fixed layout: alarm word at 0, status word at 4, latitude 8, longitude 12,
        /// altitude 16, speed 18, direction 20 and a 6-byte time at 22. The buffer therefore needs
        /// at least 28 bytes or BitConverter throws. Each multi-byte field passes through
        /// Common.SwapUInt32 or SwapUInt16 after BitConverter reads it.
        /// </summary>
        public static LocationData parseLocationBody(byte[] msgBodyBuf)
        {
            uint alarmflag = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 0));
            uint statusflag = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 4));
            // Coordinates are unsigned millionths of a degree: raw 22543210 gives 22.54321. The
            // sign is applied afterwards from status bits 2 and 3.
            double latitude = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 8)) * 0.000001;
            double longitude = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 12)) * 0.000001;
            int altitude = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 16));
            // Speed is in tenths: raw 655 gives 65.5, which the (int) cast truncates to 65 when
            // stored in Speed.
            double speed = (Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 18)) * 0.1);
            int direction = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 20));

            DateTime time = Common.GetDataTime(msgBodyBuf.Skip(22).Take(6).ToArray());

            //经纬度南北纬东西经
            if (Common.getBitValue(statusflag, 2) == 1)
            {
                latitude = -latitude;
            }
            if (Common.getBitValue(statusflag, 3) == 1)
            {
                longitude = -longitude;
            }

            //地址提供方式
            int locationType = Common.getBitValue(statusflag, 18);
            // The source is resolved in priority order. Status bit 18 is read first, then bit 1,
            // and only if both are 0 does bit 6 map to 2. So bit 18 or bit 1 set gives 1, bit 6
            // alone gives 2, and none gives 0.
            if (locationType == 0)
            {
                locationType = Common.getBitValue(statusflag, 1);
            }
            //判断是WIFI还是基站定位：，先看GPS定位 //WIFI或基站定位
            if (locationType == 0)
            {
                locationType = Common.getBitValue(statusflag, 6) > 0 ? 2 : 0;
            }

            //位置是否解锁
            int isunLock = Common.getBitValue(statusflag, 20);
            int isunLockOld = Common.getBitValue(statusflag, 21);//位置是否解锁判断：除却老协议的，剩下的全看是否是解锁位置点。

            //判断是否解锁点
            int isUnlocked = 0;
            // Either bit 20 or the older bit 21 marks an unlocked point. LockRope below keeps bit
            // 20 alone.
            if (isunLock == 1 || isunLockOld == 1)
            {
                isUnlocked = 1;
            }

            int backCoverStatus = Common.getBitValue(statusflag, 13);
            int mainBatteryStatus = Common.getBitValue(statusflag, 7);//主电源欠压

            // Only two patterns of bits 10 and 11 are told apart: both clear gives 0, and bit 11
            // alone gives 1. Any pattern with bit 10 set keeps the initial 0.
            int dataType = 0;
            if (Common.getBitValue(statusflag, 10) == 0 && Common.getBitValue(statusflag, 11) == 0)
            {
                dataType = 0;
            }
            if (Common.getBitValue(statusflag, 10) == 0 && Common.getBitValue(statusflag, 11) == 1)
            {
                dataType = 1;//其他盲区补报数据
            }

            int motionStatus = Common.getBitValue(statusflag, 12);
            int cameraUploadStatus = Common.getBitValue(statusflag, 14);

            int subBatteryStatus = Common.getBitValue(statusflag, 22);
            int checkself = Common.getBitValue(statusflag, 23);
            int ischarging = Common.getBitValue(statusflag, 30);
            // Bits 24 to 29, counted from 0, form a 6-bit counter: statusflag 0x05000000 gives 5.
            // Bit 30 is read separately as the charging flag.
            long awaken = (statusflag >> 24) & 0x3f; //唤醒次数 低第 25-30 位
            // Only one alarm code comes back from parseAlarm. A later 0x0B extension item of event
            // type 0x14 to 0x17 replaces it.
            int alarm = parseAlarm(alarmflag);

            LocationData location = new LocationData();
            location.GpsTime = time;
            location.Latitude = latitude;
            location.Longitude = longitude;
            location.LocationType = locationType;
            location.Speed = (int)speed;
            location.Direction = direction;
            location.Altitude = altitude;
            location.LockStatus = isUnlocked;
            location.LockRope = isunLock;

            location.Alarm = alarm;
            location.BackCover = backCoverStatus;
            location.Awaken = (int)awaken;
            location.DataType = dataType;
            location.IsCharging = ischarging;
            location.SubBatteryStatus = subBatteryStatus;
            location.CheckSelf = checkself;
            location.CameraUploadStatus = cameraUploadStatus;
            location.MotionStatus = motionStatus;
            location.MainBatteryStatus = mainBatteryStatus;

            // A body of exactly 28 bytes leaves every extension field unset by this method.
            if (msgBodyBuf.Length > 28)
            {
                //5.2、扩展位置信息
                byte[] msgBody = msgBodyBuf.Skip(28).Take(msgBodyBuf.Length - 28).ToArray();
                parseExtraInfo(msgBody, location);
            }

            return location;
        }

        /// <summary>
        /// Walks items of one id byte, one length byte and len value bytes, writing into the
        /// location passed in. Ids with no branch are skipped without error. A later item with the
        /// same id overwrites fields set by an earlier one.
        /// </summary>
        private static void parseExtraInfo(byte[] msgBody, LocationData location)
        {
            
            byte[] msgTemp = null;

            // A single trailing byte cannot hold both an id and a length, so it ends the loop and
            // is ignored.
            while (msgBody.Length > 1)
            {
                int id = msgBody[0];
                int len = msgBody[1];
                // A length running past the remaining bytes stops all further parsing, and fields
                // set by earlier items stay on location.
                if (msgBody.Length - 2 < len)
                {
                    return;
                }

                msgTemp = msgBody.Skip(2).Take(len).ToArray();


                //读取下一个位置，为计算偏移做准备
                msgBody = msgBody.Skip(2 + len).Take(msgBody.Length - (2 + len)).ToArray();

                // The cursor has already moved past this item, so skipping an empty one cannot
                // loop forever. It also means every branch below sees at least one value byte,
                // which is why the single-byte reads need no length check.
                if (len == 0)
                {
                    continue;
                }

                if (id == 0x0B)
                { //位置和锁控事件上报
                    // Every 0x0B item replaces location.LockEvent. Byte 0 is the event type and
                    // decides how the rest is read; types not listed below set only Type.
                    LockEvent lockevent = new LockEvent();

                    int eventType = msgTemp[0];
                    lockevent.Type = eventType;
                    // For these types a 6-byte ASCII password sits at offsets 1 to 6, with an
                    // optional fence byte at 7. Take returns fewer bytes instead of throwing when
                    // the item is short.
                    if (eventType == 0x01 || eventType == 0x02 || eventType == 0x03 || eventType == 0x05 || eventType == 0x1E || eventType == 0x1F)
                    {
                        byte[] pwdBuf = msgTemp.Skip(1).Take(6).ToArray();
                        lockevent.Password = Common.ByteToASCII(pwdBuf);

                        if (msgTemp.Length > 7)
                        {
                            int fenceid = msgTemp[7];

                            // 0xFF means no fence and gives UnLockStatus 0. Any other value gives
                            // UnLockStatus 1, but FenceId is kept only for 1 to 99, so 0 or 150
                            // give UnLockStatus 1 with FenceId unset.
                            if (fenceid == 0xFF)
                            {
                                lockevent.UnLockStatus = 0;
                            }
                            else
                            {
                                if (fenceid > 0 && fenceid < 100)
                                {
                                    lockevent.FenceId = fenceid;
                                }
                                lockevent.UnLockStatus = 1;
                            }
                        }
                        
                    }
                    else if (eventType == 0x06 || eventType == 0x07 || eventType == 0x08 || eventType == 0x10 || eventType == 0x11 || eventType == 0x18 || eventType == 0x19 || eventType == 0x20 || eventType == 0x28 || eventType == 0x29)
                    {
                        // For these types too the 6-byte password follows the type byte.
                        byte[] pwdBuf = msgTemp.Skip(1).Take(6).ToArray();
                        lockevent.Password = Common.ByteToASCII(pwdBuf);
                        // These types read no fence byte, and this branch sets UnLockStatus to 0.
                        lockevent.UnLockStatus = 0;
                    }
                    else if (eventType == 0x14 || eventType == 0x15 || eventType == 0x16 || eventType == 0x17)
                    {
                        // These four types fill nothing in the lock event beyond Type. Instead
                        // they overwrite the parseAlarm result with ALARM_25 to ALARM_28 in order.
                        if (eventType == 0x14)
                        {
                            location.Alarm = (int)AlarmTypeEnum.ALARM_25;
                        }
                        else if (eventType == 0x15)
                        {
                            location.Alarm = (int)AlarmTypeEnum.ALARM_26;
                        }
                        else if (eventType == 0x16)
                        {
                            location.Alarm = (int)AlarmTypeEnum.ALARM_27;
                        }
                        else
                        {
                            location.Alarm = (int)AlarmTypeEnum.ALARM_28;
                        }
                    }
                    else if (eventType == 0x22)
                    {
                        //十进制格式，不足 10 位前面补 0,密码卡的卡号
                        if (msgTemp.Length > 4)
                        {
                            // The card number is an unsigned 32-bit value at offsets 1 to 4, shown
                            // in decimal and left-padded to 10 digits: 123456 becomes 0000123456.
                            // A value of 0 leaves CardNo unset.
                            uint cardNo = Common.SwapUInt32(BitConverter.ToUInt32(msgTemp, 1));
                            if (cardNo != 0)
                            {
                                lockevent.CardNo = cardNo.ToString().PadLeft(10, '0');
                            }
                        }

                        if (msgTemp.Length > 5)
                        {
                            // The fence byte for this type follows the card number, at offset 5.
                            int fenceid = msgTemp[5];
                            // Same fence rule as the password events: 0xFF gives 0; anything else
                            // gives 1, with FenceId kept only for 1 to 99.
                            if (fenceid == 0xFF)
                            {
                                lockevent.UnLockStatus = 0;
                            }
                            else
                            {
                                if (fenceid > 0 && fenceid < 100)
                                {
                                    lockevent.FenceId = fenceid;
                                }
                                lockevent.UnLockStatus = 1;
                            }
                        }
                    }
                    else if (eventType == 0x23 || eventType == 0x2A || eventType == 0x2B)
                    {
                        // Card number only, read as above; these types set no UnLockStatus or
                        // fence.
                        if (msgTemp.Length > 4)
                        {
                            uint cardNo = Common.SwapUInt32(BitConverter.ToUInt32(msgTemp, 1));
                            if (cardNo != 0)
                            {
                                lockevent.CardNo = cardNo.ToString().PadLeft(10, '0');
                            }
                        }
                    }

                    location.LockEvent = lockevent;

                }
                else if (id == 0x0C)
                { //手机端姿态上报

                    // Needs six bytes for three signed 16-bit axes; the stored text looks like
                    // x:12;y:-3;z:1000.
                    if (msgTemp.Length > 5)
                    {
                        int x = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 0));
                        int y = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 2));
                        int z = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 4));
                        // Each 16-bit axis is treated as two's complement; 65535 becomes -1.
                        x = (x >= 32768) ? (x - 65536) : x;
                        y = (y >= 32768) ? (y - 65536) : y;
                        z = (z >= 32768) ? (z - 65536) : z;

                        location.Posture = String.Format("x:{0};y:{1};z:{2}", x, y, z);
                    }
                }
                else if (id == 0x30)
                { //移动通信网信号强度

                    // The ids 0x30, 0x31, 0xD4, 0xF4 and 0xFC read only the first value byte,
                    // which the empty-item skip guarantees exists.
                    location.GSMSignal = msgTemp[0];
                }
                else if (id == 0x31)
                { //GNSS 定位卫星数

                    location.GpsSignal = msgTemp[0];

                }
                else if (id == 0xD4)
                { //电池电量

                    location.Battery = msgTemp[0];

                }
                else if (id == 0xD5)
                { //电池电压

                    if (msgTemp.Length > 1)
                    {
                        int voltage = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 0));

                        // Voltage is in hundredths of a volt: raw 412 gives 4.12.
                        location.Voltage = voltage * 0.01;
                    }

                }
                else if (id == 0xD6)
                { //主备电池在线情况
                    // Needs 4 bytes: percent at 0, backup voltage in hundredths at 1 to 2, and
                    // status at 3.
                    if (msgTemp.Length > 3)
                    {
                        int batteryPercent = msgTemp[0];

                        int backBatteryVol = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 1));

                        int BackBatteryStatus = msgTemp[3];

                        double vol = backBatteryVol * 0.01;

                        location.BackBatteryStatus = BackBatteryStatus;
                        location.BackBatteryPercent = batteryPercent;
                        location.BackBatteryVol = vol;
                    }

                }
                else if (id == 0xD7)
                { //LOCK-ROPE 绳索 MAC 地址

                    // Needs 10 bytes. The first 6 are decoded as UTF-8 text, not formatted as hex,
                    // with NUL bytes removed. They are followed by a 16-bit RSSI at 6 and a 16-bit
                    // status at 8.
                    if (msgTemp.Length > 9)
                    {
                        string MACID = Encoding.UTF8.GetString(msgTemp.Skip(0).Take(6).ToArray());
                        int ropeRssi = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 6));
                        int ropeStatus = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 8));
                        MACID = MACID.Replace("\0", "");

                        location.LockRopeMac = MACID;
                        location.LockRopeRSSI = ropeRssi;
                        location.LockRopeStatus = ropeStatus;
                    }

                }
                else if (id == 0xD8)
                { //温湿度设备最近一次发送的错误数据

                    Dictionary<int, int> errorCodeMap = new Dictionary<int, int>();

                    // Bytes are read as (code, type) pairs. An odd last byte is ignored, and a
                    // repeated code keeps the type from its last pair: 03 01 05 02 03 04 gives
                    // {3:4, 5:2}.
                    for (int i = 0; i + 1 < msgTemp.Length; i += 2)
                    {
                        int errorCode = msgTemp[i];
                        int type = msgTemp[i + 1];

                        errorCodeMap[errorCode] = type;
                    }

                    location.ErrorCodeMap = errorCodeMap;
                }
                else if (id == 0xE7)
                { //摄像头事件流水号

                    if (msgTemp.Length > 3)
                    {
                        // Needs 4 bytes for the unsigned 32-bit value.
                        location.CameraEventFlowID = Common.SwapUInt32(BitConverter.ToUInt32(msgTemp, 0));
                    }
                }
                else if (id == 0xE8)
                { // 通行事件

                    // Needs 37 bytes: the event byte at 0 and a 36-byte UTF-8 name at 1 to 36 with
                    // NUL padding removed. Bytes past offset 36 are ignored.
                    if (msgTemp.Length > 36)
                    {
                        int gateEvent = msgTemp[0];
                        string gateName = Encoding.UTF8.GetString(msgTemp.Skip(1).Take(36).ToArray());
                        gateName = gateName.Replace("\0", "");
                        location.GateEvent = gateEvent;
                        location.GateName = gateName;
                    }


                }
                else if (id == 0xE9)
                { //WIFI事件

                    // Same 37-byte layout as the 0xE8 item.
                    if (msgTemp.Length > 36)
                    {
                        int WifiEvent = msgTemp[0];
                        string WifiNumber = Encoding.UTF8.GetString(msgTemp.Skip(1).Take(36).ToArray());
                        WifiNumber = WifiNumber.Replace("\0", "");
                        location.WifiEvent = WifiEvent;
                        location.WifiNumber = WifiNumber;
                    }


                }
                else if (id == 0xEC)
                { //APP-测试用参数----SLAC-ADC 信号强度

                    if (msgTemp.Length > 3)
                    {
                        // Two unsigned 16-bit readings, hook at 0 and rope at 2; unlike posture
                        // they get no sign adjustment.
                        int lockHook = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 0));
                        int lockRope = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 2));
                        location.LockHookADC = lockHook;
                        location.LockRopeADC = lockRope;
                    }

                }
                else if (id == 0xF4)
                { //通信模块无线网络类型

                    location.NetworkType = msgTemp[0];
                }
                else if (id == 0xF9)
                { //协议版本累加值

                    if (msgTemp.Length > 1)
                    {
                        // Needs 2 bytes, read as an unsigned 16-bit value.
                        location.ProtocolVersion = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 0));
                    }
                }
                else if (id == 0xFA)
                { //手机端加速度值

                    if (msgTemp.Length > 5)
                    {
                        int xAcceleration = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 0));
                        int yAcceleration = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 2));
                        int zAcceleration = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 4));
                        // Same signed conversion as the 0x0C posture: raw 0xFFFE gives -2.
                        xAcceleration = (xAcceleration >= 32768) ? (xAcceleration - 65536) : xAcceleration;
                        yAcceleration = (yAcceleration >= 32768) ? (yAcceleration - 65536) : yAcceleration;
                        zAcceleration = (zAcceleration >= 32768) ? (zAcceleration - 65536) : zAcceleration;

                        location.Acceleration = "x:" + xAcceleration + ";y:" + yAcceleration + ";z:" + zAcceleration;
                    }
                }
                else if (id == 0xFB)
                { //集装箱ID

                    // The first 20 bytes are read as the name.
                    if (msgTemp.Length > 19)
                    {
                        // Only bytes 0 to 19 are used, so a longer value is cut at 20 bytes, and
                        // NUL padding is removed.
                        string containerName = Encoding.UTF8.GetString(msgTemp.Skip(0).Take(20).ToArray());
                        containerName = containerName.Replace("\0", "");
                        location.ContainerName = containerName;
                    }

                }
                else if (id == 0xFC)
                { //FENCE-ID

                    // Stored raw, without the 1 to 99 check used for the lock event fence byte.
                    // Whichever of this item and a 0x0B fence comes later sets FenceId.
                    location.FenceId = msgTemp[0];
                }
                else if (id == 0xFD)
                { //CID Location

                    // Needs 9 bytes: a 2-byte MCC, a 1-byte MNC, a 4-byte cell id at 3 and a
                    // 2-byte LAC at 7.
                    if (msgTemp.Length > 8)
                    {
                        int MCC = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 0));
                        int MNC = msgTemp[2];
                        long CELLID = Common.SwapUInt32(BitConverter.ToUInt32(msgTemp, 3));
                        int LAC = Common.SwapUInt16(BitConverter.ToUInt16(msgTemp, 7));

                        location.MCC = MCC;
                        location.MNC = MNC;
                        location.CELLID = CELLID;
                        location.LAC = LAC;
                    }

                }
                else if (id == 0xFE)
                { //Mileage

                    if (msgTemp.Length > 3)
                    {
                        // Unsigned 32-bit value at offset 0; needs 4 bytes.
                        location.Mileage = Common.SwapUInt32(BitConverter.ToUInt32(msgTemp, 0));
                    }
                }
            }

          
        }

        private static double parseTemperature(int temperatureInt)
        {
            if (temperatureInt == 0x0000FFFF)
            {
                return -1000;
            }
            else
            {
                double temperature = ((short)(temperatureInt << 4) >> 4) * 0.1;
                if ((temperatureInt >> 12) > 0)
                {
                    temperature = -temperature;
                }

                return temperature;
            }
        }

        /// <summary>
        /// Builds the acknowledgement frame and returns it as a hex string. The layout is message
        /// id 8001, body length 0005, the terminal number bytes and a reply serial. After those
        /// come a body of the echoed flow id, 0200 and one 0x00 byte.
        /// </summary>
        public static string replyBinaryMessage(byte[] terminalNumArr, int msgFlowId)
        {
            List<byte> body = new List<byte>();

            body.AddRange(Common.HexStringToBytes("8001"));
            body.AddRange(Common.HexStringToBytes("0005"));
            body.AddRange(terminalNumArr);
            // The reply's own serial comes from Common.RandomNumber(0, 65534), so serials follow
            // no sequence.
            body.AddRange(Common.ShortToBytes(Common.RandomNumber(0, 65534))); //消息流水号
            // The (short) cast keeps only the low 16 bits of msgFlowId.
            body.AddRange(Common.ShortToBytes((short)msgFlowId)); //msgFlowId

            //status: 200-成功接收信息
            body.AddRange(Common.HexStringToBytes("0200"));

            // Flow id (2 bytes) plus 0200 (2) plus this 0x00 (1) make the 5 bytes declared by
            // 0005.
            body.Add(0x00);
            // Common.xor runs over every byte added so far and is appended before escaping, so the
            // checksum covers the unescaped header and body.
            body.Add(Common.xor(body));

            // The two 7E delimiters are added only after escaping, so they stay plain frame
            // markers.
            byte[] replyBinaryMsg = Common.escape(body);

            List<byte> result = new List<byte>();
            result.Add(0x7E);
            result.AddRange(replyBinaryMsg);
            result.Add(0x7E);

            return Common.ByteToHexStr(result.ToArray());
        }
        /// <summary>
        /// Formats the first five items plus the current UTC time as (a,b,c,d,e,yyyyMMddHHmmss),
        /// dropping items past the fifth. Fewer than five items, or a null array, throw inside the
        /// try and yield an empty string, which callers must treat as no reply.
        /// </summary>
        public static string replyBASE2Message(string[] itemList)
        {
          
            try
            {
                return String.Format("({0},{1},{2},{3},{4},{5})",
                    itemList[0], itemList[1], itemList[2], itemList[3], itemList[4],
                    DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// Checks bits in a fixed order and stops at the first match, so bits 4 and 17 both set
        /// give only ALARM_2. The result -1 means none of the examined bits is set. Bits 0, 2, 3,
        /// 10, 12, 25, 26, 27, 30 and 31 are never examined.
        /// </summary>
        private static int parseAlarm(long alarmFlag)
        {

            int alarm = -1;
            if (Common.getBitValue(alarmFlag, 1) == 1)
            {
                //紧急报警
                alarm = (int)AlarmTypeEnum.ALARM_1;
            }
            else if (Common.getBitValue(alarmFlag, 4) == 1)
            {
                //进区域
                alarm = (int)AlarmTypeEnum.ALARM_2;
            }
            else if (Common.getBitValue(alarmFlag, 5) == 1)
            {
                //出区域
                alarm = (int)AlarmTypeEnum.ALARM_3;
            }
            else if (Common.getBitValue(alarmFlag, 6) == 1)
            {
                //路线偏离报警
                alarm = (int)AlarmTypeEnum.ALARM_4;
            }
            else if (Common.getBitValue(alarmFlag, 7) == 1)
            {
                //主电源欠压
                alarm = (int)AlarmTypeEnum.ALARM_5;
            }
            else if (Common.getBitValue(alarmFlag, 8) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_6;
                //主电源掉电
            }
            else if (Common.getBitValue(alarmFlag, 9) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_7;
                //主电源开路
            }
            else if (Common.getBitValue(alarmFlag, 11) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_8;
                //GPS模块开路
            }
            else if (Common.getBitValue(alarmFlag, 13) == 1 && Common.getBitValue(alarmFlag, 14) == 0 && Common.getBitValue(alarmFlag, 15) == 0)
            {
                //超速报警
                alarm = (int)AlarmTypeEnum.ALARM_9;
            }
            else if (Common.getBitValue(alarmFlag, 13) == 0 && Common.getBitValue(alarmFlag, 14) == 1 && Common.getBitValue(alarmFlag, 15) == 0)
            {
                //进出路线2: 出路线2
                alarm = (int)AlarmTypeEnum.ALARM_10;
            }
            else if (Common.getBitValue(alarmFlag, 13) == 1 && Common.getBitValue(alarmFlag, 14) == 1 && Common.getBitValue(alarmFlag, 15) == 0)
            {
                //进出路线3: 进路线3
                alarm = (int)AlarmTypeEnum.ALARM_11;
            }
            else if (Common.getBitValue(alarmFlag, 13) == 0 && Common.getBitValue(alarmFlag, 14) == 0 && Common.getBitValue(alarmFlag, 15) == 1)
            {
                //进出路线4: 进路线4
                alarm = (int)AlarmTypeEnum.ALARM_12;
            }
            else if (Common.getBitValue(alarmFlag, 13) == 1 && Common.getBitValue(alarmFlag, 14) == 0 && Common.getBitValue(alarmFlag, 15) == 1)
            {
                //进出路线5: 出路线5
                alarm = (int)AlarmTypeEnum.ALARM_13;
            }

            else if (Common.getBitValue(alarmFlag, 16) == 1)
            {
                // Bits 13 to 15 are read above as one 3-bit pattern with bit 15 high. 001 gives
                // ALARM_9, 010 ALARM_10, 011 ALARM_11, 100 ALARM_12 and 101 ALARM_13. Patterns 110
                // and 111 match none of them and fall through to this bit 16 check.
                alarm = (int)AlarmTypeEnum.ALARM_14;
            }
            else if (Common.getBitValue(alarmFlag, 17) == 1)
            {

                //非法震动 ,可能是撬开，也可能是移动
                alarm = (int)AlarmTypeEnum.ALARM_15;
            }
            else if (Common.getBitValue(alarmFlag, 18) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_16;
            //光感出现异常    
            //非法前窗移除
        }
            else if (Common.getBitValue(alarmFlag, 19) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_17;
                //卫星干扰或屏蔽仪
            }
            else if (Common.getBitValue(alarmFlag, 20) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_18;
                //格伯锁开锁
                //位置解锁
            }
            else if (Common.getBitValue(alarmFlag, 21) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_19;
                //集装箱倾斜
            }
            else if (Common.getBitValue(alarmFlag, 22) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_20;
                //格伯锁绳索未安装
            }
            else if (Common.getBitValue(alarmFlag, 23) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_21;
                //格伯锁绳索剪断
            }
            else if (Common.getBitValue(alarmFlag, 24) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_22;
                //温湿度传感器损坏
            }
            else if (Common.getBitValue(alarmFlag, 28) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_23;
                //备用电池失效
            }
            else if (Common.getBitValue(alarmFlag, 29) == 1)
            {
                alarm = (int)AlarmTypeEnum.ALARM_24;
                //前窗开关告警
            }
            return alarm;
        }
    }
}
