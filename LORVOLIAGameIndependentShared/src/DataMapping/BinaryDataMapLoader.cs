/*
 * Reads binary data map files and turns each entry into an IDataMap record registered with an
 * AssetMapper. Load first fills a string table, then uses reflection to scan the mapper's assembly
 * for concrete IDataMap subclasses whose names end in _DataMap, and loads one file per such type.
 * Each file starts with a property header naming the columns and their type codes, followed by
 * entries whose values come in header order. Every entry is wrapped in a BinaryDataMap, passed to
 * the type's one-argument constructor and added to the mapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LORVOLIA.GameIndependent.Shared.Utility;
using LORVOLIA.GameIndependent.Shared.DebugLog;

namespace LORVOLIA.GameIndependent.Shared.DataMapping
{
    public class BinaryDataMapLoader
    {
        /// <summary>
        /// The path is used as a plain prefix: file names are appended to it directly, so it needs
        /// its own trailing separator if one is wanted.
        /// </summary>
        public BinaryDataMapLoader(string dMapsPath)
        {
            this.dataMapsPath = dMapsPath;
        }

        public void Load(AssetMapper mapper)
        {
            // Property names and string values in every file are indexes into the string table, so
            // nothing is loaded without it.
            if (!LoadStringTable(mapper))
            {
                return;
            }

            System.Reflection.Assembly datamapAssembly = mapper.GetDatamapAssembly();
            Type[] types;
            try
            {
                types = datamapAssembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                // A partly loadable assembly still yields the types that did load. The failed ones
                // appear as null entries, which the loop below skips.
                types = e.Types;

                UnityEngine.Debug.Log(types);
                // Handle the fact that types is defined as possible having nulls
                // in the array
            }
            // This try spans the whole scan, so an exception while loading one type's file ends
            // the loop, and later types are not loaded.
            try
            {
                foreach (Type type in types)
                {
                    if (type == null)
                        continue;
                    if (typeof(IDataMap).IsAssignableFrom(type) && !type.IsInterface && !type.IsAbstract
                        && type.Name.EndsWith("_DataMap"))
                    {
                        mapper.Log("Found type " + type.Name);
                        // The 8 stripped characters are the _DataMap suffix, so Weapon_DataMap is
                        // read from the file base name Weapon.
                        if (!LoadDataMaps(type.Name.Substring(0, type.Name.Length - 8), type, mapper))
                        {
                            mapper.LogError("Could not load data map file for " + type.Name);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                mapper.LogError("Exception while loading assembly types - " + e);
            }
        }

        /// <summary>
        /// Returns false when the asset is missing, the header cannot be read, or a dictionary
        /// property uses an unsupported type or repeats a key. Entries registered before such a
        /// failure stay in the mapper. A constructor failure only skips that one entry.
        /// </summary>
        private bool LoadDataMaps(String name, Type type, AssetMapper mapper)
        {
            byte[] res = GetDataMapAsset(name, mapper);
            if (null == res)
                return false;
            using (MemoryStream fStream = new MemoryStream(res))
            using (BinaryReader bReader = new BinaryReader(fStream))
            {
                // This leading count is overwritten below by the entry count that follows the
                // header.
                int count = bReader.ReadInt32();
                int numProperties = (int)bReader.ReadUInt16();
                List<BinaryDataMapLoader.PropertyInfo> properties = new List<BinaryDataMapLoader.PropertyInfo>();

                // Only the header read is guarded here. A truncated stream while reading entries
                // throws EndOfStreamException out of this method, to the catch in Load.
                try
                {
                    for (int i = 0; i < numProperties; ++i)
                    {
                        BinaryDataMapLoader.PropertyInfo prop = new BinaryDataMapLoader.PropertyInfo();
                        // Header layout per property: one type-code byte, then two more bytes for
                        // the key and value type codes when the type is Dictionary, then an Int32
                        // index into the string table for the property name.
                        prop.type = (BinaryDataMap.Value.Type)bReader.ReadByte();
                        if (prop.type == BinaryDataMap.Value.Type.Dictionary)
                        {
                            BinaryDataMap.Value.Type keyType = (BinaryDataMap.Value.Type)bReader.ReadByte();
                            BinaryDataMap.Value.Type valueType = (BinaryDataMap.Value.Type)bReader.ReadByte();
                            prop.kvTypes = new KeyValuePair<BinaryDataMap.Value.Type, BinaryDataMap.Value.Type>(keyType, valueType);
                        }
                        int index = bReader.ReadInt32();
                        // An index at or past the end of the table gives a placeholder name, so
                        // the entry still loads and the bad column shows up under that name.
                        if (this.stringTable.Count > index)
                        {
                            prop.name = stringTable[index];
                        }
                        else
                        {
                            prop.name = "Unknown_" + index + "_FixYourDataMappings";
                        }

                        properties.Add(prop);
                    }
                }
                catch (IOException e)
                {
                    // Logs how far the header got and every property parsed so far, which helps
                    // locate the bad column.
                    UnityEngine.Debug.LogError("Could not read information about property " + properties.Count +
                        "/" + numProperties + " for datamap type " + name + ": " + e.Message);
                    foreach (BinaryDataMapLoader.PropertyInfo info in properties)
                    {
                        UnityEngine.Debug.LogError("Property " + info.name + ": " + info.type);
                    }

                    return false;
                }

                count = bReader.ReadInt32();
                mapper.Log("Trying to read " + count + "datamap entries");

                // Each entry holds one value per header property, in header order, with no
                // per-value type tag. A property type with no case below reads no bytes and adds
                // no value.
                for (int i = 0; i < count; ++i)
                {
                    SortedList<string, BinaryDataMap.Value> values = new SortedList<string, BinaryDataMap.Value>();
                    for (int j = 0; j < properties.Count; ++j)
                    {
                        switch (properties[j].type)
                        {
                            case BinaryDataMap.Value.Type.Int:
                                {
                                    values[properties[j].name] = new BinaryDataMap.Value(bReader.ReadInt32());
                                    break;
                                }
                            case BinaryDataMap.Value.Type.Float:
                                {
                                    values[properties[j].name] = new BinaryDataMap.Value(bReader.ReadSingle());
                                    break;
                                }
                            case BinaryDataMap.Value.Type.String:
                                {
                                    // Strings are Int32 indexes into the string table. A negative
                                    // or too-large index becomes a placeholder string instead of
                                    // failing.
                                    int index = bReader.ReadInt32();
                                    if (index < 0 || index >= stringTable.Count)
                                    {
                                        values[properties[j].name] = new BinaryDataMap.Value("Unknown_" + index + "_FixYourDataMappings");
                                    }
                                    else
                                    {
                                        values[properties[j].name] = new BinaryDataMap.Value(stringTable[index]);
                                    }
                                    break;
                                }
                            case BinaryDataMap.Value.Type.Dictionary:
                                {
                                    // Dictionary and array lengths are single bytes, so each holds
                                    // at most 255 items.
                                    int c = bReader.ReadByte();
                                    Dictionary<int, int> d = new Dictionary<int, int>();
                                    int key = 0, val = 0;
                                    // Only Int keys and Int values are supported. For example, two
                                    // pairs read as (3,10) and (3,12) trip the duplicate check and
                                    // abort the whole file.
                                    for (int k = 0; k < c; ++k)
                                    {
                                        switch (properties[j].kvTypes.Key)
                                        {
                                            case BinaryDataMap.Value.Type.Int:
                                                key = bReader.ReadInt32();
                                                break;
                                            default:
                                                mapper.LogError("Unsupported dictionary key type: " + properties[j].kvTypes.Key 
                                                    + " for property " + properties[j].name);
                                                return false;
                                        }
                                        switch (properties[j].kvTypes.Value)
                                        {
                                            case BinaryDataMap.Value.Type.Int:
                                                val = bReader.ReadInt32();
                                                break;
                                            default:
                                                mapper.LogError("Unsupported dictionary value type: " + properties[j].kvTypes.Value 
                                                    + " for property " + properties[j].name);
                                                return false;
                                        }
                                        if (d.ContainsKey(key))
                                        {
                                            mapper.LogError("Key '" + key + "' already exists for dictionary property '" + properties[j].name + 
                                                    "' (" + d[key] + "<-" + val + ")!");
                                            return false;
                                        }
                                        d.Add(key, val);
                                    }
                                    values[properties[j].name] = new BinaryDataMap.Value(d);
                                    break;
                                }
                            case BinaryDataMap.Value.Type.IntArray:
                                {
                                    int c = bReader.ReadByte();
                                    int[] x = new int[c];
                                    for (int k = 0; k < c; ++k)
                                        x[k] = bReader.ReadInt32();
                                    values[properties[j].name] = new BinaryDataMap.Value(x);
                                    break;
                                }
                            case BinaryDataMap.Value.Type.FloatArray:
                                {
                                    int c = bReader.ReadByte();
                                    float[] x = new float[c];
                                    for (int k = 0; k < c; ++k)
                                        x[k] = bReader.ReadSingle();
                                    values[properties[j].name] = new BinaryDataMap.Value(x);
                                    break;
                                }
                            case BinaryDataMap.Value.Type.StringArray:
                                {
                                    int c = bReader.ReadByte();
                                    string[] x = new string[c];
                                    for (int k = 0; k < c; ++k)
                                    {
                                        // Unlike String properties, array strings are stored
                                        // inline rather than as table indexes: a length byte plus
                                        // that many ASCII bytes, so each string is at most 255
                                        // long.
                                        int len = bReader.ReadByte();
                                        byte[] str = bReader.ReadBytes(len);
                                        x[k] = (new System.Text.ASCIIEncoding()).GetString(str);
                                    }
                                    values[properties[j].name] = new BinaryDataMap.Value(x);
                                    break;
                                }
                            case BinaryDataMap.Value.Type.Vector:
                                {
                                    LORVOLIAVector3 x = new LORVOLIAVector3(bReader.ReadSingle(), bReader.ReadSingle(),
                                        bReader.ReadSingle());
                                    values[properties[j].name] = new BinaryDataMap.Value(x);
                                    break;
                                }
                            case BinaryDataMap.Value.Type.Bool:
                                {
                                    // Any non-zero byte counts as true.
                                    values[properties[j].name] = new BinaryDataMap.Value(bReader.ReadByte() != 0);
                                    break;
                                }
                        }
                    }
                    // The record type needs a public constructor taking exactly one BinaryDataMap.
                    // Otherwise GetConstructor returns null, and the Invoke call lands in the
                    // catch below.
                    System.Type[] paramList = new System.Type[] { typeof(BinaryDataMap) };
                    BinaryDataMap[] constructorParams = new BinaryDataMap[] { new BinaryDataMap(values) };
                    try
                    {
                        IDataMap cur = type.GetConstructor(paramList).Invoke(constructorParams) as IDataMap;
                        // Data is also assigned after construction, so a constructor that ignores
                        // its argument still ends up holding the values.
                        cur.Data = constructorParams[0];
                        if (mapper != null)
                        {
                            mapper.AddAssetDataMapping(cur);
                        }

                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError(String.Format("Could not invoke ctor for {0}. (Argument mismatch)", type.Name));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For example, a path of Datamaps/ and the name Weapon asks the mapper for
        /// Datamaps/Weapon.bdm. Any further extension is up to the mapper.
        /// </summary>
        private byte[] GetDataMapAsset(String name, AssetMapper mapper)
        {
            String resName = dataMapsPath + name + ".bdm";

            return mapper.GetDataMapAssetData(resName);
        }

        /// <summary>
        /// Layout: an Int32 version, which is read but not checked, then an Int32 string count,
        /// then each string as a length byte followed by that many ASCII bytes.
        /// </summary>
        private bool LoadStringTable(AssetMapper mapper)
        {
            String resName = dataMapsPath + "StringTable";

            mapper.Log("Getting string table from " + resName + ".bytes");

            byte[] res = mapper.GetDataMapAssetData(resName);
            if (null == res)
            {
                mapper.LogError("Could not load data mapping string table!");
                return false;
            }

            MemoryStream fStream = new MemoryStream(res);
            BinaryReader bReader = new BinaryReader(fStream);
            int version = bReader.ReadInt32();
            int numStrings = bReader.ReadInt32();

            for (int i = 0; i < numStrings; ++i)
            {
                int stringLen = (int)bReader.ReadByte();
                byte[] str = bReader.ReadBytes(stringLen);

                // Strings are appended to the list, and their positions are the indexes the data
                // map files refer to.
                this.stringTable.Add((new System.Text.ASCIIEncoding()).GetString(str));
            }

            return true;
        }

        /// <summary>
        /// Header entry for one column: its type code, the key and value codes for dictionaries,
        /// and its name from the string table.
        /// </summary>
        private struct PropertyInfo
        {
            public BinaryDataMap.Value.Type type;
            public KeyValuePair<BinaryDataMap.Value.Type, BinaryDataMap.Value.Type> kvTypes;
            public String name;
        }

        private string dataMapsPath;
        private List<String> stringTable = new List<String>();
    }
}
