/*
 * Builds the loader's binary Datamaps from the game's tab-separated tables, after swapping in any
 * rows the caller supplies. Write reads every table and merges in the given rows. It then gathers
 * one shared list of column names and string cell values. StringTable.bytes stores that list, and
 * each <table>.bdm.bytes refers to its strings by index, so the list must be complete before any
 * table file is written. Value encodes one cell according to its column kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace LORVOLIA.Tests.Game.Garage
{
    // Writes <dataPath>/Datamaps/ in the loader's format (as LORVOLIA/Data/make_data.py does) from the
    // game's own tables (LORVOLIA/Data/tables/*.txt) and the rows a test gives: "Column=value|...",
    // values written as in those tables (string list items split by ';'); a column left out is 0 / empty / "0,0,0".
    public static class GameTables
    {
        static string TablesDir()
        {
            return Path.Combine(GarageScene.RepoRoot(), "LORVOLIA", "Data", "tables");
        }

        public static void Write(Dictionary<string, string[]> rows)
        {
            var tables = new SortedDictionary<string, Tuple<string[][], List<string[]>>>();
            foreach (string file in Directory.GetFiles(TablesDir(), "*.txt"))
            {
                // Blank lines and lines beginning with '#' are dropped. The first remaining line
                // is the header, so a file with no such line fails at lines[0].
                string[] lines = File.ReadLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).ToArray();
                // Each header cell is "Name:Kind" and becomes [name, kind]. A cell without ':' has
                // no kind and fails wherever c[1] is read.
                string[][] columns = lines[0].Split('\t').Select(c => c.Split(':')).ToArray();
                string name = Path.GetFileNameWithoutExtension(file);
                // The shipped rows, a given row replacing the one of its TemplateID.
                var values = lines.Skip(1).Select(l => l.Split('\t')).ToList();
                string[] given;
                if (rows.TryGetValue(name, out given))
                    foreach (string row in given)
                    {
                        // Each "Column=value" part splits on the first '=' only, so a value may
                        // itself contain '='. Naming the same column twice in one row throws in
                        // ToDictionary, and names that are not columns of the table are ignored.
                        var set = row.Split('|').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
                        // Default values depend on the column kind: V gets "0,0,0", I, F and B get
                        // "0", and every other kind gets "-", which Value writes as an empty
                        // string or an empty list.
                        string[] r = columns.Select(c => set.ContainsKey(c[0]) ? set[c[0]] : c[1] == "V" ? "0,0,0" : "IFB".Contains(c[1]) ? "0" : "-").ToArray();
                        // The match is on the text of the first cell, so a given row replaces a
                        // shipped row only when both spell it the same way. The new row is
                        // appended at the end.
                        values.RemoveAll(v => v[0] == r[0]);
                        values.Add(r);
                    }
                // The tables are kept in a sorted dictionary, so they come out in the same order
                // whatever order GetFiles returns, and with them the string indices.
                tables[name] = Tuple.Create(columns, values);
            }
            var strings = new List<string>();
            foreach (var t in tables.Values)
                for (int i = 0; i < t.Item1.Length; i++)
                {
                    // Every column name gets a string index. For S columns each cell's text gets
                    // one too, with "-" stored as "" so Value can find it there.
                    var texts = new List<string> { t.Item1[i][0] };
                    if (t.Item1[i][1] == "S")
                        texts.AddRange(t.Item2.Select(r => r[i] == "-" ? "" : r[i]));
                    // Only texts not yet in the list are appended, in first-seen order, so a
                    // string's index is its position at its first appearance.
                    strings.AddRange(texts.Where(s => !strings.Contains(s)).Distinct());
                }
            string outDir = Path.Combine(Application.dataPath, "Datamaps");
            Directory.CreateDirectory(outDir);
            using (var w = new BinaryWriter(File.Create(Path.Combine(outDir, "StringTable.bytes"))))
            {
                // Writes version 1 and the string count, then each string as a one-byte length
                // followed by its ASCII bytes.
                w.Write(1); w.Write(strings.Count);
                foreach (string s in strings) { w.Write((byte)s.Length); w.Write(Encoding.ASCII.GetBytes(s)); }
            }
            foreach (var t in tables)
                using (var w = new BinaryWriter(File.Create(Path.Combine(outDir, t.Key + ".bdm.bytes"))))
                {
                    // Writes the row count, then the column count as a ushort.
                    w.Write(t.Value.Item2.Count); w.Write((ushort)t.Value.Item1.Length);
                    foreach (string[] c in t.Value.Item1)
                    {
                        // For each column: its kind letter as a byte, two extra 'I' bytes for L
                        // columns, then the string index of the column's name.
                        w.Write((byte)c[1][0]);
                        if (c[1] == "L") { w.Write((byte)'I'); w.Write((byte)'I'); }
                        w.Write(strings.IndexOf(c[0]));
                    }
                    // The row count is written a second time, ahead of the cells, which follow row
                    // by row in column order.
                    w.Write(t.Value.Item2.Count);
                    foreach (string[] r in t.Value.Item2)
                        for (int i = 0; i < r.Length; i++)
                            Value(w, t.Value.Item1[i][1], r[i], strings);
                }
        }

        static void Value(BinaryWriter w, string kind, string text, List<string> strings)
        {
            // Invariant culture makes "1.5" parse the same whatever the machine's locale.
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            switch (kind)
            {
                case "I": w.Write(int.Parse(text)); return;
                case "F": w.Write(float.Parse(text, inv)); return;
                case "B": w.Write((byte)int.Parse(text)); return;
                case "S": w.Write(strings.IndexOf(text == "-" ? "" : text)); return;
                case "V": foreach (string x in text.Split(',')) w.Write(float.Parse(x, inv)); return;
            }
            // List kinds: "-" is an empty list, T items split on ';' and the other kinds split on
            // ','. For example, L "3:7,4:1" writes the byte 2, then the ints 3, 7, 4 and 1.
            string[] items = text == "-" ? new string[0] : text.Split(kind == "T" ? ';' : ',');
            w.Write((byte)items.Length);
            foreach (string x in items)
            {
                if (kind == "J") w.Write(int.Parse(x));
                else if (kind == "G") w.Write(float.Parse(x, inv));
                else if (kind == "T") { w.Write((byte)x.Length); w.Write(Encoding.ASCII.GetBytes(x)); }
                else if (kind == "L") { string[] kv = x.Split(':'); w.Write(int.Parse(kv[0])); w.Write(int.Parse(kv[1])); }
            }
        }
    }
}
