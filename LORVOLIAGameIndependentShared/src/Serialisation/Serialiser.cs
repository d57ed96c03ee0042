/*
 * Encodes a tree of primitives, strings, typed arrays, object arrays, List<object> and
 * Dictionary<object, object> into a tagged binary format and decodes it back, with ByteStream
 * doing the byte-level work. Every value starts with a one-byte ASCII tag: arrays then give a
 * 4-byte element count, strings a 2-byte byte length, and lists and maps list their elements and
 * end with the terminator byte. Serialise calls Size to choose a starting capacity, then encode
 * walks the tree recursively. Deserialise runs decode, which reads one top-level value and
 * recurses into containers. DeepClone is separate and copies an object graph through
 * BinaryFormatter.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace LORVOLIA.GameIndependent.Shared.Serialisation {

	public static class Serialiser {

		/// <summary>
		/// No type tag equals 'T', so peeking at where the next element would start tells list and
		/// map decoding whether the container has ended.
		/// </summary>
		public static readonly byte mTerminator = (byte) 'T';

		public static readonly byte mTyDouble = (byte) 'D';
		public static readonly byte mTyFloat = (byte) 'F';
		public static readonly byte mTyLong = (byte) 'L';
		public static readonly byte mTyInt = (byte) 'I';
		public static readonly byte mTyShort = (byte) 'S';
		public static readonly byte mTyByte = (byte) 'B';
		public static readonly byte mTyBool = (byte) 'G';
		public static readonly byte mTyLv = (byte) 'V';
		public static readonly byte mTyString = (byte) 'X';

		public static readonly byte mTyDoubleA = (byte) 'd';
		public static readonly byte mTyFloatA = (byte) 'f';
		public static readonly byte mTyLongA = (byte) 'l';
		public static readonly byte mTyIntA = (byte) 'i';
		public static readonly byte mTyShortA = (byte) 's';
		public static readonly byte mTyByteA = (byte) 'b';
		public static readonly byte mTyBoolA = (byte) 'g';
		public static readonly byte mTyLvA = (byte) 'v';
		public static readonly byte mTyStringA = (byte) 'x';

		public static readonly byte mTyObjectA = (byte) 'a';
		public static readonly byte mTyObjectList = (byte) 'o';
		public static readonly byte mTyObjectMap = (byte) 'm';

		public static readonly byte mTyNull = (byte) '0';

		/// <summary>
		/// Counts encoded bytes as one tag byte plus payload, recursing into containers. Example:
		/// int[] {1, 2, 3} gives 5 + 4 × 3 = 17, which is the tag, a 4-byte count and three ints.
		/// </summary>
		public static int Size (object val) {
			int l = 0;

			if (val == null) {
				l += 1;
			} else if (val is Lang.Lv) {
				throw new Exception("Serialisation of Lv's is not supported");
			} else if (val is long) {
				l += 9;
			} else if (val is int) {
				l += 5;
			} else if (val is short) {
				l += 3;
			} else if (val is byte) {
				l += 3;
			} else if (val is double) {
				l += 9;
			} else if (val is float) {
				l += 5;
			} else if (val is bool) {
				l += 2;
			} else if (val is string) {
				// Tag, 2-byte length, then the UTF-8 bytes, so "abc" counts 6.
				l += 3 + Encoding.UTF8.GetBytes ((string) val).Length;
			} else if (val is Lang.Lv[]) {
				throw new Exception("Serialisation of Lv's is not supported");
			} else if (val is long[]) {			
				l += 5 + 8 * ((long[]) val).Length;
			} else if (val is int[]) {			
				l += 5 + 4 * ((int[]) val).Length;
			} else if (val is short[]) {			
				l += 5 + 2 * ((short[]) val).Length;
			} else if (val is byte[]) {			
				l += 5 + ((byte[]) val).Length;
			} else if (val is double[]) {			
				l += 5 + 8 * ((double[]) val).Length;
			} else if (val is float[]) {			
				l += 5 + 4 * ((float[]) val).Length;
			} else if (val is bool[]) {			
				l += 5 + ((bool[]) val).Length;
			} else if (val is string[]) {			
				l += 5;
				foreach (string s in (string[]) val)
					l += Encoding.UTF8.GetBytes (s).Length + 2; 
			} else if (val is object[]) {		
				l += 5;
				foreach (object o in (object[]) val) l += Size (o);
			} else if (val is List<object>) {		
				// Lists and maps carry no count, so the 2 covers the tag and the closing
				// terminator.
				l += 2;
				foreach (object o in (List<object>) val) l += Size (o);
			} else if (val is Dictionary<object, object>) {		
				l += 2;
				foreach (KeyValuePair<object, object> pair in ((Dictionary<object, object>) val))
					l += Size (pair.Key) + Size(pair.Value);
			} else {
				throw new InvalidOperationException("Object type " + val.GetType () + " not allowed for serialization");
			}

			return l;
		}

		/// <summary>
		/// Writes val's tag and payload at the current Position and returns the number of bytes
		/// written, measured as the change in Position.
		/// </summary>
		private static int encode (ByteStream buffer, object val) {
			long p = buffer.Position;
			if (val is Lang.Lv) {
				throw new Exception("Serialisation of Lv's is not supported");
			} else if (val is long) {
				buffer.Write (mTyLong);
				buffer.Write ((long) val);
			} else if (val is int) {
				buffer.Write (mTyInt);
				buffer.Write ((int) val);
			} else if (val is short) {
				buffer.Write (mTyShort);
				buffer.Write ((short) val);
			} else if (val is byte) {
				buffer.Write (mTyByte);
				buffer.Write ((byte) val);
			} else if (val is double) {
				buffer.Write (mTyDouble);
				buffer.Write ((double) val);
			} else if (val is float) {
				buffer.Write (mTyFloat);
				buffer.Write ((float) val);
			} else if (val is string) {
				buffer.Write (mTyString);
				buffer.WriteShort ((string) val);
			} else if (val is bool) {
				buffer.Write (mTyBool);
				// Bools are stored as a byte 1 or 0; decode treats any nonzero byte as true.
				buffer.Write (((bool) val) ? (byte) 1 : (byte) 0);
			} else if (val is Lang.Lv[]) {
				throw new Exception("Serialisation of Lv's is not supported");
			} else if (val is long[]) {
				// Typed arrays write their elements back to back without tags; only object arrays,
				// lists and maps tag each element.
				buffer.Write (mTyLongA);
				buffer.Write (((long[]) val).Length);
				foreach (long l in (long[]) val) buffer.Write (l);
			} else if (val is int[]) {
				buffer.Write (mTyIntA);
				buffer.Write (((int[]) val).Length);
				foreach (int l in (int[]) val) buffer.Write (l);
			} else if (val is short[]) {
				buffer.Write (mTyShortA);
				buffer.Write (((short[]) val).Length);
				foreach (short l in (short[]) val) buffer.Write (l);
			} else if (val is byte[]) {
				buffer.Write (mTyByteA);
				buffer.Write (((byte[]) val).Length);
				buffer.Write ((byte[])val);
			} else if (val is double[]) {
				buffer.Write (mTyDoubleA);
				buffer.Write (((double[]) val).Length);
				foreach (double l in (double[]) val) buffer.Write (l);
			} else if (val is float[]) {
				buffer.Write (mTyFloatA);
				buffer.Write (((float[]) val).Length);
				foreach (float l in (float[]) val) buffer.Write (l);
			} else if (val is string[]) {
				buffer.Write (mTyStringA);
				buffer.Write (((string[]) val).Length);
				foreach (string s in (string[]) val) buffer.WriteShort (s);
			} else if (val is bool[]) {
				buffer.Write (mTyBoolA);
				buffer.Write (((bool[]) val).Length);
				foreach (bool l in (bool[]) val) buffer.Write ((l) ? (byte) 1 : (byte) 0);
			} else if (val is object[]) {
				buffer.Write (mTyObjectA);
				object[] aobj = (object[]) val;
				buffer.Write (aobj.Length);
				// Each element is encoded with its own tag because elements may be of any
				// supported type, including nested containers.
				foreach (object o in aobj) encode (buffer, o);
			} else if (val is List<object>) {
				buffer.Write (mTyObjectList);
				List<object> aobj = (List<object>) val;
				foreach (object o in aobj) encode (buffer, o);
				buffer.Write (mTerminator);
			} else if (val is Dictionary<object, object>) {
				buffer.Write (mTyObjectMap);
				Dictionary<object, object> aobj = (Dictionary<object, object>) val;
				foreach (KeyValuePair<object, object> pair in aobj) {
					encode (buffer, pair.Key);
					encode (buffer, pair.Value);
				}
				buffer.Write (mTerminator);
			} else if (val == null) {
				buffer.Write (mTyNull);
			} else {
				throw new InvalidOperationException("Object type " + val.GetType () + " not allowed for serialization");
			}

			return (int) (buffer.Position - p);
		}

		/// <summary>
		/// Rejects counts that cannot fit in the bytes left when each element needs at least
		/// minElementSize bytes. Example: with 20 bytes remaining and minElementSize 8, at most 20
		/// / 8 = 2 elements fit, so a count of 3 throws.
		/// </summary>
		private static int readLength (ByteStream buffer, int minElementSize) {
			int length = buffer.ReadInt32 ();
			if (length < 0 || length > (buffer.data.Length - buffer.Position) / minElementSize)
				throw new InvalidOperationException("Invalid serialized format");
			return length;
		}

		private static object decode (ByteStream buffer) {
			byte type = buffer.ReadByte ();
			int realLength = 0;

			if (type == mTyDouble) return buffer.ReadDouble ();
			if (type == mTyFloat) return buffer.ReadSingle ();
			if (type == mTyLong) return buffer.ReadInt64 ();
			if (type == mTyInt) return buffer.ReadInt32 ();
			if (type == mTyShort) return buffer.ReadInt16 ();
			if (type == mTyByte) return buffer.ReadByte ();
			if (type == mTyBool) return buffer.ReadByte () != 0;
			if (type == mTyLv) {
				// Steps back over the tag byte so Lang.Lv.Deserialise starts reading at the tag
				// itself.
				buffer.Position -= 1;
				return Lang.Lv.Deserialise (buffer);
			}
			if (type == mTyString) return buffer.ReadShortString ();

			if (type == mTyDoubleA) {
				// The minimum sizes match each element's encoded width: 8 for doubles and longs, 4
				// for floats and ints, 2 for shorts.
				realLength = readLength (buffer, 8);
				double[] da = new double[realLength];
				for (int i = 0; i < da.Length; i++) da[i] = buffer.ReadDouble ();
				return da;
			}

			if (type == mTyFloatA) {
				realLength = readLength (buffer, 4);
				float[] da = new float[realLength];
				for (int i = 0; i < da.Length; i++) da [i] = buffer.ReadSingle ();
				return da;
			}

			if (type == mTyLongA) {
				realLength = readLength (buffer, 8);
				long[] da = new long[realLength];
				for (int i = 0; i < da.Length; i++) da[i] = buffer.ReadInt64 ();
				return da;
			}

			if (type == mTyIntA) {
				realLength = readLength (buffer, 4);
				int[] da = new int[realLength];
				for (int i = 0; i < da.Length; i++) da[i] = buffer.ReadInt32 ();
				return da;
			}

			if (type == mTyShortA) {
				realLength = readLength (buffer, 2);
				short[] da = new short[realLength];
				for (int i = 0; i < da.Length; i++) da [i] = buffer.ReadInt16 ();
				return da;
			}

			if (type == mTyByteA) {
				realLength = readLength (buffer, 1);
				return buffer.ReadBytes (realLength);
			}

			if (type == mTyBoolA) {
				realLength = readLength (buffer, 1);
				byte[] ba = buffer.ReadBytes (realLength);
				bool[] bra = new bool[realLength];
				for (int i = 0; i < bra.Length; i++) bra[i] = ba[i] != 0;
				return bra;
			}

			if (type == mTyLvA) {
				realLength = readLength (buffer, 1);
				Lang.Lv[] da = new Lang.Lv[realLength];
				for (int i = 0; i < realLength; i++) da[i] = Lang.Lv.Deserialise(buffer);
				return da;
			}

			if (type == mTyStringA) {
				// Each string takes at least its 2-byte length prefix.
				realLength = readLength (buffer, 2);
				string[] da = new string[realLength];
				for (int i = 0; i < da.Length; i++) da [i] = buffer.ReadShortString ();
				return da;
			}

			if (type == mTyObjectA) {
				// Each element takes at least its one tag byte.
				realLength = readLength (buffer, 1);
				object[] da = new object[realLength];
				for (int i = 0; i < da.Length; i++) da[i] = decode (buffer);
				return da;
			}

			if (type == mTyObjectList) {
				List<object> l = new List<object>();
				for (;  ; ) {
					// Peeking rather than reading leaves a non-terminator byte in place for decode
					// to read as the next element's tag.
					if (buffer.PeekByte() == mTerminator)
						break;
					l.Add(decode(buffer));
				}
				// Consumes the terminator so the stream is positioned just after the list.
				buffer.ReadByte();
				return l;
			}

			if (type == mTyObjectMap) {
				Dictionary<object, object> m = new Dictionary<object, object>();
				for (;  ; ) {
					if (buffer.PeekByte() == mTerminator) break;
					object key = decode(buffer);
					object val = decode(buffer);
					// Dictionary.Add throws if a decoded key equals one already added.
					m.Add(key, val);
				}
				buffer.ReadByte();
				return m;
			}

			if (type == mTyNull) return null;

			throw new InvalidOperationException("Invalid serialized format");
		}

		/// <summary>
		/// Size only sets the starting capacity; Bytes trims the array to what encode actually
		/// wrote, so the result has exactly the encoded length.
		/// </summary>
		public static byte[] Serialise (object o) {
			int s = Size(o);
			ByteStream buffer = new ByteStream (s);
			encode (buffer, o);
			return buffer.Bytes;
		}

		public static T DeepClone<T>(T obj) {
			// A clone of nothing is nothing (this runtime's BinaryFormatter refuses a null graph).
			if (obj == null)
				return obj;
			// BinaryFormatter throws unless every type in the graph is marked serializable.
			using (var ms = new System.IO.MemoryStream()) {
				var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				formatter.Serialize(ms, obj);
				// Rewinds to the start so Deserialize reads what Serialize just wrote.
				ms.Position = 0;
				return (T)formatter.Deserialize(ms);
			}
		}

		/// <summary>
		/// Decodes only the first value; any bytes after it are ignored.
		/// </summary>
		public static object Deserialise (byte[] bytes) {
			ByteStream buffer = new ByteStream(bytes);
			return decode (buffer);
		}

		/// <summary>
		/// Reads from the buffer's current Position and leaves it just past the value, so several
		/// values can be read in sequence.
		/// </summary>
		public static object Deserialise (ByteStream buffer) {
			return decode (buffer);
		}

		// === MATERIALISING METHODS

		public static object deserialize(byte[] bytes, int offset, int length) {
			// Copies bytes[offset] up to offset + length into a new array and decodes the value at
			// its start.
			byte[] binaryData = new byte[length];
			Array.Copy(bytes, offset, binaryData, 0, length);
			return Deserialise(binaryData);
		}
	}

}
