using System;
using System.Threading.Tasks;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// 表示类实现同步数据分析
    /// </summary>
    public interface IAnalyzer
    {
        /// <summary>
        ///分析本地和云端文件
        /// </summary>
        Task AnalysisAsync(Action<string> showMSG);

        /// <summary>
        /// 保存分析后的结果
        /// </summary>
        Task SaveSubSyncItems();

      
    }
}
