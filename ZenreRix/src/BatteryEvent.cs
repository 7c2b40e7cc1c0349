using System;

namespace ZenreRix
{
    /// <summary>
    /// 电池事件
    /// </summary>
    public class BatteryEvent
    {
        /// <summary>
        /// 类型 1充满 2加热 3后背箱电池 4解除充满 5解除加热  6 停止workmode(idleMode)
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 电池信息位  => 1.充电   2.干燥(1自动干燥 2手动干燥)   3.吊装
        /// </summary>
        public int BatteryInfo { get; set; }
        /// <summary>
        /// 绩雅状态 0停止1充电2放点
        /// </summary>
        public int JiyaStatus { get; set; }
        /// <summary>
        /// 高温告警 => 0正常 1高温
        /// </summary>
        public int HighTemp { get; set; }
        /// <summary>
        /// 多次充电保护 =>  0正常  1多次充电
        /// </summary>
        public int BatterChargeProtect { get; set; }
        /// <summary>
        /// 采集数据类型 => 0采集时间到  1缺电 2充电上来 3充电下去 4放电上来 5放电下去
        /// </summary>
        public int CollectDataType { get; set; }
        /// <summary>
        /// 充电电池电压
        /// </summary>
        public double BatteryVol { get; set; }
        /// <summary>
        /// 充电/放电电流
        /// </summary>
        public double BatteryFlow { get; set; }
        /// <summary>
        /// 电池温度
        /// </summary>
        public double BatteryTemp { get; set; }
        /// <summary>
        /// 当前电池箱电量
        /// </summary>
        public int BatterySOC { get; set; }
        /// <summary>
        /// 当前电池箱SOH
        /// </summary>
        public int BatterySOH { get; set; }
        /// <summary>
        /// 循环次数
        /// </summary>
        public long BatteryCount { get; set; }
        /// <summary>
        /// 震动 [0,属于震动状态]
        /// </summary>
        public int BatteryVibValue { get; set; }
        /// <summary>
        /// 电池 产生的值
        /// </summary>
        public long BatteryMax { get; set; }
    }
}
