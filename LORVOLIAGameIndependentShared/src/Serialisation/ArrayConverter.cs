/*
 * Packs small arrays of floats, sbytes or strings into a byte format with one leading count byte,
 * and reads them back. Floats take four bytes each from BitConverter, so the layout follows the
 * machine's byte order; sbytes are copied raw, and each string is a four-byte length followed by
 * the bytes from ByteConverter.ToBytes. Readers take a start offset so the data can sit inside a
 * larger buffer, and the ref variants fill a caller's array and return the element count.
 */
using System;
using System.Collections.Generic;

namespace LORVOLIA.GameIndependent.Shared.Serialisation
{
    public static class ArrayConverter
    {
        /// <summary>
        /// Returns a byte array with maximum 255 values
        /// </summary>
        public static byte[] GetBytesTiny(float[] f)
        {
            // Up to 255 elements fit in the count byte; a null array throws NullReferenceException
            // here.
            if (f.Length > 255)
                throw new Exception("Array to big for tiny converter (length = " + f.Length + ")");

            // Example: two floats give 1 + 2*4 = 9 bytes, with b[0] = 2 and the floats at offsets
            // 1 and 5; an empty array gives a single zero byte.
            int nFinalLength = 1 + f.Length * 4;

            byte[] b = new byte[nFinalLength];
            b[0] = (byte) f.Length;
            for (int i = 0; i < f.Length; i++)
                Array.Copy(BitConverter.GetBytes(f[i]), 0, b, 1 + i * 4, 4);

            return b;
        }
        /// <summary>
        /// Returns a byte array with maximum 255 values
        /// </summary>
        public static byte[] GetBytesTiny(sbyte[] sb)
        {
            if (sb.Length > 255)
                throw new Exception("Array to big for tiny converter (length = " + sb.Length + ")");

            int nFinalLength = 1 + sb.Length;

            byte[] b = new byte[nFinalLength];
            b[0] = (byte) sb.Length;
            // BlockCopy copies the sbytes bit for bit, so -1 is stored as 255.
            Buffer.BlockCopy(sb, 0, b, 1, sb.Length);

            return b;
        }

        /// <summary>
        /// Returns a byte array with maximum 255 values
        /// </summary>
        public static byte[] GetBytesTiny(string[] s)
        {
            if (s.Length > 255)
                throw new Exception("Array to big for tiny converter (length = " + s.Length + ")");

            int nLengthTemp = 0;
            List<byte[]> l = new List<byte[]>();

            foreach (string str in s)
            {
                // Strings are converted first so the total size is known before the buffer is
                // allocated; each adds a 4-byte length prefix to its byte count.
                byte[] bStr = ByteConverter.ToBytes(str, true);
                nLengthTemp += 4 + bStr.Length;
                l.Add(bStr);
            }
            int nFinalLength = 1 + nLengthTemp;

            byte[] b = new byte[nFinalLength];
            b[0] = (byte) s.Length;
            int i = 1;
            foreach (byte[] bStr in l)
            {
                // The prefix is the encoded byte length, not the character count, and it is what
                // the readers use to skip to the next string.
                Array.Copy(BitConverter.GetBytes(bStr.Length), 0, b, i, 4);
                i += 4;
                Array.Copy(bStr, 0, b, i, bStr.Length);
                i += bStr.Length;
            }

            return b;

        }

        /// <summary>
        /// Returns a Float array
        /// </summary>
        public static float[] FloatFromBytesTiny(byte[] b, int start)
        {
            if (b == null || b.Length <= 0)
                throw new Exception("byte array must not be emty or null");

            // The count is read from b[start]; a start beyond the buffer throws
            // IndexOutOfRangeException.
            int nResultLength = b[start];

            // The size check counts from start and allows further data to follow the floats.
            if (b.Length - start - 1 < nResultLength * 4)
                throw new Exception("byte array has invalid size");

            float[] f = new float[nResultLength];

            // Example: with start 3 and a count of 2, the size check needs at least 12 bytes and
            // the floats are read at offsets 4 and 8.
            for (int i = 0; i < nResultLength; i++)
                f[i] = BitConverter.ToSingle(b, start + 1 + i*4);

            return f;
        }

        /// <summary>
        /// Returns a sbyte array
        /// </summary>
        public static sbyte[] SbyteFromBytesTiny(byte[] b, int start)
        {
            if (b == null || b.Length <= 0)
                throw new Exception("byte array must not be emty or null");

            // No size check is made; a short buffer makes Buffer.BlockCopy throw.
            int nResultLength = b[start];

            sbyte[] sb = new sbyte[nResultLength];
            Buffer.BlockCopy(b, start + 1, sb, 0, nResultLength);

            return sb;
        }

        /// <summary>
        /// Writes the bytes in the given array
        /// </summary>
        /// <returns>the number of bytes in the array for further reading</returns>
        public static int FloatFromBytesTiny(ref float[] result, byte[] b)
        {
            if (b == null || b.Length <= 0)
                throw new Exception("byte array must not be emty or null");

            // This overload always reads from offset 0 and returns the element count; entries of
            // result past that count keep their old values.
            int nResultLength = b[0];

            if (b.Length - 1 < nResultLength * 4)
                throw new Exception("byte array has invalid size");
            if (nResultLength > result.Length)
                throw new Exception("result array is to short");

            for (int i = 0; i < nResultLength; i++)
                result[i] = BitConverter.ToSingle(b, 1 + i*4);

            return nResultLength;
        }

        /// <summary>
        /// Returns a string array
        /// </summary>
        public static string[] StringFromBytesTiny(byte[] b, int start)
        {
            if (b == null || b.Length <= 0)
                throw new Exception("byte array must not be emty or null");

            int nResultLength = b[start];

            string[] s = new string[nResultLength];

            // No size check is made; a truncated buffer makes BitConverter.ToInt32 throw once
            // fewer than four bytes remain.
            int nPos = start + 1;

            for (int i = 0; i < nResultLength; i++)
            {
                int nLength = BitConverter.ToInt32(b, nPos);
                nPos += 4;
                s[i] = ByteConverter.AsString(b, nPos);
                // The position advances by the stored byte length, not by anything AsString
                // reports, so each prefix must match its encoded bytes.
                nPos += nLength;
            }

            return s;
        }

        /// <summary>
        /// Writes the bytes in the given array
        /// </summary>
        /// <returns>the number of bytes in the array for further reading</returns>
        public static int StringFromBytesTiny(ref string[] result, byte[] b, int start)
        {
            if (b == null || b.Length <= 0)
                throw new Exception("byte array must not be emty or null");

            int nResultLength = b[start];

            // The result array must hold at least the stored count; extra slots keep their old
            // values, and the count is what gets returned.
            if (nResultLength > result.Length)
                throw new Exception("result array is to short");

            int nPos = start + 1;

            for (int i = 0; i < nResultLength; i++)
            {
                int nLength = BitConverter.ToInt32(b, nPos);

                result[i] = ByteConverter.AsString(b, nPos + 4);

                nPos += nLength + 4;
            }

            return nResultLength;
        }
    }
}
