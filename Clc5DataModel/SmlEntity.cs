/*
 * Holds nine string fields for one record and saves and restores them through .NET custom
 * serialization. It is the element type of the SmlDm lists that DataBase reads from SlSml.hly.
 * GetObjectData writes each property under its name with an "Sl" prefix, and the deserialization
 * constructor reads the same nine keys back. Changing a key on one side only makes files written
 * earlier fail to load.
 */
using System;
using System.Runtime.Serialization;

namespace Clc5.DataModel
{
    /// <summary>
    /// Without [Serializable], BinaryFormatter refuses the type even though it implements
    /// ISerializable.
    /// </summary>
    [Serializable]
    public class SmlEntity : ISerializable
    {
        //方法二:实现此序列化定制化处理

        private string _SmL;
        private string _SmC;
        private string _ExL;
        private string _FfQm;
        private string _FfL;
        private string _QbF;
        private string _LqJ;
        private string _LqJh;
        private string _SmZs;

        public string SmL
        {
            get { return _SmL; }
            set { _SmL = value; }
        }

        public string SmC
        {
            get { return _SmC; }
            set { _SmC = value; }
        }

        public string ExL
        {
            get { return _ExL; }
            set { _ExL = value; }
        }

        public string FfQm
        {
            get { return _FfQm; }
            set { _FfQm = value; }
        }

        public string FfL
        {
            get { return _FfL; }
            set { _FfL = value; }
        }

        public string QbF
        {
            get { return _QbF; }
            set { _QbF = value; }
        }

        public string LqJ
        {
            get { return _LqJ; }
            set { _LqJ = value; }
        }

        public string LqJh
        {
            get { return _LqJh; }
            set { _LqJh = value; }
        }

        public string SmZs
        {
            get { return _SmZs; }
            set { _SmZs = value; }
        }







        /// <summary>
        /// Lets code build a record and then set its properties one by one.
        /// </summary>
        public SmlEntity() { }

        //反序列化构造方法
        public SmlEntity(SerializationInfo info, StreamingContext ctxt)
        {
            // Reset the property value using the GetValue method 
            SmL = (string)info.GetValue("SlSmL", typeof(string));
            // A file written without any one of these keys makes GetValue throw. That stops
            // deserialization of the whole list.
            SmC = (string)info.GetValue("SlSmC", typeof(string));
            ExL = (string)info.GetValue("SlExL", typeof(string));
            FfQm = (string)info.GetValue("SlFfQm", typeof(string));
            FfL = (string)info.GetValue("SlFfL", typeof(string));
            QbF = (string)info.GetValue("SlQbF", typeof(string));
            LqJ = (string)info.GetValue("SlLqJ", typeof(string));
            LqJh = (string)info.GetValue("SlLqJh", typeof(string));
            SmZs = (string)info.GetValue("SlSmZs", typeof(string));
        }

        //序列化实现过程（方法）
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            //有几个手段，第一，可以只序列化特定的值，第二，可以对值的名字
            //做处理，对值做处理。这里只是将属性序列化。
            info.AddValue("SlSmL", SmL);
            // The key names and their string type must stay in step with the constructor above.
            info.AddValue("SlSmC", SmC);
            info.AddValue("SlExL", ExL);
            info.AddValue("SlFfQm", FfQm);
            info.AddValue("SlFfL", FfL);
            info.AddValue("SlQbF", QbF);
            info.AddValue("SlLqJ", LqJ);
            info.AddValue("SlLqJh", LqJh);
            info.AddValue("SlSmZs", SmZs);
        }
    }
}
