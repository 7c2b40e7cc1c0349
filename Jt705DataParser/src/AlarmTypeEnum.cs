/*
 * Numbers alarm kinds 1 through 28. PacketUtil stores only the integer value in
 * LocationData.Alarm, and uses -1 there when none of the alarm bits it examines is set.
 */
namespace Jt705DataParser
{
    public enum AlarmTypeEnum
    {
        ALARM_1 = 1,

        ALARM_2 = 2,

        ALARM_3 = 3,

        ALARM_4 = 4,

        ALARM_5 = 5,

        ALARM_6 = 6,

        ALARM_7 = 7,

        ALARM_8 = 8,

        ALARM_9 = 9,

        ALARM_10 = 10,

        ALARM_11 = 11,

        ALARM_12 = 12,

        ALARM_13 = 13,

        ALARM_14 = 14,

        ALARM_15 = 15,

        ALARM_16 = 16,

        ALARM_17 = 17,

        ALARM_18 = 18,

        ALARM_19 = 19,

        ALARM_20 = 20,

        ALARM_21 = 21,

        ALARM_22 = 22,

        ALARM_23 = 23,

        ALARM_24 = 24,

        ALARM_25 = 25,

        ALARM_26 = 26,

        ALARM_27 = 27,

        ALARM_28 = 28,
    }
}
