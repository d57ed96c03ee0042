/*
 * Converts strings to UTF-8 byte arrays and back, optionally prefixed with their byte count as a
 * 4-byte int or a 2-byte ushort in BitConverter's machine byte order, and renders bytes as
 * lowercase hex. Each writer has a matching AsString or AsShortString reader that expects the same
 * prefix width.
 */
using System;
using System.Text;

namespace LORVOLIA.GameIndependent.Shared.Serialisation {
	public static class ByteConverter {

		public static byte[] ToBytes(string s, bool addLengthInt = true) {
			byte[] sbytes = Encoding.UTF8.GetBytes(s);
			if (!addLengthInt)
				return sbytes;
			// Example: "héllo" is 6 UTF-8 bytes because é takes two, so the result is 10 bytes,
			// the 4-byte count followed by the text.
			byte[] bytes = new byte[4 + sbytes.Length];
			Array.Copy(BitConverter.GetBytes(sbytes.Length), bytes, 4);
			Array.Copy(sbytes, 0, bytes, 4, sbytes.Length);
			return bytes;
		}

		public static byte[] ToBytesShortLength(string s) {
			byte[] sbytes = Encoding.UTF8.GetBytes(s);
			// The prefix counts encoded bytes, not characters, so the limit is checked on sbytes.
			if (sbytes.Length > ushort.MaxValue)
				throw new ArgumentException("String to long for short serialisation");
			byte[] bytes = new byte[2 + sbytes.Length];
			Array.Copy(BitConverter.GetBytes((ushort)sbytes.Length), bytes, 2);
			Array.Copy(sbytes, 0, bytes, 2, sbytes.Length);
			return bytes;
		}

		public static string AsString(byte[] b, bool withLengthInt = true) {
			if (!withLengthInt)
				return Encoding.UTF8.GetString(b);
			int l = BitConverter.ToInt32(b, 0);
			return Encoding.UTF8.GetString(b, 4, l);
		}

		public static string AsString(byte[] b, int index) {
			int l = BitConverter.ToInt32(b, index);
			return Encoding.UTF8.GetString(b, index + 4, l);
		}

		public static string AsString(byte[] b, int index, int length) {
			return Encoding.UTF8.GetString(b, index, length);
		}

		public static string AsShortString(byte[] b, int index) {
			int l = BitConverter.ToUInt16(b, index);
			return Encoding.UTF8.GetString(b, index + 2, l);
		}

		public static string ByteArrayToString(byte[] ba) {
			StringBuilder hex = new StringBuilder(ba.Length * 2);
			foreach (byte b in ba) {
				// Two lowercase digits per byte, so {0x0A, 0xFF} gives "0aff".
				hex.AppendFormat("{0:x2}", b);
			}
			return hex.ToString();
		}
	}

}
