/*
 * A console check of the data loader. It loads the tables from the folder given as the first
 * argument and prints the row count of each QK, JB and XB table. It then prints the key and class
 * name of each root.
 */
using System;
using Clc5.DataModel;

namespace Clc5.DataModel.Example
{
    class Program
    {
        //参数：程序所在文件夹（以'/'结尾）
        static void Main(string[] args)
        {
            // With no argument, args[0] throws IndexOutOfRangeException before anything is loaded.
            DataBase.InitialData(args[0]);
            Console.WriteLine("QkSmlDm {0}, ZlbDm {1}, QkZbDm {2}, QkFfbDm {3}", DataBase.QkSmlDm.Count, DataBase.ZlbDm.Count,
                DataBase.QkZbDm.Count, DataBase.QkFfbDm.Count);
            Console.WriteLine("JbSmlDm {0}, JbZlbDm {1}, JbZbDm {2}, JbFfbDm {3}, JbFlmDm {4}", DataBase.JbSmlDm.Count, DataBase.JbZlbDm.Count,
                DataBase.JbZbDm.Count, DataBase.JbFfbDm.Count, DataBase.JbFlmDm.Count);
            Console.WriteLine("XbSmlDm {0}, XbZlbDm {1}, XbZbDm {2}, XbFfbDm {3}, XbFlmDm {4}", DataBase.XbSmlDm.Count, DataBase.XbZlbDm.Count,
                DataBase.XbZbDm.Count, DataBase.XbFfbDm.Count, DataBase.XbFlmDm.Count);
            foreach (DataEntity root in DataBase.LoadRoots())
            {
                Console.WriteLine("{0} {1}", root.Key, root.ClassName);
            }
        }
    }
}
