using System;

namespace ZenreRix
{
    /// <summary>
    /// 锁扣数据
    /// </summary>
    public class LockEvent
    {
        #region 消警常开开锁有两个新增内容：卡号和开锁状态
        /// <summary>
        /// 类型 仅消警常开中有1代表密码，2代表卡
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 卡号仅消警常开1.44下4G锁才有该项；
        /// </summary>
        public string CardNo { get; set; }
        /// <summary>
        /// 消警开锁(1.44下4G锁才有该项）  [0.表示不存在；1.表示忘关锁；2.表示关锁]
        /// </summary>
        public int UnLockStatus { get; set; } = 0;

        /// <summary>
        /// 围栏ID  对应参数配置里的围栏ID
        /// </summary>
        public int FenceId { get; set; } = -1;

        /// <summary>
        /// 密码  （报警或设备锁状态为7/8，且在一个工作日内在开锁报警后开锁上送锁绳锁舌状态以及密码）
        /// </summary>
        public string Password { get; set; } 

        #endregion
    }
}
