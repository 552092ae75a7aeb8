/*
 * Streams an HTTP resource into a local file in 4 KB reads through 32 KB buffers on both sides.
 * After every block it reports percentage progress to an optional BackgroundWorker. DownloadFile
 * returns true after a full copy, and on any failure it logs the error and returns false rather
 * than throwing.
 */
using System;
using System.IO;
using NLog;

namespace ixvatro.autoupdate
{
    public static class HttpDownload
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private const int oneKB = 1024;

        /// <summary>
        /// Work out percentage of (completed / fileSize) without overflowing
        /// </summary>
        private static int Percentage(long completed, long fileSize)
        {
            // Example: 2048 of 8192 bytes gives 204800 / 8192 = 25; the clamp keeps the value
            // within 0 to 100 when the real length differs from the expected size.
            long progress = (completed * 100) / fileSize;
            if (progress <= 0)
            {
                progress = 0;
            }
            else if (progress > 100){
                progress = 100; 
            }

            return (int)progress;
        }

        public static bool DownloadFile(string fileName, long size, Uri resourceAddress, System.ComponentModel.BackgroundWorker worker)
        {
            long totalBytesDownloaded = 0;
            int blockSize = 4 * oneKB;
            try
            {
                //发送读取资源的资源请求(都是使用 WebRequest 的子类的实例向服务器发起请求
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(resourceAddress);

                // Limits the wait for the response to two seconds.
                request.Timeout = 2000; //设置http连接超时时间为2秒

                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();//读取资源的对象，是需要读取的资源信息中得到
                //开始读取资源，打开硬盘中的某个文件的写入流
                
                //创建缓冲流FileStream, fileBuffer
                using (response)
                using (FileStream fileStream = File.OpenWrite(fileName))
                using (Stream responseStream = response.GetResponseStream())
                using (BufferedStream fileBuffer = new BufferedStream(fileStream, blockSize * 8))
                using (BufferedStream responseBuffer = new BufferedStream(responseStream, blockSize * 8))
                {
                    byte[] buffer = new byte[blockSize];  //缓存数组
                    while (true)
                    {
                        var readLen = responseBuffer.Read(buffer, 0, blockSize);
                        // Read returns 0 only at the end of the response stream, so this is the
                        // sole normal exit from the loop.
                        if (readLen == 0)
                        {
                            break;
                        }
                        else //否则就是已经读到了内容
                        {
                            fileBuffer.Write(buffer, 0, readLen);  //把内容都存储在硬盘中的某个文件里面
                            totalBytesDownloaded += readLen;
                            if (worker != null)
                            {
                                // The worker must have progress reporting enabled, otherwise
                                // ReportProgress throws and the download ends as a failure.
                                worker.ReportProgress(Percentage(totalBytesDownloaded, size), $"{totalBytesDownloaded}/{size}");  //更新进度的方法，是通过backgroundWorker线程; UserState 是已下载/总字节数
                            }
                        }
                    }
                    // Pushes bytes still held in the file buffer to disk before success is logged.
                    fileBuffer.Flush();
                    logger.Info($"从 {resourceAddress}，下载文件 {fileName} 成功！");
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "下载过程异常");
                return false;
            }
        }
    }
}
