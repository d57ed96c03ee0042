/*
 * Builds the two files of a one-record datamap in memory and writes them out. A shared string list
 * gives every column name and string value an index, and the map file refers to strings only by
 * those indexes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LORVOLIA.Tests.Game.Start
{
    // Writes a datamap folder as the game reads it (BinaryDataMapLoader): StringTable.bytes and
    // <Name>.bdm.bytes with one record whose values are int, float, bool or string.
    public static class DatamapFile
    {
        public static void Write(string folder, string name, params KeyValuePair<string, object>[] record)
        {
            Directory.CreateDirectory(folder);
            List<string> strings = new List<string>();
            // Returns a string's position, adding it on first use, so a repeated name or value
            // shares one index. Keys are added in the header loop and string values after them; in
            // ModuleTests the keys take 0 to 10 and "LV_DLC_ROUNDS_DESC" gets 11.
            Func<string, int> index = s => { if (!strings.Contains(s)) strings.Add(s); return strings.IndexOf(s); };

            MemoryStream map = new MemoryStream();
            BinaryWriter w = new BinaryWriter(map);
            w.Write(0);
            // The header is an int 0, the column count as a ushort, then a type-letter byte and
            // the name's index for each column.
            w.Write((ushort)record.Length);
            foreach (KeyValuePair<string, object> p in record)
            {
                // A value that is not an int, float or bool is tagged S and must be a string, or
                // the cast below throws.
                w.Write((byte)(p.Value is int ? 'I' : p.Value is float ? 'F' : p.Value is bool ? 'B' : 'S'));
                w.Write(index(p.Key));
            }
            w.Write(1);
            foreach (KeyValuePair<string, object> p in record)
            {
                if (p.Value is int) w.Write((int)p.Value);
                else if (p.Value is float) w.Write((float)p.Value);
                else if (p.Value is bool) w.Write((byte)((bool)p.Value ? 1 : 0));
                else w.Write(index((string)p.Value));
            }
            File.WriteAllBytes(Path.Combine(folder, name + ".bdm.bytes"), map.ToArray());

            MemoryStream table = new MemoryStream();
            BinaryWriter t = new BinaryWriter(table);
            // The table is written after the map, because the value loop can still add strings;
            // each entry is a length byte followed by the ASCII bytes.
            t.Write(1);
            t.Write(strings.Count);
            foreach (string s in strings)
            {
                t.Write((byte)s.Length);
                t.Write(Encoding.ASCII.GetBytes(s));
            }
            File.WriteAllBytes(Path.Combine(folder, "StringTable.bytes"), table.ToArray());
        }
    }
}
