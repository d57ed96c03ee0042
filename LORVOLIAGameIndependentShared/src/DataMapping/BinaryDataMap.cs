/*
 * Wraps one record's named property values, as read from a binary data map file, and gives typed
 * access to them. Each Value carries a type tag and keeps its payload in one of four backing
 * fields, with scalars held as one-element arrays and a vector as three floats. Reading happens
 * through implicit conversions that throw unless the tag matches exactly, so a value read as Float
 * cannot be taken as int, and an Int cannot be taken as float.
 */
using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.Utility;
using LORVOLIA.GameIndependent.Shared.DebugLog;

namespace LORVOLIA.GameIndependent.Shared.DataMapping
{
    [Serializable]
    public class BinaryDataMap
    {        
        /// <summary>
        /// The list is stored as given, not copied, so later changes by the caller show through.
        /// </summary>
        public BinaryDataMap(SortedList<string, Value> values)
        {
            this.values = values;
        }

        public bool ContainsKey(string name)
        {
            return this.values.ContainsKey(name);
        }

        /// <summary>
        /// A missing name logs an error and returns null. Converting that null through any implicit
        /// operator then throws, so optional properties should be checked with ContainsKey first.
        /// </summary>
        public Value this[string name]
        {
            get
            {
                if (!values.ContainsKey(name))
                {
                    DebugLog.DebugLog.Error("Datamap missing property '" + name + "'");
                    return null;
                }

                return values[name];
            }
        }

        [Serializable]
        public class Value
        {
            /// <summary>
            /// The underlying byte of each tag is the type code the loader reads from a property
            /// header, so these values must stay in step with the file format.
            /// </summary>
            public enum Type : byte { Unknown = 255, Int = (byte)'I', 
                                       Float = (byte)'F', String = (byte)'S', 
                                       IntArray = (byte)'J', FloatArray = (byte)'G',
                                       StringArray = (byte)'T', Dictionary = (byte)'L',
                                       Vector = (byte)'V', Bool = (byte)'B'
            };

            public Value(int i)
            {
                this.intValue = new int[1];
                this.intValue[0] = i;
                this.type = Type.Int;
            }

            public Value(float f)
            {
                this.floatValue = new float[1];
                this.floatValue[0] = f;
                this.type = Type.Float;
            }

            public Value(string s)
            {
                this.stringValue = new string[1];
                this.stringValue[0] = s;
                this.type = Type.String;
            }

            /// <summary>
            /// Vectors reuse floatValue with three entries, X, Y and Z in that order, and the
            /// vector conversion reads them back by position.
            /// </summary>
            public Value(LORVOLIAVector3 v)
            {
                this.floatValue = new float[3];
                this.floatValue[0] = v.X;
                this.floatValue[1] = v.Y;
                this.floatValue[2] = v.Z;
                this.type = Type.Vector;
            }

            /// <summary>
            /// Array payloads are cloned on the way in, so the caller can change its array
            /// afterwards without affecting this value.
            /// </summary>
            public Value(int[] i)
            {
                this.intValue = (int[])i.Clone();
                this.type = Type.IntArray;
            }

            public Value(float[] f)
            {
                this.floatValue = (float[])f.Clone();
                this.type = Type.FloatArray;
            }

            public Value(string[] s)
            {
                this.stringValue = (string[])s.Clone();
                this.type = Type.StringArray;
            }

            /// <summary>
            /// Bools are kept as 255 for true and 0 for false. Reading back tests only for
            /// non-zero.
            /// </summary>
            public Value(bool b)
            {
                this.intValue = new int[1];
                this.intValue[0] = b ? 255 : 0;
                this.type = Type.Bool;
            }

            /// <summary>
            /// Unlike the arrays, the dictionary is stored by reference.
            /// </summary>
            public Value(Dictionary<int, int> dictionary)
            {
                this.dictValues = dictionary;
                this.type = Type.Dictionary;
            }

            public static implicit operator int(Value v)
            {
                if (v.type != Type.Int)
                    throw new Exception("Tried to get non int data map value as an int");
                return v.intValue[0];
            }

            public static implicit operator float(Value v)
            {
                if (v.type != Type.Float)
                    throw new Exception("Tried to get non float data map value as a float");
                return v.floatValue[0];
            }

            public static implicit operator string(Value v)
            {
                if (v.type != Type.String)
                    throw new Exception("Tried to get non string data map value as a string");
                return v.stringValue[0];
            }

            public static implicit operator LORVOLIAVector3(Value v)
            {
                if (v.type != Type.Vector)
                    throw new Exception("Tried to get non vector data map value as a vector");
                return new LORVOLIAVector3(v.floatValue[0], v.floatValue[1], v.floatValue[2]);
            }

            /// <summary>
            /// The stored array itself is returned, not a copy, so changes made by the caller alter
            /// this value.
            /// </summary>
            public static implicit operator int[](Value v)
            {
                if (v.type != Type.IntArray)
                    throw new Exception("Tried to get non int[] data map value as an int[]");
                return v.intValue;
            }

            public static implicit operator float[](Value v)
            {
                if (v.type != Type.FloatArray)
                    throw new Exception("Tried to get non float[] data map value as a float[]");
                return v.floatValue;
            }

            public static implicit operator string[](Value v)
            {
                if (v.type != Type.StringArray)
                    throw new Exception("Tried to get non string[] data map value as a string[]");
                return v.stringValue;
            }

            public static implicit operator bool(Value v)
            {
                if (v.type != Type.Bool)
                    throw new Exception("Tried to get non bool data map value as a bool");
                return v.intValue[0] != 0;
            }

            public static implicit operator Dictionary<int, int>(Value v)
            {
                if (v.type != Type.Dictionary)
                {
                    throw new Exception("Tried to get non dictioary data map value as dictioary");
                }
                return v.dictValues;
            }

            /// <summary>
            /// Unpacks the payload with the matching implicit conversion and hands it to
            /// Convert.ChangeType. For example, an Int value of 5 with type float yields 5f. Array
            /// and dictionary payloads do not implement IConvertible, so they convert only to their
            /// own exact type and otherwise throw InvalidCastException.
            /// </summary>
            public object ConvertTo(System.Type type) 
            {
                switch (this.type) 
                {
                    case Type.Int:
                        return Convert.ChangeType((int)this, type);
                    case Type.Float:
                        return Convert.ChangeType((float)this, type);
                    case Type.String:
                        // String values aimed at an enum type go through Enum.Parse, which matches
                        // member names case-sensitively and throws on a name it does not know.
                        if (type.IsEnum) 
                        return Enum.Parse(type, (string)this);
                        return Convert.ChangeType((string)this, type);
                    case Type.IntArray:
                        return Convert.ChangeType((int[])this, type);
                    case Type.FloatArray:
                        return Convert.ChangeType((float[])this, type);
                    case Type.StringArray:
                        return Convert.ChangeType((string[])this, type);
                    case Type.Dictionary:
                        return Convert.ChangeType((Dictionary<int, int>)this, type);
                    case Type.Vector:
                        return Convert.ChangeType((LORVOLIAVector3)this, type);
                    case Type.Bool:
                        return Convert.ChangeType((bool)this, type);
                }
                // Only a tag with no case above, such as Unknown, reaches here.
                return null;          
            }

            public Type ValueType
            {
                get { return type; }
            }

            private Type type;            
            
            private int[] intValue;
            private float[] floatValue;
            private string[] stringValue;
            private Dictionary<int, int> dictValues;            
        }

        private SortedList<string, Value> values;
    }
}
