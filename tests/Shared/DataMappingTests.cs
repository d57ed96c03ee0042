/*
 * Checks that DataMapping reads records from two binary files in the datamaps folder: a string
 * table, and a .bdm file of Gadget records whose column names and string values are indices into
 * that table. Each record becomes a Gadget_DataMap built from a BinaryDataMap, and can be looked
 * up by ID, name or type.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    // A record class as the game declares them (<Name>_DataMap with a BinaryDataMap constructor).
    public class Gadget_DataMap : IDataMap
    {
        public int Id;
        public string Name;
        public float[] Speeds;

        public Gadget_DataMap(BinaryDataMap obj)
        {
            // Each column value is converted by assignment to the field's type: int, string and
            // float[].
            Id = obj["TemplateID"];
            Name = obj["Name"];
            Speeds = obj["Speeds"];
        }

        public override int GetTemplateID() { return Id; }
        public override string GetObjectName() { return Name; }
    }

    public class DataMappingTests
    {
        // DataMapping as the game has it, reading the records of this test assembly instead of Assembly-CSharp.
        class TestDataMapping : DataMapping
        {
            /// <summary>
            /// Points the record lookup at this test assembly so that Gadget_DataMap is found.
            /// </summary>
            public override System.Reflection.Assembly GetDatamapAssembly() { return typeof(Gadget_DataMap).Assembly; }
        }

        [Fact]
        public void RecordsAreReadFromTheStringTableAndBdmFile()
        {
            string dir = Path.Combine(TestData.NewDataDir(), "Datamaps");
            Directory.CreateDirectory(dir);
            // Each string's position in this array is the index the .bdm file uses, and entries 3
            // and 4 are the record names.
            string[] strings = { "TemplateID", "Name", "Speeds", "Hoverboard", "Glider" };
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "StringTable.bytes"))))
            {
                // A leading int 1, then the count of 5 strings, then each string as a one-byte
                // length followed by its ASCII bytes.
                w.Write(1);
                w.Write(strings.Length);
                foreach (string s in strings) { w.Write((byte)s.Length); w.Write(Encoding.ASCII.GetBytes(s)); }
            }
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "Gadget.bdm.bytes"))))
            {
                // The .bdm file starts with an int 0, then the column count, 3.
                w.Write(0);
                w.Write((ushort)3);
                w.Write((byte)'I'); w.Write(0);
                w.Write((byte)'S'); w.Write(1);
                w.Write((byte)'G'); w.Write(2);
                // Then comes the record count, 2.
                w.Write(2);
                // Record 101 has name index 3, Hoverboard, then Speeds as a one-byte count of 2
                // followed by two floats.
                w.Write(101); w.Write(3); w.Write((byte)2); w.Write(1.5f); w.Write(2.5f);
                // Record 102 has name index 4, Glider, and a Speeds count of 0.
                w.Write(102); w.Write(4); w.Write((byte)0);
            }

            // The path is set only around construction and then reset, so later tests see the
            // default.
            DataMapping.DatamapsPath = "Datamaps/";
            DataMapping mapping = new TestDataMapping();
            DataMapping.DatamapsPath = "";

            Gadget_DataMap board = mapping.GetAssetDataMappingForID<Gadget_DataMap>(101);
            Assert.Equal("Hoverboard", board.Name);
            Assert.Equal(new[] { 1.5f, 2.5f }, board.Speeds);
            // A lookup by name finds the second record through the table string Glider.
            Assert.Equal(102, mapping.GetAssetDataMapForName("Glider").GetTemplateID());
            Assert.Equal(2, mapping.GetAllDataMapsForType<Gadget_DataMap>().Count);
        }
    }
}
