/*
 * Holds one decoded location report. parseLocationBody fills the fixed fields, parseExtraInfo
 * fills the tagged optional ones, and DataParser serializes the object as the DataBody of a
 * Result.
 */
using System;
using System.Collections.Generic;

namespace BraroMex
{
    /// <summary>
    /// 位置信息
    /// </summary>
    public class LocationData
    {
        /// <summary>
        /// Body length taken from the low 10 bits of the message properties word.
        /// </summary>
        public int DataLength { get; set; }
        /// <summary>
        /// Message serial number from the frame header.
        /// </summary>
        public int Index { get; set; }
        public DateTime GpsTime { get; set; }
        /// <summary>
        /// Degrees rounded to six decimals, made negative when status bit 2 (latitude) or bit 3
        /// (longitude) is set.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int LocationType { get; set; }
        /// <summary>
        /// Whole km/h, because the tenths read from the wire are truncated: 60.5 is stored as 60.
        /// </summary>
        public int Speed { get; set; }
        public int Direction { get; set; }
        public int Altitude { get; set; }
        public int Dismantle { get; set; }
        public int DataType { get; set; }
        public int MotionStatus { get; set; }
        public int DoorStatus { get; set; }
        public int CheckSelf { get; set; }
        public int ExtraCharge { get; set; }
        public int Alarm { get; set; }
        public int Awaken { get; set; }
        public int GSMSignal { get; set; }
        public int GpsSignal { get; set; }
        public int Battery { get; set; }
        public double Voltage { get; set; }
        /// <summary>
        /// Stays null unless a 0xD8 tag holds at least one type/code pair.
        /// </summary>
        public List<Malfunction> MalfunctionList { get; set; }
        public string ExtraAlarmInfo { get; set; }
        public int ExtraIlluminance { get; set; }
        public int ExtraAirPressure { get; set; }
        public double ExtraHumidity { get; set; }
        public double ExtraTemperature { get; set; }
        public int ExtraAlarmFlowId { get; set; }
        public long ExtraAlarmKeepTime { get; set; }
        public string IMEI { get; set; }
        public string AlarmInfo { get; set; }
        public int NetworkType { get; set; }
        public int Illuminance { get; set; }
        public int AirPressure { get; set; }
        public double Humidity { get; set; }
        public double Temperature { get; set; }
        public int ProtocolVersion { get; set; }
        public string Gyroscope { get; set; }
        public string ContainerName { get; set; }
        public int FenceId { get; set; }
        public int MCC { get; set; }
        public int MNC { get; set; }
        public long CELLID { get; set; }
        public int LAC { get; set; }
        public long Mileage { get; set; }
    }
}
