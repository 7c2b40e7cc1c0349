/*
 * Holds one location report as plain settable properties, with no logic, validation or enforced
 * units. Every field except Temperature starts at its type's default, while Temperature starts at
 * -1000 unless set.
 */
using System;

namespace BriteTia
{
    /// <summary>
    /// 通用数据
    /// </summary>
    public class LocationData
    {
        /// <summary>
        /// 温度
        /// </summary>
        public double Temperature { get; set; }= -1000;
        public int DataLength { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue until assigned, since nothing here sets it.
        /// </summary>
        public DateTime GpsTime { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// 定位类型
        /// </summary>
        public int LocationType { get; set; }
        public int Speed { get; set; }
        public int Direction { get; set; }
        /// <summary>
        /// Mileage and CELLID are long, unlike the other integer fields, so they can hold values
        /// beyond the Int32 range.
        /// </summary>
        public long Mileage { get; set; }
        public int Altitude { get; set; }
        public int GpsSignal { get; set; }
        public int GSMSignal { get; set; }
        public int Battery { get; set; }
        /// <summary>
        /// Voltage is a double like Latitude and Longitude, so it allows fractional values, whereas
        /// Battery is an int.
        /// </summary>
        public double Voltage { get; set; }
        public int LockStatus { get; set; }
        public int LockRope { get; set; }
        public int UnLockTime { get; set; }
        public int RunStatus { get; set; }
        public int CoverStatus { get; set; }
        public int SimStatus { get; set; }
        public int SendDataCount { get; set; }        
        public int MCC { get; set; }
        public int MNC { get; set; }        
        public int LAC { get; set; }
        public long CELLID { get; set; }
        public int Awaken { get; set; }
        public int Index { get; set; }
        public int Version { get; set; }
    } 
}
