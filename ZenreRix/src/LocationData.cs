using System;
using System.Collections.Generic;

namespace ZenreRix
{
    /// <summary>
    /// 位置信息
    /// </summary>
    public class LocationData
    {
        /// <summary>
        /// 姿态
        /// </summary>
        public string Posture;
        /// <summary>
        /// 数据描述长度
        /// </summary>
        public int DataLength { get; set; }
        /// <summary>
        /// gps时间
        /// </summary>
        public DateTime GpsTime { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public double Latitude { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public double Longitude { get; set; }
        /// <summary>
        /// 定位类型 [01-GPS定位,"启用" 02-北斗定位, "启用" 03-GPS和北斗混合定位"启用" (注:目前0-GPS定位，1-LBS定位) ]
        /// </summary>
        public int LocationType { get; set; }
        /// <summary>
        /// 速度 km/h
        /// </summary>
        public int Speed { get; set; }
        /// <summary>
        /// 方向
        /// </summary>
        public int Direction { get; set; }
        /// <summary>
        /// 里程 米
        /// </summary>
        public long Mileage { get; set; }
        /// <summary>
        /// 海拔 米
        /// </summary>
        public int Altitude { get; set; }
        /// <summary>
        /// GPS信号强度  0-9
        /// </summary>
        public int GpsSignal { get; set; }
        /// <summary>
        /// GSM信号强度 0-9
        /// </summary>
        public int GSMSignal { get; set; }
        /// <summary>
        /// 电量 %
        /// </summary>
        public int Battery { get; set; }
        /// <summary>
        /// 电池电压 37445=37.445V 
        /// </summary>
        public double Voltage { get; set; }
        /// <summary>
        ///  设备锁状态 [1.开锁  2.消警常开 3.常开锁,  4.附件锁开,  5.设备锁开   6.设备锁关  7.自动关锁  8.门磁异常 9.闭锁锁定 10.锁机电源 11.门外强开锁] 
        /// </summary>
        public int LockStatus { get; set; }
        /// <summary>
        /// 附件锁主锁 1.打开 2.未开
        /// </summary>
        public int LockRope { get; set; }
        /// <summary>
        /// 后背箱电池盖 [0.关盖  1.开盖]
        /// </summary>
        public int BackCover { get; set; }
        /// <summary>
        /// 协议版本号
        /// </summary>
        public int ProtocolVersion { get; set; }
        /// <summary>
        /// 围栏ID
        /// </summary>
        public int FenceId { get; set; }
        /// <summary>
        /// 国家代码
        /// </summary>
        public int MCC { get; set; }
        /// <summary>
        /// 网络运营商
        /// </summary>
        public int MNC { get; set; }
        /// <summary>
        /// 区域代码
        /// </summary>
        public int LAC { get; set; }
        /// <summary>
        /// 时间代码
        /// </summary>
        public long CELLID { get; set; }
        /// <summary>
        /// 唤醒
        /// </summary>
        public int Awaken { get; set; }
        /// <summary>
        ///  自动报警 -1.无报警, 0.振动报警, 1.围栏报警, 2.进入障碍报警, 3.离开障碍报警, 4.围栏内低电, 5.围栏中心进电, 6.进入电子墙, 7.触发可疑装置, 8.离开电子墙,  9.吊装, 10.设备被盗,  11.禁布防围栏进入, 12.禁布防围栏离开, 13.外部供电切换主电池报警 14.外部供电切换移动电池报警, 15.历史追踪终止, 16.单程超速, 17.低电量报警，18.历史轨迹画线时间点, 19.外部供电低电量报警 20.主电池电量正在低电量报警 21.移动电池电量高电量报警 22.低电量停止旅程报警 23.硬件故障 24.低电量不能定位报警, 25.两个电池与电量低于 20%情况下提示更换, 26.两个电池与电量低于 40%情况下提示更换 27.启动报警, 28.禁布防围栏外开锁, 29.禁布防围栏外低电量锁机, 30.装盖, 31.在电子墙内强制上锁报警, 32.在禁布防围栏内强制上锁报警, 33.页面关锁成功，34.page点击关锁按钮 35.故障关锁报警		36.电池箱异常 37.GPS天线异常, 38.125K 射频天线异常 39.miniSD 卡丢失或损坏  40.无 SIM 卡 41.密码不匹配 42.键盘异常
        /// </summary>
        public int Alarm { get; set; } = -1;
        /// <summary>
        /// 锁孔目前的安装状态  [1.没安装。2.安装，3.拒绝安装，4.16进制卡号，3德密码，单位秒给出]
        /// </summary>
        public int LockInfo { get; set; } = -1;
        /// <summary>
        /// 报警或设备锁状态类型对象
        /// </summary>
        public LockEvent LockEvent { get; set; }
        /// <summary>
        /// IMEI
        /// </summary>
        public string Imei { get; set; }
        /// <summary>
        /// 记录序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 太阳能电池电压 单位v
        /// </summary>
        public int SolarEnergy { get; set; }
        /// <summary>
        /// 数据类型  [1.Wi-Fi基站信息,2.倾斜感应数据,3.图片上传汇报,4.设备被阻挡,5.设备解除阻挡,6.图片信息传输,7.图片丢失传输,8.心跳汇报]
        /// </summary>
        public int DataType { get; set; }
        /// <summary>
        ///  运动状态 [0.静止,1.运动]
        /// </summary>
        public int MotionStatus { get; set; }
        /// <summary>
        /// 摄象头传输完成状态  [0.正在传输,1.完成传输] 
        /// </summary>
        public int CameraUploadStatus { get; set; }
        /// <summary>
        /// 主从连接状态 [连接，断开]
        /// </summary>
        public int TypeConnectStatus { get; set; }
        /// <summary>
        /// 主电源欠压 [0.正常 1.欠压]
        /// </summary>
        public int MainBatteryStatus { get; set; }
        /// <summary>
        /// 高压采集电池状态	[正常，异常]
        /// </summary>
        public int SubBatteryStatus { get; set; }
        /// <summary>
        /// SIM卡状态	[卡1使用，卡2使用]
        /// </summary>
        public int SimStatus { get; set; }
        /// <summary>
        /// 亮度 [0-255]
        /// </summary>
        public int Illuminance { get; set; }
        /// <summary>
        /// 设备自检状态  -1.无自检, 0.自检成功, 1.PMU异常, 2.摄像头异常, 3.SIM卡异常, 4.44B0模块异常, 5.Flash异常,  6.Sensor异常, 7.蜂鸣器异常, 8.内部电池采集异常 9.主锁电压异常
        /// </summary>
        public int CheckSelf { get; set; }
        /// <summary>
        /// 前盖状态	[正常，异常]
        /// </summary>
        public int FrontCoverStatus { get; set; }
        /// <summary>
        /// 配置件状态	[正常，异常]
        /// </summary>
        public int ConfigCoverStatus { get; set; }
        /// <summary>
        /// 电池状态	[放电，充电]
        /// </summary>
        public int BatteryStatus { get; set; }
        /// <summary>
        /// 充电状态	[正在充电，未在充电]
        /// </summary>
        public int IsCharging { get; set; }
        /// <summary>
        /// 工作状态	[未启动，正在工作]
        /// </summary>
        public int IsWorking { get; set; }
        /// <summary>
        /// 网络制式	[3G网络，2G网络]
        /// </summary>
        public int NetworkType { get; set; }
        /// <summary>
        ///  ACC偏移量
        /// </summary>
        public string Acceleration { get; set; }
        /// <summary>
        /// 备用电池电量百分比
        /// </summary>
        public int BackBatteryPercent { get; set; }
        /// <summary>
        /// 备用电池电压(mv)
        /// </summary>
        public double BackBatteryVol { get; set; }
        /// <summary>
        /// 备用电池电量状态	[正常状态，低电状态...]
        /// </summary>
        public int BackBatteryStatus { get; set; }
        /// <summary>
        /// 挂点mac地址	str
        /// </summary>
        public string LockRopeMac { get; set; }
        /// <summary>
        /// 挂点信号强度
        /// </summary>
        public int LockRopeRSSI { get; set; }
        /// <summary>
        /// 挂点状态
        /// </summary>
        public int LockRopeStatus { get; set; }
        /// <summary>
        /// 摄像头事件id
        /// </summary>
        public long CameraEventFlowID { get; set; }
        /// <summary>
        /// 错误代码map
        /// </summary>
        public Dictionary<int, int> ErrorCodeMap { get; set; }
        /// <summary>
        /// 供电切换到主电池报警
        /// </summary>
        public int GateEvent { get; set; }
        /// <summary>
        /// 业务站名称
        /// </summary>
        public string GateName { get; set; }
        /// <summary>
        /// wifi是否连接   0：连接    1：断开
        /// </summary>
        public int WifiEvent { get; set; }
        /// <summary>
        /// wifi信号强度   0-9 【0为强，9为弱】
        /// </summary>
        public string WifiNumber { get; set; }
        /// <summary>
        /// 锁机挂钩ADC电压检测
        /// </summary>
        public int LockHookADC { get; set; }
        /// <summary>
        /// 锁机锁绳ADC电压检测
        /// </summary>
        public int LockRopeADC { get; set; }
        /// <summary>
        /// 箱号
        /// </summary>
        public string ContainerName { get; set; }
        /// <summary>
        /// 电池事件
        /// </summary>
        public BatteryEvent BEvent { get; set; }
        /// <summary>
        /// wifi节点列表
        /// </summary>
        public List<WifiInfo> WifiList { get; set; }
        /// <summary>
        /// gps故障功能位  【0正常,1故障】
        /// </summary>
        public int GPSTXStatus { get; set; }
        /// <summary>
        /// 4G模块状态 【0正常,1故障】
        /// </summary>
        public int Module4GStatus { get; set; }
        /// <summary>
        /// 通道号
        /// </summary>
        public int ChannelNumber { get; set; }
        /// <summary>
        /// wifi节点状态
        /// </summary>
        public WifiInfo WIFIInfo { get; set; }
        /// <summary>
        /// 退换货尾（预留位）
        /// </summary>
        public string TelePhone { get; set; }
    }





}
