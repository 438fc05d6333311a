/*
 * Loads three sets of classification tables, each stored as BinaryFormatter files in its own
 * folder under the executable path, into static lists that other code shares. InitialData must run
 * first: it builds the three folder paths, then calls InitialQk, InitialJb and InitialXb in that
 * order. Each of these points the shared IMSDir at its folder and checks that all of its files
 * exist. Only when they all do does it deserialize every file into a list. If any file is missing,
 * that set's lists keep their earlier contents, which are empty lists at startup. LoadRoots fills
 * and returns a fixed pair of top-level entries.
 */
using System.Collections.Generic;
using System.Management;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Clc5.DataModel
{
    public class DataBase
    {
        //二进制数据文件所在路径
        private static string IMSDir = "";
        /// <summary>
        /// Set by InitialData. Each loader copies one of these paths into IMSDir before it builds
        /// file names.
        /// </summary>
        private static string QkImsDir = "";
        private static string JbImsDir = "";
        /// <summary>
        /// Public, unlike the other two paths. InitialXb also reads it directly to open its files.
        /// </summary>
        public static string XbImsDir = "";
        
        //以小类表为基础的数据模型（公用）
        public static List<SmlEntity> SmlDm = new List<SmlEntity>();
        /// <summary>
        /// For the Qk set, InitialQk fills this shared list rather than a Qk-prefixed one.
        /// </summary>
        public static List<DataEntity> ZlbDm = new List<DataEntity>();
        public static List<DataEntity> ZbDm = new List<DataEntity>();
        public static List<DataEntity> FfbDm = new List<DataEntity>();               //通用复分
        /// <summary>
        /// Private, and only InitialQk assigns it, from SlFlm.hly.
        /// </summary>
        private static List<DataEntity> FlmDm = new List<DataEntity>();
        /// <summary>
        /// Backing list for LoadRoots. The same instance is cleared and refilled on every call.
        /// </summary>
        private static List<DataEntity> Entities = new List<DataEntity>();

        //以小类表为基础的数据模型
        public static List<SmlEntity>  QkSmlDm  = new List<SmlEntity>();
        public static List<DataEntity>  QkFfbDm  = new List<DataEntity>();
        public static List<DataEntity>  QkZbDm = new List<DataEntity>();
        //基本版独有
        public static List<SmlEntity>  JbSmlDm = new List<SmlEntity>();
        public static List<DataEntity>  JbZlbDm = new List<DataEntity>();
        public static List<DataEntity>  JbFfbDm = new List<DataEntity>();
        public static List<DataEntity>  JbZbDm = new List<DataEntity>();
        public static List<DataEntity>  JbFlmDm = new List<DataEntity>();
        //现代出版独有
        public static List<SmlEntity> XbSmlDm = new List<SmlEntity>();
        public static List<DataEntity> XbZlbDm = new List<DataEntity>();
        public static List<DataEntity> XbFfbDm = new List<DataEntity>();
        public static List<DataEntity> XbZbDm = new List<DataEntity>();
        public static List<DataEntity> XbFlmDm = new List<DataEntity>();
        public static List<AcbDM> ztcDM = new List<AcbDM>();
        public static List<AcbDM> btcDM = new List<AcbDM>();

        //加载数据库字段
        public static void InitialData(string exePath)
        {
            // The folder name is appended with no separator added, so exePath must end with one:
            // "bin/" gives "bin/dataQK/", but "bin" gives "bindataQK/".
            QkImsDir = exePath + "dataQK/";
            JbImsDir = exePath + "dataJB/";
            XbImsDir = exePath + "dataXB/";
            // Each loader overwrites IMSDir, so after this sequence it is left holding the Xb
            // path.
            InitialQk();
            InitialJb();
            InitialXb();
        }

        private static void InitialQk()
        {
            IMSDir = QkImsDir;
            // The non-short-circuit & runs every File.Exists check. The block runs only if all
            // five files exist.
            if (File.Exists(IMSDir + "SlSml.hly") & File.Exists(IMSDir + "SlZlb.hly") & 
                File.Exists(IMSDir + "SlFfb.hly") & File.Exists(IMSDir + "SlFlm.hly") & 
                File.Exists(IMSDir + "SlZb.hly"))
            {
                Stream stream = File.Open(IMSDir + "SlSml.hly", FileMode.Open);
                BinaryFormatter bFormatter = new BinaryFormatter();
                // The cast throws if the file holds anything other than a List<SmlEntity>.
                QkSmlDm = (List<SmlEntity>)bFormatter.Deserialize(stream);
                // The lists are assigned one at a time. If a later file fails to deserialize, the
                // lists already read in this set keep their new contents.
                stream.Dispose();

                Stream stream1 = File.Open(IMSDir + "SlZlb.hly", FileMode.Open);
                BinaryFormatter bFormatter1 = new BinaryFormatter();
                // Here the result goes into the shared ZlbDm, not a Qk-specific list.
                ZlbDm = (List<DataEntity>)bFormatter1.Deserialize(stream1);
                stream1.Dispose();

                Stream stream2 = File.Open(IMSDir + "SlZb.hly", FileMode.Open);
                BinaryFormatter bFormatter2 = new BinaryFormatter();
                QkZbDm = (List<DataEntity>)bFormatter2.Deserialize(stream2);
                stream2.Dispose();

                Stream stream3 = File.Open(IMSDir + "SlFfb.hly", FileMode.Open);
                BinaryFormatter bFormatter3 = new BinaryFormatter();
                QkFfbDm = (List<DataEntity>)bFormatter3.Deserialize(stream3);
                stream3.Dispose();

                Stream stream8 = File.Open(IMSDir + "SlFlm.hly", FileMode.Open);
                BinaryFormatter bFormatter8 = new BinaryFormatter();
                // Replaces the private FlmDm, which only this loader assigns.
                FlmDm = (List<DataEntity>)bFormatter8.Deserialize(stream8);
                stream8.Dispose();
            }
        }

        private static void InitialJb()
        {
            IMSDir = JbImsDir;
            // Uses the same five-file check as the Qk set, but every result goes into a
            // Jb-prefixed list.
            if (File.Exists(IMSDir + "SlSml.hly") & File.Exists(IMSDir + "SlZlb.hly") & 
                File.Exists(IMSDir + "SlFfb.hly") & File.Exists(IMSDir + "SlFlm.hly") & 
                File.Exists(IMSDir + "SlZb.hly"))
            {
                Stream stream = File.Open(IMSDir + "SlSml.hly", FileMode.Open);
                BinaryFormatter bFormatter = new BinaryFormatter();
                JbSmlDm = (List<SmlEntity>)bFormatter.Deserialize(stream);
                stream.Dispose();

                Stream stream1 = File.Open(IMSDir + "SlZlb.hly", FileMode.Open);
                BinaryFormatter bFormatter1 = new BinaryFormatter();
                JbZlbDm = (List<DataEntity>)bFormatter1.Deserialize(stream1);
                stream1.Dispose();

                Stream stream2 = File.Open(IMSDir + "SlZb.hly", FileMode.Open);
                BinaryFormatter bFormatter2 = new BinaryFormatter();
                JbZbDm = (List<DataEntity>)bFormatter2.Deserialize(stream2);
                stream2.Dispose();

                Stream stream3 = File.Open(IMSDir + "SlFfb.hly", FileMode.Open);
                BinaryFormatter bFormatter3 = new BinaryFormatter();
                JbFfbDm = (List<DataEntity>)bFormatter3.Deserialize(stream3);
                stream3.Dispose();

                Stream stream9 = File.Open(IMSDir + "SlFlm.hly", FileMode.Open);
                BinaryFormatter bFormatter9 = new BinaryFormatter();
                JbFlmDm = (List<DataEntity>)bFormatter9.Deserialize(stream9);
                stream9.Dispose();
            }
        }

        private static void InitialXb()
        {
            IMSDir = XbImsDir;
            // The Xb set also requires SlZtc.hly and SlBtc.hly to exist, although the block below
            // reads only the five common files.
            if (File.Exists(IMSDir + "SlZtc.hly") & File.Exists(IMSDir + "SlBtc.hly") & 
                File.Exists(IMSDir + "SlSml.hly") & File.Exists(IMSDir + "SlZlb.hly") &
                File.Exists(IMSDir + "SlFfb.hly") & File.Exists(IMSDir + "SlFlm.hly") & 
                File.Exists(IMSDir + "SlZb.hly"))
            {
                // Builds paths from XbImsDir directly. That holds the same value as IMSDir inside
                // this method.
                Stream stream = File.Open(XbImsDir + "SlSml.hly", FileMode.Open);
                BinaryFormatter bFormatter = new BinaryFormatter();
                XbSmlDm = (List<SmlEntity>)bFormatter.Deserialize(stream);
                stream.Dispose();

                Stream stream1 = File.Open(XbImsDir + "SlZlb.hly", FileMode.Open);
                BinaryFormatter bFormatter1 = new BinaryFormatter();
                XbZlbDm = (List<DataEntity>)bFormatter1.Deserialize(stream1);
                stream1.Dispose();

                Stream stream2 = File.Open(XbImsDir + "SlZb.hly", FileMode.Open);
                BinaryFormatter bFormatter2 = new BinaryFormatter();
                XbZbDm = (List<DataEntity>)bFormatter2.Deserialize(stream2);
                stream2.Dispose();

                Stream stream3 = File.Open(XbImsDir + "SlFfb.hly", FileMode.Open);
                BinaryFormatter bFormatter3 = new BinaryFormatter();
                XbFfbDm = (List<DataEntity>)bFormatter3.Deserialize(stream3);
                stream3.Dispose();

                Stream stream9 = File.Open(XbImsDir + "SlFlm.hly", FileMode.Open);
                BinaryFormatter bFormatter9 = new BinaryFormatter();
                XbFlmDm = (List<DataEntity>)bFormatter9.Deserialize(stream9);
                stream9.Dispose();
            }
        }

        /// <summary>
        /// Returns two hand-built entries, the main table and the common subdivision table, both
        /// with ParentKey "中图法第5版". It does not depend on InitialData.
        /// </summary>
        public static List<DataEntity> LoadRoots()
        {
            // Clearing first keeps repeated calls from piling up duplicates. Any list a caller got
            // earlier is the same object, so it changes too.
            Entities.Clear();

            DataEntity entity1 = new DataEntity();
            entity1.Key = "!主表";
            entity1.ClassName = "主表";
            entity1.ParentKey = "中图法第5版";
            // Both roots use Level 20 and SubZlb 0. Only the key, name, comment and SubXwl differ:
            // 22 for the main table and 8 for the subdivision table.
            entity1.Level = 20;
            entity1.Comment = "包括22个一级类";
            entity1.SubXwl = 22;
            entity1.SubZlb = 0;
            Entities.Add(entity1);

            DataEntity entity2 = new DataEntity();
            entity2.Key = "!通用复分表";
            entity2.ClassName = "通用复分表";
            entity2.ParentKey = "中图法第5版";
            entity2.Level = 20;
            entity2.Comment = "包括8个复分表";
            entity2.SubXwl = 8;
            entity2.SubZlb = 0;
            Entities.Add(entity2);

            // This is the static list itself, not a copy, so the caller's changes affect later
            // calls.
            return Entities;
        }
    }
}
