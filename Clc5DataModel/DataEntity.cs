/*
 * Holds one record's keys, level, names, comment, codes and integer settings, and controls exactly
 * how the record is binary-serialized. GetObjectData writes thirteen named values and the
 * two-argument constructor reads the same thirteen names back, so the two lists must stay in step.
 * The wb and wc values are not among them.
 */
using System;
using System.Runtime.Serialization;

namespace Clc5.DataModel
{
	/// <summary>
	/// With both Serializable and ISerializable, a formatter calls GetObjectData to save and the
	/// (info, ctxt) constructor to load, instead of copying fields automatically.
	/// </summary>
	[Serializable]
	public class DataEntity : ISerializable
	{

		#region 类定义

		private string slkey;
		private string slparentkey;
		private int sllevel;
		private string slclassname;
		private string slcomment;
		private string slfzfflh;
		private string slfzffqbf;
		private int sltrait;
		private int slstate;
		private int slsub_xwl;
		private int slsub_zlb;
		private string slfld250;
		private string sbwb;
		private string sbwc;
		private int slnodelength;
		#endregion
		#region 数据访问属性(Access)
		public string Key
		{
			get
			{
				return slkey;
			}
			set
			{
				slkey = value;
			}
		}
		public string ParentKey
		{
			get
			{
				return slparentkey;
			}
			set
			{
				slparentkey = value;
			}
		}
		public int Level
		{
			get { return sllevel; }
			set { sllevel = value; }
		}
		public string ClassName
		{
			get
			{
				return slclassname;
			}
			set
			{
				slclassname = value;
			}
		}
		public string Comment
		{
			get
			{
				return slcomment;
			}
			set
			{
				slcomment = value;
			}
		}
		public string FzFfLh
		{
			get
			{
				return slfzfflh;
			}
			set
			{
				slfzfflh = value;
			}
		}
		public string FzFfQbf
		{
			get
			{
				return slfzffqbf;
			}
			set
			{
				slfzffqbf = value;
			}
		}
		public int Trait
		{
			get
			{
				return sltrait;
			}
			set
			{
				sltrait = value;
			}
		}
		public int State
		{
			get
			{
				return slstate;
			}
			set
			{
				slstate = value;
			}
		}
		public int SubXwl
		{
			get
			{
				return slsub_xwl;
			}
			set
			{
				slsub_xwl = value;
			}
		}
		public int SubZlb
		{
			get
			{
				return slsub_zlb;
			}
			set
			{
				slsub_zlb = value;
			}
		}
		public string Fld250
		{
			get
			{
				return slfld250;
			}
			set
			{
				slfld250 = value;
			}
		}
		/// <summary>
		/// wb is not written by GetObjectData, so after a save and load it is null.
		/// </summary>
		public string wb
		{
			get
			{
				return sbwb;
			}
			set
			{
				sbwb = value;
			}


		}
		/// <summary>
		/// wc is also left out of serialization and comes back null after loading.
		/// </summary>
		public string wc
		{
			get
			{
				return sbwc;
			}
			set
			{
				sbwc = value;
			}

		}
		public int NodeLength
		{
			get { return slnodelength; }
			set { slnodelength = value; }
		}
		#endregion

		#region Serialization info

		//初始化构造函数
		public DataEntity() { }

		//反序列化构造函数
		public DataEntity(SerializationInfo info,
				   StreamingContext ctxt)
		{
			// Each name read here must match one written in GetObjectData. GetValue throws a
			// SerializationException when a name is absent, so data saved without one of these
			// entries fails to load.
			slkey = (String)info.GetValue("SlKey", typeof(string));
			slparentkey = (String)info.GetValue("SlParentKey", typeof(string));
			// The int casts unbox the stored values; each matching AddValue call passes an int, so
			// the cast succeeds.
			sllevel = (int)info.GetValue("SlLevel", typeof(int));
			slclassname = (String)info.GetValue("SlClassName", typeof(string));
			slcomment = (String)info.GetValue("SlComment", typeof(string));
			slfzfflh = (String)info.GetValue("SlFzFfLh", typeof(string));
			slfzffqbf = (String)info.GetValue("SlFzFfQbf", typeof(string));
			sltrait = (int)info.GetValue("SlTrait", typeof(int));
			// Renaming the stored name "SlState" breaks existing data.
			slstate = (int)info.GetValue("SlState", typeof(int));
			slsub_xwl = (int)info.GetValue("SlSubXwl", typeof(int));
			slsub_zlb = (int)info.GetValue("SlSubZlb", typeof(int));
			slfld250 = (String)info.GetValue("SlFld250", typeof(string));
			slnodelength = (int)info.GetValue("SlNodeLength", typeof(int));

		}

		//序列化处理
		public void GetObjectData(SerializationInfo info,
						   StreamingContext ctxt)
		{
			// Values are written through the properties, which return the fields unchanged.
			// Lookups go by name, so the order of these calls need not match the constructor.
			info.AddValue("SlKey", Key);
			info.AddValue("SlParentKey", ParentKey);
			info.AddValue("SlLevel", Level);
			info.AddValue("SlClassName", ClassName);
			info.AddValue("SlComment", Comment);
			info.AddValue("SlFzFfLh", FzFfLh);
			info.AddValue("SlFzFfQbf", FzFfQbf);
			info.AddValue("SlTrait", Trait);
			info.AddValue("SlState", State);
			info.AddValue("SlSubXwl", SubXwl);
			info.AddValue("SlSubZlb", SubZlb);
			info.AddValue("SlFld250", Fld250);
			info.AddValue("SlNodeLength", NodeLength);
		}



		#endregion
	}
}
