/*
 * Wraps a MemoryStream as a sequential binary reader or writer; fixed-size values use
 * BitConverter's machine byte order, and strings carry a 4-byte or 2-byte length before their
 * UTF-8 bytes. Only the writer constructors set the writing flag, and only the Serialize(ref ...)
 * methods consult it, so one call path can both write a field and read it back. The Read, Peek and
 * Write methods ignore the flag and just advance Position. Nothing in the stream marks types, so
 * data must be read with the same methods and in the same order that wrote it.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Serialisation {

	public class ByteStream {

		private bool writing = false;
		public bool isWriting { get { return writing; } }

		public MemoryStream data;

		public byte[] Bytes {
			// Trimming capacity to the written length makes GetBuffer return an array holding
			// exactly the data; it is the stream's own buffer, not a copy. Meant for writer
			// streams: the reader constructor's stream wraps a caller array that GetBuffer refuses
			// to expose.
			get { data.Capacity = (int)data.Length; return data.GetBuffer (); }
		}

		public long Position { get { return data.Position; } set { data.Position = value; } }

		/// <summary>
		/// Scratch space for fixed-size reads; 16 bytes covers the largest single read, a
		/// quaternion's four floats.
		/// </summary>
		private byte[] buf;


		// WRITER CONSTRUCTOR
		public ByteStream () {
			data = new MemoryStream ();
			writing = true;
			buf = new byte[16];
		}
		
		public ByteStream (int initialCapacity) {
			data = new MemoryStream (initialCapacity);
			writing = true;
			buf = new byte[16];
		}

		// READER CONSTRCTOR
		public ByteStream (byte[] bytes) {
			data = new MemoryStream (bytes, false);
			buf = new byte[16];
		}


		public void Serialize (ref Vector3 v) {
			if (writing) {
				data.Write (BitConverter.GetBytes (v.x), 0, 4);
				data.Write (BitConverter.GetBytes (v.y), 0, 4);
				data.Write (BitConverter.GetBytes (v.z), 0, 4);
			} else {
				// The three floats are read in one 12-byte block in the order they were written,
				// x, y, z.
				data.Read (buf, 0, 12);
				v.x = BitConverter.ToSingle (buf, 0);
				v.y = BitConverter.ToSingle (buf, 4);
				v.z = BitConverter.ToSingle (buf, 8);
			}
		}

		public void Serialize (ref Quaternion q) {
			if (writing) {
				data.Write(BitConverter.GetBytes(q.x), 0, 4);
				data.Write (BitConverter.GetBytes (q.y), 0, 4);
				data.Write (BitConverter.GetBytes (q.z), 0, 4);
				data.Write (BitConverter.GetBytes (q.w), 0, 4);
			} else {
				data.Read(buf, 0, 16);
				q.x = BitConverter.ToSingle(buf, 0);
				q.y = BitConverter.ToSingle (buf, 4);
				q.z = BitConverter.ToSingle (buf, 8);
				q.w = BitConverter.ToSingle (buf, 12);
			}
		} 

		public void Serialize (ref float f) {
			if (writing) {
				data.Write (BitConverter.GetBytes (f), 0, 4);
			} else {
				data.Read (buf, 0, 4);
				f = BitConverter.ToSingle (buf, 0);
			}
		}

		public void Serialize (ref double d) {
			if (writing) {
				data.Write (BitConverter.GetBytes (d), 0, 8);
			} else {
				data.Read (buf, 0, 8);
				d = BitConverter.ToDouble (buf, 0);
			}
		}

		public void Serialize (ref int i) {
			if (writing) {
				data.Write (BitConverter.GetBytes (i), 0, 4);
			} else {
				data.Read (buf, 0, 4);
				i = BitConverter.ToInt32 (buf, 0);
			}
		}

		public void Serialize (ref byte b) {
			if (writing) {
				data.WriteByte (b);
			} else {
				// At end of stream MemoryStream.ReadByte gives -1, which the cast turns into 255;
				// ReadByte and PeekByte below behave the same way.
				b = (byte)data.ReadByte ();
			}
		}


		// READ


		public byte ReadByte() {
			return (byte)data.ReadByte ();
		}

		public byte PeekByte() {
			byte b = (byte)data.ReadByte ();
			// Stepping back one byte restores Position, so the next read returns the same byte.
			data.Position--;
			return b;
		}

		public byte[] ReadBytes(int size) {
			byte[] b = new byte[size];
			data.Read (b, 0, size);
			return b;
		}

		public bool ReadBool() {
			data.Read (buf, 0, 1);
			return BitConverter.ToBoolean (buf, 0);
		}

		public short ReadInt16 () {
			data.Read (buf, 0, 2);
			return BitConverter.ToInt16 (buf, 0);
		}

		public short PeekInt16 () {
			data.Read (buf, 0, 2);
			short s = BitConverter.ToInt16 (buf, 0);
			// Rewinds the two bytes just consumed so the value is read again by the next call.
			data.Position -= 2;
			return s;
		}

		public int ReadInt32 () {
			data.Read (buf, 0, 4);
			return BitConverter.ToInt32 (buf, 0);
		}

		public int PeekInt32 () {
			data.Read (buf, 0, 4);
			int i = BitConverter.ToInt32 (buf, 0);
			data.Position -= 4;
			return i;
		}

		public long ReadInt64 () {
			data.Read (buf, 0, 8);
			return BitConverter.ToInt64 (buf, 0);
		}

		public long PeekInt64 () {
			data.Read (buf, 0, 8);
			long l = BitConverter.ToInt64 (buf, 0);
			data.Position -= 8;
			return l;
		}

		public float ReadSingle () {
			data.Read (buf, 0, 4);
			return BitConverter.ToSingle (buf, 0);
		}

		public double ReadDouble () {
			data.Read (buf, 0, 8);
			return BitConverter.ToDouble (buf, 0);
		}

		public Vector3 ReadVector3 () {
			return new Vector3 (ReadSingle (), ReadSingle (), ReadSingle ());
		}

		public Quaternion ReadQuaternion () {
			return new Quaternion (ReadSingle (), ReadSingle (), ReadSingle (), ReadSingle ());
		}

		public string ReadString () {
			int l = ReadInt32 ();
			// The length is checked against the bytes left, so with 3 bytes remaining a length of
			// 10 throws EndOfStreamException instead of allocating.
			if (l < 0 || l > data.Length - data.Position)
				throw new EndOfStreamException ();
			byte[] b = new byte[l];
			data.Read (b, 0, l);
			return Encoding.UTF8.GetString (b);
		}

		public string ReadShortString () {
			data.Read (buf, 0, 2);
			// The 2-byte length is unsigned, so a string here holds at most 65535 bytes; this
			// pairs with WriteShort.
			int l = BitConverter.ToUInt16 (buf, 0);
			byte[] b = new byte[l];
			data.Read (b, 0, l);
			return Encoding.UTF8.GetString (b);
		}



		// WRITE


		public void Write (ByteStream other) {
			// WriteTo copies all of the other stream's contents, whatever its Position, and leaves
			// that Position unchanged.
			other.data.WriteTo (data);
		}

		public void Write (byte[] b, int offset, int length) {
			data.Write (b, offset, length);
		}

		public void Write (byte[] b) {
			data.Write (b, 0, b.Length);
		}
		
		public void Write (byte b) {
			data.WriteByte (b);
		}
		
		public void Write (bool b) {
			// BitConverter gives one byte, 1 for true and 0 for false; ReadBool treats any nonzero
			// byte as true.
			data.Write (BitConverter.GetBytes (b), 0, 1);
		}
		
		public void Write (short s) {
			data.Write (BitConverter.GetBytes (s), 0, 2);
		}
		
		public void Write (int i) {
			data.Write (BitConverter.GetBytes (i), 0, 4);
		}
		
		public void Write (long l) {
			data.Write (BitConverter.GetBytes (l), 0, 8);
		}
		
		public void Write (float f) {
			data.Write (BitConverter.GetBytes (f), 0, 4);
		}
		
		public void Write (double d) {
			data.Write (BitConverter.GetBytes (d), 0, 8);
		}

		public void Write (Vector3 v) {
			data.Write (BitConverter.GetBytes (v.x), 0, 4);
			data.Write (BitConverter.GetBytes (v.y), 0, 4);
			data.Write (BitConverter.GetBytes (v.z), 0, 4);
		}

		public void Write (Quaternion q) {
			data.Write (BitConverter.GetBytes (q.x), 0, 4);
			data.Write (BitConverter.GetBytes (q.y), 0, 4);
			data.Write (BitConverter.GetBytes (q.z), 0, 4);
			data.Write (BitConverter.GetBytes (q.w), 0, 4);
		}

		public void Write (string s) {
			byte[] b = Encoding.UTF8.GetBytes(s);
			// The 4-byte count is of UTF-8 bytes, not characters, which is what ReadString
			// expects.
			Write (b.Length);
			data.Write (b, 0, b.Length);
		}
		
		public void WriteShort (string s) {
			byte[] b = Encoding.UTF8.GetBytes(s);
			data.Write (BitConverter.GetBytes((UInt16)b.Length), 0, 2);
			data.Write (b, 0, b.Length);
		}
	}

}
