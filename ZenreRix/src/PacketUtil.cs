/*
 * Removes the byte escaping from framed packets, decodes a location report into a LocationData
 * object and builds the two kinds of reply strings. decodePacket finds the frame end and passes
 * the data to unescape. parseLocationBody reads a fixed 28-byte header, gets the alarm code from
 * parseAlarm, then hands any trailing bytes to parseExtraInfo, which fills further properties of
 * the same LocationData. replyBinaryMessage goes the other way: it builds a reply body, adds a
 * check byte, escapes the body and wraps it in 0x7E flags. All members are static and share no
 * state, so no call depends on an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZenreRix
{
    /// <summary>
    /// Codes returned by parseAlarm and stored in LocationData.Alarm. Each value stands for one bit
    /// of the alarm word: ALARM_1 for bit 1, up to ALARM_19 for bit 29.
    /// </summary>
    public enum AlarmTypeEnum
    {
        /// <summary>
        ///  低电关机
        /// </summary>
        ALARM_1 = 1,
        /// <summary>
        ///  碰撞震动
        /// </summary>
        ALARM_2 = 2,
        /// <summary>
        ///  设备拆除
        /// </summary>
        ALARM_3 = 3,
        /// <summary>
        ///  双卡异常
        /// </summary>
        ALARM_4 = 4,
        /// <summary>
        ///  GPS 电池拆卸
        /// </summary>
        ALARM_5 = 5,
        /// <summary>
        ///  上电报警
        /// </summary>
        ALARM_6 = 6,
        /// <summary>
        ///  外部供电丢失
        /// </summary>
        ALARM_7 = 7,
        /// <summary>
        ///  外部供电正常恢复
        /// </summary>
        ALARM_8 = 8,
        /// <summary>
        ///  低电报警
        /// </summary>
        ALARM_9 = 9,
        /// <summary>
        ///  进入低功耗（暂时关机）
        /// </summary>
        ALARM_10 = 10,
        /// <summary>
        ///  摄像设备硬盘满或存储卡满
        /// </summary>
        ALARM_11 = 11,
        /// <summary>
        ///  摄像设备硬盘异常
        /// </summary>
        ALARM_12 = 12,
        /// <summary>
        ///  迁移拖拽
        /// </summary>
        ALARM_13 = 13,
        /// <summary>
        ///  摄像设备断开
        /// </summary>
        ALARM_14 = 14,
        /// <summary>
        ///  电子锁断开
        /// </summary>
        ALARM_15 = 15,
        /// <summary>
        ///  水壶开盖
        /// </summary>
        ALARM_16 = 16,
        /// <summary>
        ///  电池脱落
        /// </summary>
        ALARM_17 = 17,
        /// <summary>
        ///  低耗电量报警
        /// </summary>
        ALARM_18 = 18,
        /// <summary>
        ///  进出区域告警
        /// </summary>
        ALARM_19 = 19,
    }

    /// <summary>
    /// Holds only static methods and no fields, so each result depends only on the arguments and
    /// the Common helpers.
    /// </summary>
    public class PacketUtil
    {
        /// <summary>
        /// Drops the first byte, asks Common.BytesIndexOf for the position of 0x7E in the rest, and
        /// passes that position to unescape as the length limit.
        /// </summary>
        public static byte[] decodePacket(byte[] bytes)
        {
            // Skip(1) then Take(Length - 1) keeps every byte but the first. An empty input gives a
            // negative count, and Take treats that as zero.
            var realData = bytes.Skip(1).Take(bytes.Length - 1).ToArray();
            int index = Common.BytesIndexOf(realData, 0x7E);
            // A position of zero or less returns null, so callers must check for null. Zero means
            // the 0x7E comes straight after the first byte, leaving an empty body.
            if (index <= 0)
            {
                return null;
            }
            return unescape(bytes, index).ToArray();
        }

        /// <summary>
        /// Reverses the two-byte escapes: 7D 01 becomes 7D and 7D 02 becomes 7E, and every other
        /// byte is copied. For example, 30 7D 02 41 with bodyLen 4 yields 30 7E 41.
        /// </summary>
        public static List<byte> unescape(byte[] bytes, int bodyLen)
        {
            int i = 0;
            List<byte> msgBodyBuf = new List<byte>();
            // bodyLen counts input bytes, not output bytes. Both bounds are checked, so a limit
            // past the end of the array just stops at the end.
            while (i < bodyLen && i < bytes.Length)
            {
                byte h = bytes[i];
                // Because of the i + 1 check, a 0x7D in the last array position goes to the else
                // branch and is copied unchanged.
                if (h == 0x7D && i + 1 < bytes.Length)
                {
                    byte l = bytes[i + 1];
                    if (l == 0x01)
                    {
                        msgBodyBuf.Add(0x7D);
                    }
                    else if (l == 0x02)
                    {
                        msgBodyBuf.Add(0x7e);
                    }
                    else
                    {
                        // A 0x7D followed by any byte other than 0x01 or 0x02 is kept as both raw
                        // bytes.
                        msgBodyBuf.Add(h);
                        msgBodyBuf.Add(l);
                    }
                    // The pair is consumed even when i + 1 equals bodyLen, so the last escape pair
                    // can read one byte past the limit.
                    i = i + 2;
                }
                else
                {
                    msgBodyBuf.Add(h);
                    i++;
                }
            }

            return msgBodyBuf;
        }
        /**
	     * 解析位置包
	     * @param msgBodyBuf
	     * @return
	     */
        public static LocationData parseLocationBody(byte[] msgBodyBuf)
        {
            // Header layout: alarm word 0–3, status word 4–7, latitude 8–11, longitude 12–15,
            // altitude 16–17, speed 18–19, direction 20–21, time 22–27. BitConverter reads in host
            // byte order, and each value then goes through the Common swap helper. A body shorter
            // than 22 bytes makes one of these reads throw.
            long alarm = BitConverter.ToUInt32(msgBodyBuf, 0);
            alarm = Common.SwapUInt32((UInt32)alarm);
            long status = BitConverter.ToUInt32(msgBodyBuf, 4);
            status = Common.SwapUInt32((UInt32)status);
            // Coordinates are unsigned millionths of a degree, so raw 31234567 becomes 31.234567.
            // Their sign is set later from status bits 2 and 3.
            double latitude = BitConverter.ToUInt32(msgBodyBuf, 8);
            latitude = Common.SwapUInt32((UInt32)latitude) * 0.000001;
            double longitude = BitConverter.ToUInt32(msgBodyBuf, 12);
            longitude = Common.SwapUInt32((UInt32)longitude) * 0.000001;
            int altitude = BitConverter.ToUInt16(msgBodyBuf, 16);
            altitude = Common.SwapUInt16((UInt16)altitude);
            // Speed is in tenths: raw 605 gives 60.5, which is truncated to 60 when stored as an
            // int.
            double speed = BitConverter.ToUInt16(msgBodyBuf, 18);
            speed = Common.SwapUInt16((UInt16)speed) * 0.1;
            int direction = BitConverter.ToUInt16(msgBodyBuf, 20);
            direction = Common.SwapUInt16((UInt16)direction);
            // Skip/Take does not throw on a short array, so a body of 22 to 27 bytes passes fewer
            // than six bytes to Common.GetDataTime.
            DateTime gpsTime = Common.GetDataTime(msgBodyBuf.Skip(22).Take(6).ToArray());

            // Status bit 2 negates the latitude and bit 3 negates the longitude. For example,
            // 31.234567 with bit 2 set is stored as -31.234567.
            if (Common.getBitValue(status, 2) == 1)
                latitude = -latitude;
            if (Common.getBitValue(status, 3) == 1)
                longitude = -longitude;
            // 系统自动判断定位类型，基站定位、wifi 定位优先
            int locationType = Common.getBitValue(status, 18);
            // Each step runs only while the result is still 0. Bits 18, 19 and 1 are tried in that
            // order and the first set one gives the type. Only when all three are clear can bit 6
            // turn the type into 2.
            if (locationType == 0)
                locationType = Common.getBitValue(status, 19);
            if (locationType == 0)
                locationType = Common.getBitValue(status, 1);
            if (locationType == 0)
                locationType = Common.getBitValue(status, 6) > 0 ? 2 : 0;
            // 锁绳状态  开锁 /关锁  LOCK_STATUS = 0 / 1
            int ropeStatus = Common.getBitValue(status, 20); // 绳
            int lockStatus = Common.getBitValue(status, 21); // 锁
            int lockRopeStatus = 0;
            // The combined lock status is 1 if either the rope bit 20 or the lock bit 21 is 1. The
            // rope bit is also stored on its own in LockRope.
            if (ropeStatus == 1 || lockStatus == 1)
                lockRopeStatus = 1;
            // 后盖
            int backCover = Common.getBitValue(status, 13);
            // 上半年，下半年数据上传时间
            int dataType = 0;
            // Only the bit pairs (10,11) = (0,0) and (0,1) are tested. Any other combination
            // leaves dataType at its initial 0.
            if (Common.getBitValue(status, 10) == 0 && Common.getBitValue(status, 11) == 0)
                dataType = 0;
            if (Common.getBitValue(status, 10) == 0 && Common.getBitValue(status, 11) == 1)
                dataType = 1;

            // SIM 卡状态
            int simStatus = 0;
            // Bits (9,8) map (0,0) to 0, (0,1) to 1 and (1,0) to 2. When both are set, no test
            // matches and the value stays 0.
            if (Common.getBitValue(status, 9) == 0 && Common.getBitValue(status, 8) == 0)
                simStatus = 0;
            if (Common.getBitValue(status, 9) == 0 && Common.getBitValue(status, 8) == 1)
                simStatus = 1;
            if (Common.getBitValue(status, 9) == 1 && Common.getBitValue(status, 8) == 0)
                simStatus = 2;
            // 连线普通/连线监控/连线设置
            int typeConnectStatus = Common.getBitValue(status, 4);
            // GPS 工作/休眠模式
            int solarEnergy = Common.getBitValue(status, 0);
            // 运动 / 静止
            int motionStatus = Common.getBitValue(status, 12);
            // 摄像设备状态
            int cameraUploadStatus = Common.getBitValue(status, 14);
            // 摄像设备
            int checkSelf = Common.getBitValue(status, 23);
            // 前盖状态
            int frontCoverStatus = Common.getBitValue(status, 15);
            // 规格状态
            int configCoverStatus = Common.getBitValue(status, 16);
            // 电池状态
            int batteryStatus = Common.getBitValue(status, 17);
            // 副电池状态
            int subBatteryStatus = Common.getBitValue(status, 22);
            // 是否充电
            int isCharging = Common.getBitValue(status, 30);
            // 是否工作
            int isWorking = Common.getBitValue(status, 31);
            // 唤醒状态 唤醒号码
            long wakeupMode = (status >> 24) & 0x3F;
            //报警信息
            int alarmResult = parseAlarm(alarm);
            // The header values are copied into a new LocationData first, and parseExtraInfo later
            // adds the optional fields to this same object.
            LocationData locationData = new LocationData();
            locationData.GpsTime = gpsTime;
            locationData.Latitude = latitude;
            locationData.Longitude = longitude;
            locationData.LocationType = locationType;
            locationData.Speed = (int)speed;
            locationData.Direction = direction;
            locationData.Altitude = altitude;
            locationData.LockStatus = lockRopeStatus;
            locationData.LockRope = ropeStatus;
            // Alarm holds the single code chosen by parseAlarm, or -1 when none of the bits it
            // checks is set.
            locationData.Alarm = alarmResult;
            locationData.BackCover = backCover;
            // Awaken holds status bits 24–29 shifted down, so status 0x05000000 gives 5. Bits 30
            // and 31 are read separately as the charging and working flags.
            locationData.Awaken = (int)wakeupMode;
            locationData.DataType = dataType;
            locationData.IsCharging = isCharging;
            locationData.SubBatteryStatus = subBatteryStatus;
            locationData.CheckSelf = checkSelf;
            locationData.CameraUploadStatus = cameraUploadStatus;
            locationData.MotionStatus = motionStatus;
            locationData.IsWorking = isWorking;
            locationData.FrontCoverStatus = frontCoverStatus;
            locationData.SolarEnergy = solarEnergy;
            locationData.TypeConnectStatus = typeConnectStatus;
            locationData.BatteryStatus = batteryStatus;
            locationData.ConfigCoverStatus = configCoverStatus;
            locationData.SimStatus = simStatus;

            // Bytes after the 28-byte header are key-length-value items. A body of exactly 28
            // bytes leaves every optional property at its default.
            if (msgBodyBuf.Length > 28)
            {
                byte[] extraInfoBuf = msgBodyBuf.Skip(28).Take(msgBodyBuf.Length - 28).ToArray();
                parseExtraInfo(extraInfoBuf, locationData);
            }
            return locationData;
        }

        /// <summary>
        /// Reads a sequence of items, each made of a key byte, a length byte and that many value
        /// bytes, and copies the recognised keys into location. For example, 30 01 1F 31 01 0A sets
        /// GSMSignal to 31 and GpsSignal to 10. Unknown keys are skipped using their length, and a
        /// key seen twice overwrites the earlier value.
        /// </summary>
        private static void parseExtraInfo(byte[] msgBody, LocationData location)
        {
            byte[] value = null;
            // The loop ends when fewer than two bytes remain, so a single trailing byte is
            // ignored.
            while (msgBody.Length > 1)
            {
                int key = msgBody[0];
                int len = msgBody[1];
                // A declared length longer than the remaining bytes ends the whole parse; items
                // already applied are kept.
                if (msgBody.Length - 2 < len)
                    return;
                value = msgBody.Skip(2).Take(len).ToArray();
                // msgBody is replaced by a copy of the remaining bytes, so the next pass starts at
                // the following key.
                msgBody = msgBody.Skip(2 + len).Take(msgBody.Length - (2 + len)).ToArray();

                switch (key)
                {
                    case 0x0B:
                        // A break inside a case only leaves the switch. A value that is too short
                        // therefore skips this item, and the loop continues with the next one.
                        if (value.Length < 1)
                            break;
                        LockEvent lockEvent = new LockEvent();
                        int type = value[0];
                        lockEvent.Type = type;
                        // These types carry a six-byte ASCII password at offsets 1–6 and an
                        // optional result byte at offset 7.
                        if (type == 1 || type == 2 || type == 3 || type == 5 || type == 0x1E || type == 0x1F
                            || type == 0x3C || type == 0x3B || type == 0x3D)
                        {
                            byte[] pwdBuf = value.Skip(1).Take(6).ToArray();
                            lockEvent.Password = Common.ByteToASCII(pwdBuf);
                            // Without an eighth byte, UnLockStatus keeps its LockEvent default.
                            if (value.Length > 7)
                            {
                                int result = value[7];
                                // Result 255 means failure and any other value means success.
                                // Values 1–99 also set the fence id, so 12 gives FenceId 12, while
                                // 0 and 100–254 leave it unset.
                                if (result == 255)
                                {
                                    lockEvent.UnLockStatus = 0; // 开锁未成功
                                }
                                else
                                {
                                    if (result > 0 && result < 100)
                                        lockEvent.FenceId = result;
                                    lockEvent.UnLockStatus = 1; // 开锁成功
                                }
                            }
                        }
                        else if (type == 0x06 || type == 0x07 || type == 0x08 || type == 0x10 || type == 0x11
                            || type == 0x18 || type == 0x19 || type == 0x20 || type == 0x28 || type == 0x29
                            || type == 0x3E || type == 0x3F || type == 0x41)
                        {
                            // For these types too the six password bytes follow the type byte.
                            byte[] pwdBuf = value.Skip(1).Take(6).ToArray();
                            lockEvent.Password = Common.ByteToASCII(pwdBuf);
                            // For these types no result byte is read, and UnLockStatus is always
                            // 0.
                            lockEvent.UnLockStatus = 0;
                        }
                        else if (type == 0x22 && value.Length > 4)
                        {
                            // Bytes 1–4 hold the card number, written as a decimal string padded
                            // to ten digits: 12345 becomes 0000012345. A card number of zero
                            // leaves CardNo unset.
                            long cardNo = Common.SwapUInt32(BitConverter.ToUInt32(value, 1));
                            if (cardNo != 0)
                            {
                                lockEvent.CardNo = cardNo.ToString().PadLeft(10, '0');
                            }
                            if (value.Length > 5)
                            {
                                // The unlock result follows the card number, at offset 5.
                                int result = value[5];
                                // Same rule as the password group: 255 means failure, and 1–99
                                // also set FenceId.
                                if (result == 255)
                                {
                                    lockEvent.UnLockStatus = 0; // 开锁未成功
                                }
                                else
                                {
                                    if (result > 0 && result < 100)
                                        lockEvent.FenceId = result;
                                    lockEvent.UnLockStatus = 1; // 开锁成功
                                }
                            }
                        }
                        else if ((type == 0x23 || type == 0x2A || type == 0x2B) && value.Length > 4)
                        {
                            // These types record only the card number, with no unlock result.
                            long cardNo = Common.SwapUInt32(BitConverter.ToUInt32(value, 1));
                            if (cardNo != 0)
                            {
                                lockEvent.CardNo = cardNo.ToString().PadLeft(10, '0');
                            }
                        }
                        // A type matched by none of the groups above still produces a LockEvent
                        // that holds only its Type.
                        location.LockEvent = lockEvent;
                        break;
                    case 0x30:
                        if (value.Length < 1)
                            break;
                        location.GSMSignal = value[0];
                        break;
                    case 0x31:
                        if (value.Length < 1)
                            break;
                        location.GpsSignal = value[0];
                        break;
                    case 0x32:
                        if (value.Length < 1)
                            break;
                        // The first byte selects how the rest of the value is read. The three
                        // model sets below share no value, so at most one branch applies.
                        int model = value[0];
                        if ((model == 0x03 || model == 0x05 || model == 0x3C || model == 0x08 || model == 0x28
                            || model == 0x3F || model == 0x18 || model == 0x13) && value.Length >= 8)
                        {
                            location.ChannelNumber = value[1];
                            WifiInfo wifiInfo = new WifiInfo();
                            string bssid = string.Empty;
                            // Bytes 2–7 form the BSSID as uppercase hex pairs joined by colons,
                            // for example A4:5E:60:01:02:03.
                            for (int i = 2; i < 8; i++)
                            {
                                if (string.IsNullOrEmpty(bssid))
                                {
                                    bssid = BitConverter.ToString(value, i, 1);
                                }
                                else
                                {
                                    bssid = bssid + ":" + BitConverter.ToString(value, i, 1);
                                }
                            }
                            wifiInfo.BssId = bssid;
                            // The RSSI is the final byte minus 256, so 0xC4 (196) gives -60.
                            wifiInfo.Rssi = value[value.Length - 1] - 0x100;
                            location.WIFIInfo = wifiInfo;
                        }
                        if (model == 0x0D && value.Length > 1)
                        {
                            location.LockInfo = value[1];
                        }
                        if (model == 0x1E || model == 0x1F || model == 0x3D || model == 0x20 || model == 0x29 || model == 0x41)
                        {
                            // Everything after the model byte is decoded as UTF-8 text.
                            location.TelePhone = UTF8Encoding.UTF8.GetString(value.Skip(1).Take(value.Length - 1).ToArray());
                        }
                        break;
                    case 0x33:
                        // The battery record needs 23 bytes: type 0, flags 1–2, voltage 3–4,
                        // current 5–8, temperature 9–10, SOC 11, SOH 12, count 13–16, vibration
                        // 17–18, maximum 19–22. A shorter value skips the whole record.
                        if (value.Length < 23)
                            break;
                        BatteryEvent bEvent = new BatteryEvent();
                        bEvent.Type = value[0];
                        bEvent.BatteryInfo = Common.SwapUInt16(BitConverter.ToUInt16(value, 1));
                        bEvent.JiyaStatus = Common.getBitValue(bEvent.BatteryInfo, 0);
                        bEvent.HighTemp = Common.getBitValue(bEvent.BatteryInfo, 2);
                        // Bits 3–4 of the flags form a two-bit charge-protect field, so flags
                        // 0x0018 give 3.
                        bEvent.BatterChargeProtect = (bEvent.BatteryInfo >> 3) & (0x00000003);
                        bEvent.CollectDataType = Common.getBitValue(bEvent.BatteryInfo, 5);
                        UInt16 batteryVol = Common.SwapUInt16(BitConverter.ToUInt16(value, 3));
                        // Voltage is in hundredths: 1250 gives 12.5.
                        bEvent.BatteryVol = batteryVol / 100.0;
                        UInt32 batteryFlow = Common.SwapUInt32(BitConverter.ToUInt32(value, 5));
                        var batteryFlowNeg = 0;
                        // Values above 0x80000000 are read as two's complement: the cast followed
                        // by -1 - (-1) leaves the signed value. So 0xFFFFFF9C becomes -100 and
                        // then -1.0. Exactly 0x80000000 takes the unsigned branch.
                        if (batteryFlow > 0x80000000)
                        {
                            batteryFlowNeg = (Int32)batteryFlow - 0x01 - unchecked((Int32)0xffffffff);
                            bEvent.BatteryFlow = batteryFlowNeg * 0.01;
                        }
                        else
                        {
                            bEvent.BatteryFlow = batteryFlow * 0.01;
                        }
                        UInt16 batteryTemp = Common.SwapUInt16(BitConverter.ToUInt16(value, 9));
                        // 0xFFFF marks an invalid reading and is stored as -999. Other values are
                        // tenths with an offset of 50, so 750 gives 25.0 and 0 gives -50.0.
                        if (batteryTemp == 0xFFFF)
                        {
                            bEvent.BatteryTemp = -999;//temperature无效
                        }
                        else
                        {
                            int batteryTempInt = batteryTemp;
                            bEvent.BatteryTemp = batteryTempInt * 0.1 - 50;
                        }
                        var soc = (Int32)value[11];
                        var soh = (Int32)value[12];
                        // A 0xFF byte in SOC or SOH is stored as -1; any other byte keeps its
                        // 0–254 value.
                        if (soc == 0xff)
                        {
                            soc = -1;
                        }
                        if (soh == 0xff)
                        {
                            soh = -1;
                        }
                        bEvent.BatterySOC = soc;
                        bEvent.BatterySOH = soh;
                        bEvent.BatteryCount = Common.SwapUInt32(BitConverter.ToUInt32(value, 13));
                        UInt16 valueVib = Common.SwapUInt16(BitConverter.ToUInt16(value, 17));
                        // Values above 0x8000 are treated as negative 16-bit numbers, so 0xFFF6
                        // gives -10, while 0x8000 stays 32768.
                        if (valueVib > 0x8000)
                        {
                            bEvent.BatteryVibValue = valueVib - 65536;
                        }
                        else
                        {
                            bEvent.BatteryVibValue = valueVib;
                        }
                        bEvent.BatteryMax = Common.SwapUInt32(BitConverter.ToUInt32(value, 19));
                        location.BEvent = bEvent;
                        break;
                    case 0xD4:
                        if (value.Length < 1)
                            break;
                        location.Battery = value[0];
                        break;
                    case 0xD5:
                        if (value.Length < 2)
                            break;
                        // Two-byte voltage in hundredths: 370 gives 3.7.
                        UInt32 voltage = Common.SwapUInt16(BitConverter.ToUInt16(value, 0));
                        location.Voltage = voltage * 0.01;
                        break;
                    case 0xD8:
                        Dictionary<int, int> errorCodeMap = new Dictionary<int, int>();
                        // Bytes are read as (position, code) pairs. An odd trailing byte is
                        // dropped, a repeated position keeps its last code, and an empty value
                        // still stores an empty map.
                        for (var j = 0; j + 1 < value.Length; j += 2)
                        {
                            int position = value[j];
                            int errorCode = value[j + 1];
                            errorCodeMap[position] = errorCode;
                        }
                        location.ErrorCodeMap = errorCodeMap;
                        break;
                    case 0xE5:
                        if (value.Length < 1)
                            break;
                        int parityPosition = value[0];
                        List<WifiInfo> wifiList = new List<WifiInfo>();
                        string deviceMac = string.Empty;
                        // Records of seven bytes start at offset 1, after byte 0.
                        for (var j = 1; j < value.Length; j++)
                        {
                            // Every index divisible by 7 (7, 14, …) is a record's RSSI byte, and
                            // the six bytes before it are its MAC. A 12-byte value gives one
                            // record, and the leftover MAC bytes at indices 8–11 are discarded.
                            if (j % 7 == 0)
                            {
                                WifiInfo wifiInfo = new WifiInfo();
                                wifiInfo.BssId = deviceMac;
                                // The RSSI is the byte minus 256, so 0xB5 gives -75.
                                wifiInfo.Rssi = value[j] - 0x100;
                                wifiList.Add(wifiInfo);
                                deviceMac = string.Empty;
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(deviceMac))
                                {
                                    deviceMac = BitConverter.ToString(value, j, 1);
                                }
                                else
                                {
                                    deviceMac = deviceMac + ":" + BitConverter.ToString(value, j, 1);
                                }
                            }
                        }
                        location.WifiList = wifiList;
                        break;
                    case 0xE7:
                        if (value.Length < 4)
                            break;
                        location.CameraEventFlowID = Common.SwapUInt32(BitConverter.ToUInt32(value, 0));
                        break;
                    case 0xEE:
                        if (value.Length < 5)
                            break;
                        // Only byte 4 is used. Its bits 0–1 give the GPS status and bits 2–3 the
                        // 4G module status, so 0x09 gives 1 and 2.
                        int val = value[4];
                        location.GPSTXStatus = val & 0x03;
                        location.Module4GStatus = (val >> 2) & 0x03;
                        break;
                    case 0xF2:
                        // The whole value is decoded as UTF-8, and a zero-length value gives an
                        // empty string.
                        location.Imei = UTF8Encoding.UTF8.GetString(value.Skip(0).Take(value.Length).ToArray());
                        break;
                    case 0xF4:
                        if (value.Length < 1)
                            break;
                        location.NetworkType = value[0];
                        break;
                    case 0xF5:
                        if (value.Length < 2)
                            break;
                        location.Illuminance = Common.SwapUInt16(BitConverter.ToUInt16(value, 0));
                        break;
                    case 0xF9:
                        if (value.Length < 2)
                            break;
                        location.ProtocolVersion = Common.SwapUInt16(BitConverter.ToUInt16(value, 0));
                        break;
                    case 0xFA:
                        if (value.Length < 6)
                            break;
                        int x = Common.SwapUInt16(BitConverter.ToUInt16(value, 0));
                        int y = Common.SwapUInt16(BitConverter.ToUInt16(value, 2));
                        int z = Common.SwapUInt16(BitConverter.ToUInt16(value, 4));
                        // Each axis above 0x8000 is moved into the negative range, so 0xFFF6 reads
                        // as -10. The results are joined as, for example, x:1;y:-10;z:1000.
                        x = x > 0x8000 ? x - 0x10000 : x;
                        y = y > 0x8000 ? y - 0x10000 : y;
                        z = z > 0x8000 ? z - 0x10000 : z;
                        location.Acceleration = "x:" + x + ";y:" + y + ";z:" + z;
                        break;
                    case 0xFC:
                        if (value.Length < 1)
                            break;
                        location.FenceId = value[0];
                        break;
                    case 0xFD:
                        if (value.Length < 9)
                            break;
                        // The cell record needs 9 bytes: MCC 0–1, MNC 2, cell id 3–6, LAC 7–8.
                        location.MCC = Common.SwapUInt16(BitConverter.ToUInt16(value, 0));
                        location.MNC = value[2];
                        location.CELLID = Common.SwapUInt32(BitConverter.ToUInt32(value, 3));
                        location.LAC = Common.SwapUInt16(BitConverter.ToUInt16(value, 7));
                        break;
                    case 0xFE:
                        if (value.Length < 4)
                            break;
                        // Mileage is stored as the raw four-byte value, with no scaling.
                        location.Mileage = Common.SwapUInt32(BitConverter.ToUInt32(value, 0));
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes a 16-bit temperature whose low 12 bits hold tenths of a degree and whose high
        /// four bits mark a negative value. 0xFFFF is returned as -1000.
        /// </summary>
        private static double parseTemperature(int temperatureInt)
        {
            if (temperatureInt == 0xFFFF) // 温度无效
            {
                return -1000;
            }

            //取低12位，除以10
            double temperature = ((short)(temperatureInt << 4) >> 4) * 0.1;
            //取高4位，判断是否为负0
            if ((temperatureInt >> 12) > 0)
            {
                // Shifting left by 4 and casting to short moves the low 12 bits to the top, and
                // the arithmetic shift back sign-extends bit 11. A nonzero high nibble then flips
                // the sign, so 0x00FA gives 25.0 and 0x10FA gives -25.0.
                temperature = -temperature;
            }

            return temperature;
        }

        /// <summary>
        /// Builds a reply frame as a hex string: message ID 0x8001, the length field, the terminal
        /// number bytes, a serial number, the flow ID of the request, 0x0200 and status 0. A check
        /// byte, escaping and the 0x7E flags are added last.
        /// </summary>
        public static string replyBinaryMessage(byte[] terminalNumArr, int msgFlowId)
        {
            List<byte> msgBodyBuf = new List<byte>();
            msgBodyBuf.AddRange(Common.HexStringToBytes("8001"));// 消息ID
            // The length 5 counts the two flow-ID bytes, the two bytes 0x0200 and the single
            // status byte.
            msgBodyBuf.AddRange(Common.HexStringToBytes("0005"));// 消息长度
            msgBodyBuf.AddRange(terminalNumArr);// 终端手机号
            // Each call draws a new random serial number from Common.RandomNumber instead of
            // keeping a running counter.
            var replyCount = Common.RandomNumber(0, 0xFFFE);
            msgBodyBuf.AddRange(Common.ShortToBytes(replyCount));//流水号
            // The cast to short keeps only the low 16 bits of msgFlowId.
            msgBodyBuf.AddRange(Common.ShortToBytes((short)msgFlowId));//请求的流水号
            msgBodyBuf.AddRange(Common.HexStringToBytes("0200"));
            msgBodyBuf.Add(0);//状态码
            // The check byte is computed over every byte added so far, before escaping.
            msgBodyBuf.Add(Common.xor(msgBodyBuf));

            // Escaping runs after the check byte is added, so that byte is escaped too when
            // needed. It runs before the flags are added, so the two 0x7E delimiters stay literal.
            byte[] binaryBuf = Common.escape(msgBodyBuf);

            List<byte> packetList = new List<byte>();
            packetList.Add(0x7e);
            packetList.AddRange(binaryBuf);
            packetList.Add(0x7e);
            return Common.ByteToHexStr(packetList.ToArray());
        }

        /// <summary>
        /// Formats the first five items and the current UTC time (yyyyMMddHHmmss, 14 digits) as a
        /// comma list in parentheses, e.g. (a,b,c,d,e,&lt;time&gt;). Extra items are ignored. Fewer
        /// than five items, or a null array, throws inside the try and returns an empty string.
        /// </summary>
        public static string replyBASE2Message(string[] itemList)
        {
            try
            {
                return string.Format("({0},{1},{2},{3},{4},{5})", itemList[0], itemList[1], itemList[2]
                    , itemList[3], itemList[4], DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns a single code even when several bits are set. Bits are checked from 1 upward and
        /// the first set bit decides: bits 4 and 10 together give ALARM_2 (2). Bits 0, 2, 3, 5, 21,
        /// 22, 24–28, 30 and 31 are never checked, and if no checked bit is set the result is -1.
        /// </summary>
        private static int parseAlarm(long alarmFlag)
        {
            int result = -1;
            if (Common.getBitValue(alarmFlag, 1) == 1) // 低电关机报警
            {
                result = (int)AlarmTypeEnum.ALARM_1;
            }
            else if (Common.getBitValue(alarmFlag, 4) == 1) // 碰撞报警
            {
                result = (int)AlarmTypeEnum.ALARM_2;
            }
            else if (Common.getBitValue(alarmFlag, 6) == 1) // 拆除报警
            {
                result = (int)AlarmTypeEnum.ALARM_3;
            }
            else if (Common.getBitValue(alarmFlag, 7) == 1) // SIM 卡拔卡告警
            {
                result = (int)AlarmTypeEnum.ALARM_4;
            }
            else if (Common.getBitValue(alarmFlag, 8) == 1) // 主备电池拆卸告警
            {
                result = (int)AlarmTypeEnum.ALARM_5;
            }
            else if (Common.getBitValue(alarmFlag, 9) == 1) // 上电告警
            {
                result = (int)AlarmTypeEnum.ALARM_6;
            }
            else if (Common.getBitValue(alarmFlag, 10) == 1) // 外电丢失
            {
                result = (int)AlarmTypeEnum.ALARM_7;
            }
            else if (Common.getBitValue(alarmFlag, 11) == 1) // 外电恢复
            {
                result = (int)AlarmTypeEnum.ALARM_8;
            }
            else if (Common.getBitValue(alarmFlag, 12) == 1) // 低电报警
            {
                result = (int)AlarmTypeEnum.ALARM_9;
            }
            else if (Common.getBitValue(alarmFlag, 13) == 1)
            {
                result = (int)AlarmTypeEnum.ALARM_10;
            }
            else if (Common.getBitValue(alarmFlag, 14) == 1)
            {
                result = (int)AlarmTypeEnum.ALARM_11;
            }
            else if (Common.getBitValue(alarmFlag, 15) == 1)
            {
                result = (int)AlarmTypeEnum.ALARM_12;
            }
            else if (Common.getBitValue(alarmFlag, 16) == 1) // 迁移告警
            {
                result = (int)AlarmTypeEnum.ALARM_13;
            }
            else if (Common.getBitValue(alarmFlag, 17) == 1) // 摄像头异常
            {
                result = (int)AlarmTypeEnum.ALARM_14;
            }
            else if (Common.getBitValue(alarmFlag, 18) == 1)
            {
                result = (int)AlarmTypeEnum.ALARM_15;
            }
            else if (Common.getBitValue(alarmFlag, 19) == 1)
            {
                result = (int)AlarmTypeEnum.ALARM_16;
            }
            else if (Common.getBitValue(alarmFlag, 20) == 1) // 电瓶拆卸
            {
                result = (int)AlarmTypeEnum.ALARM_17;
            }
            else if (Common.getBitValue(alarmFlag, 23) == 1)
            {
                result = (int)AlarmTypeEnum.ALARM_18;
            }
            else if (Common.getBitValue(alarmFlag, 29) == 1)
            {
                result = (int)AlarmTypeEnum.ALARM_19;
            }
            return result;
        }
    }
}
