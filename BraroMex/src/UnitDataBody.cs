/*
 * Defines a fault record with numeric type and code, plus alarm type values.
 */
namespace BraroMex
{
    public class Malfunction
    {
        //故障类型
        public int TroubleType { get; set; }
        //故障代码
        public int TroubleCode { get; set; }
    }

    public enum AlarmTypeEnum
    {
        ALARM_1 = 1,
        /// <summary>
        /// Members after ALARM_1 count up by one, so ALARM_13 is 13.
        /// </summary>
        ALARM_2,
        ALARM_3,
        ALARM_4,
        ALARM_5,
        ALARM_6,
        ALARM_7,
        ALARM_8,
        ALARM_9,
        ALARM_10,
        //高温
        ALARM_11,
        ALARM_12,

        //开箱报警
        ALARM_13

    };
}
