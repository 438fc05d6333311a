/*
 * Updates a local program or its data from a web location given as the first command-line
 * argument. An argument containing ".exe" is the download URL of a new Clc5.exe. The current
 * executable is moved to a backup in the data folder first, and moved back if the download fails.
 * Any other argument is a base URL: the server's last-modified time of SlZb.txt is read once, then
 * seven fixed text files are downloaded and saved as .hly files stamped with that time.
 */
using System;
using System.Net;
using System.IO;


namespace Update
{
    class Program
    {
        static string sourceExeFile = "" ;
        static string sourceDataDir = "";
        /// <summary>
        /// Filled by fillPaths; the loop and the printed total of seven rely on this size.
        /// </summary>
        static string[] sourceFiles = new string[7];
        /// <summary>
        /// One server time for SlZb.txt, applied to all seven downloaded files.
        /// </summary>
        static DateTime sourceModifyDate = new DateTime();
        static string url = "", fileName = "";
        /// <summary>
        /// Local paths are built by appending names directly to this base, with no separator added.
        /// </summary>
        static string localDir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
        static string localDataDir = localDir + "dataXB/";
        static void Main(string[] args)
        {
            // Main reads args[0], so at least one argument is required.
            string localFile = localDir + "Clc5.exe";

            // ".exe" anywhere in the argument selects the program update.
            if (args[0].IndexOf(".exe") > -1)
            {
                if (File.Exists(localFile))
                {
                    try
                    {
                        // An older backup is deleted first because this File.Move call does not
                        // overwrite.
                        if (File.Exists(localDataDir + "Clc5_backup.exe"))
                            File.Delete(localDataDir + "Clc5_backup.exe");
                        File.Move(localFile, localDataDir + "Clc5_backup.exe");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        Console.WriteLine("备份文件错误1，退出。");
                        return;
                    }
                    
                }
                else
                {
                    Console.WriteLine("不存在您要修改的文件：" + localFile);
                    Console.WriteLine("备份文件错误2，退出。");
                    return;
                }
                sourceExeFile = args[0];
                Console.WriteLine("Clc开始升级系统软件，请保持网络畅通，直到升级结束。");
                try
                {
                    WebClient wc = new WebClient();
                    wc.DownloadFile(sourceExeFile, localDir + "Clc5.exe");
                    Console.WriteLine("系统升级完毕，按任意键退出。");

                }
                catch (Exception ex)
                {
                    // Restoring the backup leaves the old program in place after a failed
                    // download.
                    File.Move(localDataDir + "Clc5_backup.exe", localFile);
                    Console.WriteLine(ex.Message);
                    Console.WriteLine("系统升级失败，请联系销售商解决。");
                }
                
            }
            else //升级数据库
            {
                sourceDataDir = args[0];
                Console.WriteLine("Clc开始更新数据，请保持网络畅通，直到更新结束。");
                try
                {
                    // Only the response headers are used. A failure here exits before any local
                    // file is touched.
                    HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(sourceDataDir+"SlZb.txt");
                    HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                    sourceModifyDate = httpResponse.LastModified;
                    httpResponse.Close();

                }
                catch (Exception exHttp)
                {
                    Console.WriteLine("错误："+exHttp.Message);
                    return;
                }

                fillPaths(sourceDataDir);
                for (int i = 0; i < sourceFiles.Length; i++)
                {
                    try
                    {
                        url = sourceFiles[i];

                        // For example, ".../SlBtc.txt" gives "SlBtc.txt", then the text before the
                        // first dot plus ".hly" gives "SlBtc.hly".
                        fileName = url.Substring(url.LastIndexOf("/") + 1);
                        fileName = fileName.Substring(0, fileName.IndexOf(".")) + ".hly";

                        WebClient wc = new WebClient();
                        // The .tmp name is renamed with overwrite, so an existing .hly is replaced
                        // only after its download completes.
                        wc.DownloadFile(url, localDataDir + fileName + ".tmp");
                        File.Move(localDataDir + fileName + ".tmp", localDataDir + fileName, true);
                        File.SetCreationTime(localDataDir + fileName, sourceModifyDate);
                        File.SetLastWriteTime(localDataDir + fileName, sourceModifyDate);
                        File.SetLastAccessTime(localDataDir + fileName, sourceModifyDate);
                        Console.WriteLine("共7个文件。第{0}个文件下载成功：{1}", i + 1, fileName);

                    }
                    catch (Exception ex)
                    {

                        Console.WriteLine(ex.Message);
                        // Stops at the first failure; files already replaced stay replaced, and
                        // ReadKey is skipped.
                        return;
                    }
                }

                Console.WriteLine("数据更新完毕，按任意键退出。");
            }
            
            Console.ReadKey();
        }

        /// <summary>
        /// Names are appended directly to sourceDir, so it must end with "/".
        /// </summary>
        static void fillPaths(string sourceDir) 
        {
            sourceFiles[0] = sourceDir + "SlBtc.txt";
            sourceFiles[1] = sourceDir + "SlFfb.txt";
            sourceFiles[2] = sourceDir + "SlFlm.txt";
            sourceFiles[3] = sourceDir + "SlSml.txt";
            sourceFiles[4] = sourceDir + "SlZb.txt";
            sourceFiles[5] = sourceDir + "SlZlb.txt";
            sourceFiles[6] = sourceDir + "SlZtc.txt";
            

        }

        /// <summary>
        /// Pads to two digits: 7 gives "07", 12 gives "12".
        /// </summary>
        private static string getDDStr(int MonthOrDay)
        {
            if (MonthOrDay < 10)
                return "0" + MonthOrDay.ToString();
            else return MonthOrDay.ToString();

        }
    }
}
