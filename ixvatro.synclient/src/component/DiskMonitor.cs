/*
 * Reads the total idle-time percentage of all physical disks from a Windows performance counter.
 * The constructor takes a first usable reading. Each later Execute call replaces DiskIdleTime with
 * a fresh sample.
 */
using System.Diagnostics;
using System.Threading;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// 磁盘监视器, 查看磁盘繁忙程度
    /// </summary>
    public class DiskMonitor
    {

        #region 变量 private var 
        PerformanceCounter diskCounter;

        #endregion

        #region 属性 public properties 
        /// <summary>
        /// 磁盘的idle时间
        /// </summary>
        public float DiskIdleTime { get; set; }

        #endregion

        #region 构造函数
        public DiskMonitor()
        {
            diskCounter = new PerformanceCounter("PhysicalDisk", "% Idle Time", "_Total");
            diskCounter.MachineName = ".";
            // The first NextValue call on a rate counter returns 0, so this call only sets a
            // baseline. The reading taken 10 ms later is the first real value.
            diskCounter.NextValue();
            Thread.Sleep(10);
            DiskIdleTime = diskCounter.NextValue();
        }
        #endregion

        #region 方法 public methods 
        /// <summary>
        /// 执行
        /// </summary>
        public void Execute()
        {
            DiskIdleTime = diskCounter.NextValue();
        }

        #endregion
    }
}
