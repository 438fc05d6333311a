/*
 * Carries three string values and saves and restores them through .NET custom serialization.
 * GetObjectData writes each property under its name with an "Sl" prefix, and the deserialization
 * constructor reads those same keys back. Both sides must use the same key set, or reading stored
 * data fails. DataBase keeps two lists of this type, ztcDM and btcDM.
 */
#region using引用

using System;
using System.Runtime.Serialization;

#endregion

namespace Clc5.DataModel
{
    #region 表的实例


    /// <summary>
    /// [Serializable] plus ISerializable makes a formatter call GetObjectData and the (info, ctxt)
    /// constructor instead of copying fields itself.
    /// </summary>
    [Serializable]
    public class AcbDM : ISerializable
    {
        //方法二:实现此序列化定制化处理
        #region 此方法的表[acbDM]字段   “暂无此表” 

        private string _KeyStr;
        private string _KeyLh;
        private string _ShowLh;

        public string KeyStr
        {
            get { return _KeyStr; }
            set { _KeyStr = value; }
        }

        public string KeyLh
        {
            get { return _KeyLh; }
            set { _KeyLh = value; }
        }

        public string ShowLh
        {
            get { return _ShowLh; }
            set { _ShowLh = value; }
        }

        #endregion

        /// <summary>
        /// Lets code create an empty instance and set the properties afterwards.
        /// </summary>
        public AcbDM() { }

        //反序列化构造方法
        public AcbDM(SerializationInfo info, StreamingContext ctxt)
        {
            // Reset the property value using the GetValue method 
            KeyStr = (string)info.GetValue("SlKeyStr", typeof(string));
            // Each key must match the one written in GetObjectData, since GetValue throws a
            // SerializationException for a name it cannot find.
            KeyLh = (string)info.GetValue("SlKeyLh", typeof(string));
            ShowLh = (string)info.GetValue("SlShowLh", typeof(string));
        }

        //序列化实现过程（方法）
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            //有几个手段，第一，可以只序列化特定的值，第二，可以对值的名字
            //做处理，对值做处理。这里只是将属性序列化。
            info.AddValue("SlKeyStr", KeyStr);
            info.AddValue("SlKeyLh", KeyLh);
            info.AddValue("SlShowLh", ShowLh);
        }
    }
    #endregion
}
