/*
 * Maps .NET value types to the tag codes that NBTNode stores and NBTStream writes, with one lookup
 * on a compile-time type parameter and one on the runtime type of an object. Both use exact type
 * equality, so derived or unlisted types such as uint, List<T> or object throw
 * InvalidCastException. Neither lookup ever yields TAG_List, TAG_End or TAG_Invalid; those are set
 * directly by node code.
 */
using System;

public class NBT
{
	// Serializable datatypes
	public enum TagType : int
	{
		/// <summary>
		/// Marks a node whose type is not yet set; NBTNode.Serialize writes nothing for such a
		/// node.
		/// </summary>
		TAG_Invalid		= -1,
		TAG_End         = 0, //< Closes a TAG_Compound
		TAG_Byte        = 1,
		TAG_Short       = 2,
		TAG_Int         = 3,
		TAG_Long        = 4,
		TAG_Float       = 5,
		TAG_Double      = 6,
		TAG_Byte_Array  = 7, //< NBTNode holding a byte* count integer contents size
		TAG_String      = 8,
		TAG_List        = 9, //< NBTNode holding a TAG_Type subtype integer count contents size array
		TAG_Compound    = 10,
		TAG_Int_Array   = 11  //< NBTNode holding a integer* count size contents
	};
	
	public static TagType GetType<T>()
	{
		if (typeof(T) == typeof(byte)) return TagType.TAG_Byte;
		if (typeof(T) == typeof(short)) return TagType.TAG_Short;
		if (typeof(T) == typeof(int)) return TagType.TAG_Int;
		if (typeof(T) == typeof(long)) return TagType.TAG_Long;
		if (typeof(T) == typeof(float)) return TagType.TAG_Float;
		if (typeof(T) == typeof(double)) return TagType.TAG_Double;
		if (typeof(T) == typeof(byte[])) return TagType.TAG_Byte_Array;
		if (typeof(T) == typeof(string)) return TagType.TAG_String;
		if (typeof(T) == typeof(NBTNode)) return TagType.TAG_Compound;
		if (typeof(T) == typeof(int[])) return TagType.TAG_Int_Array;
		throw new InvalidCastException("Type not supported: " + typeof(T).Name);
	}

	/// <summary>
	/// A null argument fails at obj.GetType() with NullReferenceException before any comparison.
	/// </summary>
	public static TagType GetType(object obj)
	{
		Type t = obj.GetType();
		if (t == typeof(byte)) return TagType.TAG_Byte;
		if (t == typeof(short)) return TagType.TAG_Short;
		if (t == typeof(int)) return TagType.TAG_Int;
		if (t == typeof(long)) return TagType.TAG_Long;
		if (t == typeof(float)) return TagType.TAG_Float;
		if (t == typeof(double)) return TagType.TAG_Double;
		if (t == typeof(byte[])) return TagType.TAG_Byte_Array;
		if (t == typeof(string)) return TagType.TAG_String;
		if (t == typeof(NBTNode)) return TagType.TAG_Compound;
		if (t == typeof(int[])) return TagType.TAG_Int_Array;
		throw new InvalidCastException("Type not supported: " + t.Name);
	}

}
