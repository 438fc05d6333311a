/*
 * Tests the static DataBase loader against files written here with BinaryFormatter into fresh temp
 * folders. Each edition folder holds one serialized list per table, each list with a single record
 * whose fields follow from its key. This lets every loaded list be matched to the file it came
 * from. The tests check that complete editions fill the matching static lists and that an
 * incomplete edition leaves earlier XB data in place. They also check that LoadRoots yields two
 * fixed roots and that serialization keeps AcbDM fields but drops wb and wc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Clc5.DataModel;
using Xunit;

namespace Clc5.Tests
{
    // DataBase is static: its tests never run at once.
    [Collection("DataBase")]
    public class DataBaseTests
    {
        /// <summary>
        /// These are the table names every edition gets; XB also gets Ztc and Btc.
        /// </summary>
        static readonly string[] Tables = { "Sml", "Zlb", "Zb", "Ffb", "Flm" };

        // One record a table, every stored field set and told apart by its key.
        static object Record(string key)
        {
            // Keys ending in "Sml" give an SmlEntity and all others a DataEntity. Calling with the
            // same key twice gives records with equal fields, which is what AssertSameFields
            // relies on. For example, "JBZb" gives a DataEntity with Key "JBZb".
            if (key.EndsWith("Sml"))
                return new SmlEntity { SmL = key, SmC = "C", ExL = "E", FfQm = "Q", FfL = "L", QbF = "B", LqJ = "J", LqJh = "H", SmZs = "Z" };
            return new DataEntity { Key = key, ParentKey = "P", Level = 1, ClassName = "类", Comment = "注", FzFfLh = "12",
                FzFfQbf = "-1", Trait = 2, State = 3, SubXwl = 4, SubZlb = 5, Fld250 = "F", NodeLength = 6 };
        }

        static void WriteEdition(string exePath, string edition, string tag, IEnumerable<string> tables)
        {
            // With exePath "/tmp/x/" and edition "XB", the folder is "/tmp/x/dataXB/" and the Zb
            // table goes to "/tmp/x/dataXB/SlZb.hly".
            string dir = exePath + "data" + edition + "/";
            Directory.CreateDirectory(dir);
            foreach (string table in tables)
            {
                // Ztc and Btc hold an empty AcbDM list. Sml holds one SmlEntity, and the rest hold
                // one DataEntity keyed tag plus table, such as "QKFfb".
                object data = table == "Sml" ? new List<SmlEntity> { (SmlEntity)Record(tag + table) }
                    : table == "Ztc" || table == "Btc" ? new List<AcbDM>()
                    : (object)new List<DataEntity> { (DataEntity)Record(tag + table) };
                using (Stream stream = File.Create(dir + "Sl" + table + ".hly"))
                    new BinaryFormatter().Serialize(stream, data);
            }
        }

        static string NewExePath()
        {
            // The trailing "/" is needed because WriteEdition appends "data" straight onto this
            // path.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(path);
            return path;
        }

        static void AssertSameFields(object expected, object actual)
        {
            // Reads each public property of expected's type from both objects, so actual must be
            // of that type or GetValue throws.
            foreach (var property in expected.GetType().GetProperties())
                Assert.Equal(property.GetValue(expected), property.GetValue(actual));
        }

        [Fact]
        public void InitialDataLoadsEachCompleteEdition()
        {
            string exePath = NewExePath();
            WriteEdition(exePath, "QK", "QK", Tables);
            WriteEdition(exePath, "JB", "JB", Tables);
            WriteEdition(exePath, "XB", "XB", Tables.Concat(new[] { "Ztc", "Btc" }));

            DataBase.InitialData(exePath);

            // Each key is the tag plus table a record was written under, so Record(key) rebuilds
            // the expected record. The QK Zlb table is read back from ZlbDm.
            var loaded = new Dictionary<string, IList>
            {
                ["QKSml"] = DataBase.QkSmlDm, ["QKZlb"] = DataBase.ZlbDm, ["QKZb"] = DataBase.QkZbDm, ["QKFfb"] = DataBase.QkFfbDm,
                ["JBSml"] = DataBase.JbSmlDm, ["JBZlb"] = DataBase.JbZlbDm, ["JBZb"] = DataBase.JbZbDm,
                ["JBFfb"] = DataBase.JbFfbDm, ["JBFlm"] = DataBase.JbFlmDm,
                ["XBSml"] = DataBase.XbSmlDm, ["XBZlb"] = DataBase.XbZlbDm, ["XBZb"] = DataBase.XbZbDm,
                ["XBFfb"] = DataBase.XbFfbDm, ["XBFlm"] = DataBase.XbFlmDm,
            };
            // Assert.Single also fails if a list holds more than the one record written.
            foreach (var list in loaded)
                AssertSameFields(Record(list.Key), Assert.Single(list.Value));

            // An edition lacking one of its files is not loaded: XB keeps what it had.
            string other = NewExePath();
            // This edition is written with tag "new" and has no Ztc file. Had it been loaded,
            // XbZbDm would hold "newZb" instead of "XBZb".
            WriteEdition(other, "XB", "new", Tables.Concat(new[] { "Btc" }));
            DataBase.InitialData(other);
            Assert.Equal("XBZb", Assert.Single(DataBase.XbZbDm).Key);
        }

        [Fact]
        public void LoadRootsReturnsTheTwoRoots()
        {
            DataBase.LoadRoots();
            // The second call is the one checked, so a repeated call must still return exactly
            // these two roots.
            List<DataEntity> roots = DataBase.LoadRoots();

            Assert.Equal(new[] { "!主表", "!通用复分表" }, roots.Select(r => r.Key));
            Assert.Equal(new[] { "包括22个一级类", "包括8个复分表" }, roots.Select(r => r.Comment));
            Assert.Equal(new[] { 22, 8 }, roots.Select(r => r.SubXwl));
            Assert.All(roots, r =>
            {
                Assert.Equal("中图法第5版", r.ParentKey);
                Assert.Equal(20, r.Level);
                Assert.Equal(0, r.SubZlb);
            });
        }

        static T RoundTrip<T>(T value)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, value);
            // Without rewinding, Deserialize would start reading at the end of the stream.
            stream.Position = 0;
            return (T)new BinaryFormatter().Deserialize(stream);
        }

        [Fact]
        public void StoredFormatKeepsAcbFieldsAndDropsWbWc()
        {
            AcbDM acb = RoundTrip(new AcbDM { KeyStr = "K", KeyLh = "L", ShowLh = "S" });
            Assert.Equal(new[] { "K", "L", "S" }, new[] { acb.KeyStr, acb.KeyLh, acb.ShowLh });

            DataEntity entity = (DataEntity)Record("key");
            // Both are set to non-null values, so null after the round trip shows they are not
            // stored.
            entity.wb = "b";
            entity.wc = "c";
            entity = RoundTrip(entity);
            Assert.Equal("key", entity.Key);
            Assert.Null(entity.wb);
            Assert.Null(entity.wc);
        }
    }
}
