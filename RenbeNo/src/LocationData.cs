using System;

namespace RenbeNo
{
    public class LocationData
    {
        //数据长度
        public int DataLength { get; set; }
        //GPS时间
        public DateTime GpsTime { get; set; }
        //纬度
        public double Latitude { get; set; }
        //经度
        public double Longitude { get; set; }
        //坐标类型
        public int LocationType { get; set; }
        //速度
        public int Speed { get; set; }
        //方向
        public int Direction { get; set; }
        //里程
        public long Mileage { get; set; }
        //海拔高度
        public int Altitude { get; set; }
        //GPS卫星数量
        public int GpsSignal { get; set; }
        //GSM网络信号
        public int GSMSignal { get; set; }
        //充电状态
        public int ChargeStatus { get; set; }
        //电池
        public int Battery { get; set; }
        //电压
        public double Voltage { get; set; }
        //锁电机状态
        public int LockMotor { get; set; }
        //锁按键
        public int LockButton { get; set; }
        //开关锁状态
        public int LockStatus { get; set; }
        //锁钢丝绳状态
        public int LockRope { get; set; }
        //后备箱状态
        public int BackCover { get; set; }
        //电池震动状态
        public int BatteryStatus { get; set; }
        //锁盗撬状态
        public int LockBroken { get; set; }
        //ble开关状态
        public int BleStatus { get; set; }
        //是否在电子围栏内
        public int FenceId { get; set; }
        //AGPS手机国家代码
        public int MCC { get; set; }
        //AGPS手机网络号码
        public int MNC { get; set; }
        //LAC码
        public int LAC { get; set; }
        //CELL ID码
        public long CELLID { get; set; }
        //唤醒来源  1 基站  2 GPS 3 加速震动 4 充电  5 盗撬 6手机 7 未知
        public int Awaken { get; set; }
        //4G版本的IMEI
        public string IMEI { get; set; }
        //网络类型
        public int NetworkType { get; set; }
        //开关锁事件
        public LockEvent LockEvent { get; set; }
        //定位消息流水号
        public int Index { get; set; }
        //陀螺仪
        public string Gyroscope { get; set; }
        //事件ID
        public long CameraEventFlowID { get; set; }

        //报警类型
        public int Alarm { get; set; } = -1;
    }

    public class LockEvent
    {
        //是否带电池  0-不带电池 1-是电池
        public int Type { get; set; }
        //卡号 十进制10位
        public string CardNo { get; set; }
        //蓝牙密码 电子围栏密码  用于RFID匹配
        public string Password { get; set; }
        //解锁状态  00 失败  01 成功
        public int UnLockStatus { get; set; } = 0;
        //卡秒秒杀 电子围栏ID  用于RFID匹配   10进制 2个字节
        public int FenceId { get; set; } = -1;
    }
}
