/*
 * Adds big-endian number, UTF-8 string and length-prefixed array reading and writing on top of
 * MemoryStream. Wider integers are composed from narrower ones, so every read goes through the
 * overridden ReadByte and moves Position forward; values must be read back in exactly the order
 * they were written. At end of data ReadByte logs an error and returns -1, which then flows into
 * whatever value is being composed.
 */
using System;
using System.IO;
using System.Text;

using LORVOLIA.GameIndependent.Shared.DebugLog;

// NBTStream provides additional reading and writing methods, working
// together with a MemoryStream rather than a FileStream. Strings are
// serialized UTF-8 style, numbers are big endian.
public class NBTStream : MemoryStream
{
	/// <summary>
	/// MemoryStream over a supplied array cannot grow, so this form is for reading existing bytes.
	/// </summary>
	public NBTStream(byte[] bytes) : base(bytes)
	{
	}

	/// <summary>
	/// The parameterless form is expandable and is used for building output.
	/// </summary>
	public NBTStream() 
	{
		Seek(0, SeekOrigin.Begin);
	}

	public override int ReadByte()
	{
		int b = base.ReadByte();
		if (b == -1)
			DebugLog.Error("Unexpected end of file at byte " + Position + "!");
		return b;
	}

	public int ReadShort()
	{
		// C# evaluates operands left to right, so the first byte read is the high byte: 0x01 then
		// 0x02 gives 258.
		return (ReadByte() << 8 | ReadByte());
	}

	public int ReadInt()
	{
		// ReadShort yields 0 to 65535 for real bytes, so the low half never sign-extends; 0xFFFF
		// then 0xFFFE gives -2.
		return ReadShort() << 16 | ReadShort();
	}

	public long ReadLong()
	{
		// The low word is cast to uint so its sign bit is not spread across the upper 32 bits.
		return ((long)ReadInt() << 32) | (uint)ReadInt();
	}

	public float ReadFloat()
	{
		byte[] bytes = new byte[4];
		if (Read(bytes, 0, 4) != 4) DebugLog.Error("Unexpected end of file!");

		// BitConverter works in machine byte order, so bytes are reversed on little-endian hosts
		// to match the big-endian file.
		if (BitConverter.IsLittleEndian)
			Array.Reverse(bytes);
		return BitConverter.ToSingle(bytes, 0);
	}

	public double ReadDouble()
	{
		byte[] bytes = new byte[8];
		if (Read(bytes, 0, 8) != 8) DebugLog.Error("Unexpected end of file!");

		if (BitConverter.IsLittleEndian)
			Array.Reverse(bytes);
		return BitConverter.ToDouble(bytes, 0);
	}

	public byte[] ReadByteArray()
	{
		int length = ReadInt();
		// A zero length gives an empty array; a negative length logs and returns null.
		if (length > 0)
		{
			byte[] blob = new byte[length];
			Read(blob, 0, length);
			return blob;
		}
		else if (length == 0)
		{
			return new byte[0];
		}
		else
		{
			DebugLog.Error("Invalid byte array length: " + length + "!");
			return null;
		}
	}

	public string ReadString()
	{
		// The prefix counts UTF-8 bytes, not characters; a zero length returns an empty string.
		short length = (short) ReadShort();
		if (length > 0)
		{
			byte[] strdata = new byte[length];
			Read(strdata, 0, length);
			return Encoding.UTF8.GetString(strdata);
		}
		else if (length < 0)
		{
			DebugLog.Error("Invalid string length: " + length + "!");
		}
		return string.Empty;
	}

	public int[] ReadIntArray()
	{
		int length = ReadInt();
		if (length > 0)
		{
			int[] arr = new int[length];
			for (int i = 0; i < length; i++)
				arr[i] = ReadInt();
			return arr;
		}
		else if (length == 0)
		{
			return new int[0];
		}
		else
		{
			DebugLog.Error("Invalid int array length: " + length + "!");
			return null;
		}
	}

	public void WriteShort(short s)
	{
		// High byte first, matching ReadShort.
		WriteByte((byte)(s >> 8));
		WriteByte((byte)s);
	}

	public void WriteInt(int i)
	{
		WriteShort((short)(i >> 16));
		WriteShort((short)i);
	}

	public void WriteLong(long l)
	{
		WriteInt((int)(l >> 32));
		WriteInt((int)l);
	}

	public void WriteFloat(float f)
	{
		byte[] bytes = BitConverter.GetBytes(f);
		
		if (BitConverter.IsLittleEndian)
			Array.Reverse(bytes);
		
		Write(bytes, 0, 4);
	}

	public void WriteDouble(double d)
	{
		byte[] bytes = BitConverter.GetBytes(d);
		
		if (BitConverter.IsLittleEndian)
			Array.Reverse(bytes);
		
		Write(bytes, 0, 8);
	}

	public void WriteByteArray(byte[] b)
	{
		WriteInt(b.Length);
		Write(b, 0, b.Length);
	}

	public void WriteString(string str)
	{
		byte[] strdata = Encoding.UTF8.GetBytes(str);
		WriteShort((short)strdata.Length);
		Write(strdata, 0, strdata.Length);
	}

	public void WriteIntArray(int[] i)
	{
		WriteInt(i.Length);
		
		for (int j = 0; j < i.Length; j++)
			WriteInt(i[j]);
	}
}
