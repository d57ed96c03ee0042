/*
 * Builds and applies a byte-level patch that turns an old file into a new one. Compress compares
 * the two arrays in 256-byte blocks starting at index 1 and writes a header byte, plus a length
 * field when the sizes differ. For each run of differing bytes it writes a segment: the run's
 * offset within its block, its length minus one, then the new bytes. Bytes past the end of the old
 * file are sent as segments that fill whole blocks. For files longer than 257 bytes, each block's
 * segments are preceded by a count byte, and Decompress uses these to step its block position by
 * 256 while overwriting a copy of the old bytes.
 */
using System;
using System.IO;

/// <summary>
/// Encodes a difference between two files into a smaller binary file; modfile.
/// </summary> 
public class DeltaCompressor : Compressor
{
    /// <summary>
    /// Only static members are shown, and this private constructor stops instances from being
    /// created.
    /// </summary>
    private DeltaCompressor()
    {
    }

    /// <summary>
    /// Create an encoded patch file with the differences between the old and new version of a file.
    /// </summary>
    /// <param name="oldBytes">The old file bytes.</param>
    /// <param name="newBytes">The new file bytes.</param>
    public static byte[] Compress(byte[] oldBytes, byte[] newBytes)
    {
        // The new file's size is only an initial capacity; the stream grows if the patch is
        // larger.
        MemoryStream encoded = new MemoryStream(newBytes.Length);
        // diffCount holds the start index of the open run of differing bytes, with 0 meaning no
        // run. That works because comparison starts at index 1, so index 0 is never a run start.
        // inCount is the first index of the current 256-byte block.
        UInt32 patchStart = 1, inCount = 1, diffCount = 0, inCountTotal = 1;
        byte segmentCount = 0;

        UInt32 newLength = (UInt32)newBytes.Length, oldLength = (UInt32)oldBytes.Length, minLength = Math.Min(newLength, oldLength);

        byte byte0 = 1;
        // Decompress picks its layout from the decoded length, not from these low bits.
        if (newLength <= 257)
        {
            byte0 = 2;
        }
        // The top two bits of byte0 give the size of the length field: 64 is one byte, 128 two,
        // 192 four. With equal lengths no field is written, and Decompress keeps the old length.
        if (newLength != oldLength)
        {
            if (newLength <= 257)
            {
                byte0 |= 64;
                encoded.WriteByte(byte0);
                // The length is stored minus 2, so one byte reaches 257 and two bytes reach 65537.
                encoded.WriteByte((byte)(newLength - 2));
            }
            else if (newLength <= 65537)
            {
                byte0 |= 128;
                encoded.WriteByte(byte0);
                // BitConverter writes in host byte order, and Decompress reads the field back with
                // BitConverter too.
                encoded.Write(BitConverter.GetBytes(newLength - 2), 0, 2);
            }
            else
            {
                byte0 |= 192;
                encoded.WriteByte(byte0);
                encoded.Write(BitConverter.GetBytes(newLength - 2), 0, 4);
            }
        }
        else
        {
            encoded.WriteByte(byte0);
        }

        // patchStart records where the current block's segment-count byte sits, so it can be
        // overwritten once the block is done.
        patchStart = (UInt32)encoded.Position;
        if (newLength > 257)
        {
            // This is the placeholder count byte for the first block, used only by the large
            // layout.
            encoded.WriteByte(0);
        }

        // Only the prefix the two files share is compared, one block at a time.
        for (; inCountTotal < minLength; inCount += 256)
        {
            UInt32 fence = Math.Min(inCount + 256, minLength);
            for (UInt32 compareCount = inCount; compareCount < fence; ++compareCount)
            {
                if (oldBytes[compareCount] != newBytes[compareCount])
                {
                    if (diffCount == 0)
                    {
                        diffCount = compareCount;
                    }
                    continue;
                }
                // A matching byte closes an open run; if no run is open, it is skipped.
                if (diffCount <= 0) { continue; }

                // Example: in the block starting at 1, bytes 1 and 2 differ and byte 3 matches.
                // This writes skip 0, count byte 1 (two bytes minus one), then new[1] and new[2].
                encoded.WriteByte((byte)(diffCount - inCount));
                encoded.WriteByte((byte)(compareCount - diffCount - 1));
                encoded.Write(newBytes, (Int32)diffCount, (Int32)(compareCount - diffCount));

                ++segmentCount;
                diffCount = 0;
            }

            inCountTotal = fence;
            // If the shared prefix ended inside this block and the new file is longer, the block
            // is left open. The open run and segmentCount carry into the tail loop, and because
            // break skips the increment, inCount still names this block.
            if ((fence < inCount + 256) && (minLength < newLength))
            {
                break;
            }

            // A run that reaches the block end is flushed here, so no segment crosses a 256-byte
            // boundary and skip and count each fit in one byte.
            if (diffCount > 0)
            {
                encoded.WriteByte((byte)(diffCount - inCount));
                encoded.WriteByte((byte)(inCountTotal - diffCount - 1));
                encoded.Write(newBytes, (Int32)diffCount, (Int32)(inCountTotal - diffCount));

                ++segmentCount;
                diffCount = 0;
            }

            if (newLength > 257)
            {
                // This writes the count for the finished block, then appends a fresh placeholder
                // for the next block.
                encoded.Position = patchStart;
                encoded.WriteByte(segmentCount);

                encoded.Position = encoded.Length;
                patchStart = (UInt32)encoded.Length;
                encoded.WriteByte(0);
                segmentCount = 0;
            }
        }

        // With no run carried over, the tail starts right after the compared prefix.
        if (diffCount == 0)
        {
            diffCount = inCountTotal;
        }

        // Bytes beyond the old file's end have no counterpart, so each block of them is copied as
        // one segment. The first segment starts at the carried run or at the end of the prefix.
        for (; inCountTotal < newLength; inCount += 256)
        {
            UInt32 fence = Math.Min(inCount + 256, newLength);

            encoded.WriteByte((byte)(diffCount - inCount));
            encoded.WriteByte((byte)(fence - diffCount - 1));
            encoded.Write(newBytes, (Int32)diffCount, (Int32)(fence - diffCount));

            ++segmentCount;

            diffCount = fence;
            if (newLength > 257)
            {
                encoded.Position = patchStart;
                encoded.WriteByte(segmentCount);
                encoded.Position = encoded.Length;
                patchStart = (UInt32)encoded.Length;

                encoded.WriteByte(0);

                segmentCount = 0;
            }
            inCountTotal = fence;
        }

        // In the large layout the loops leave one unused placeholder count byte at the end, and it
        // is dropped here.
        if (newLength > 257)
        {
            encoded.SetLength(encoded.Length - 1);
        }
        // GetBuffer returns the whole underlying array, so setting Capacity to Length first makes
        // that array exactly the patch bytes.
        encoded.Capacity = (Int32)encoded.Length;
        return encoded.GetBuffer();
    }

    /// <summary>
    /// Patches the target file with a compressed patch file.
    /// </summary>
    /// <param name="oldBytes">The old file bytes.</param>
    /// <param name="compressed">The compressed.</param>
    public static byte[] Decompress(byte[] oldBytes, byte[] compressed)
    {
        // A one-byte patch carries no length field and no segments, so the old array itself is
        // returned, not a copy.
        if (compressed.Length <= 1)
        {
            return oldBytes;
        }

        UInt32 fileLength = (UInt32)oldBytes.Length;
        UInt32 fileIndex = 1;
        // Only the top two bits are read; 0 means no length field, and fileLength stays the old
        // length.
        switch (compressed[0] & 192)
        {
            case 64:
                fileLength = ((UInt32)compressed[1]) + 2;
                fileIndex += 1;
                break;
            case 128:
                fileLength = ((UInt32)BitConverter.ToUInt16(compressed, 1)) + 2;
                fileIndex += 2;
                break;
            case 192:
                fileLength = BitConverter.ToUInt32(compressed, 1) + 2;
                fileIndex += 4;
                break;
        }

        // Every byte past the end of the old file is carried in the patch itself.
        if ((long)fileLength > (long)oldBytes.Length + compressed.Length)
        {
            throw new ArgumentException("Patch declares a file length that its data cannot cover.", "compressed");
        }

        Byte[] decompressed = new Byte[fileLength];
        // The output starts from the old bytes, truncated if the new file is shorter and
        // zero-padded if longer, and only the patched ranges are overwritten.
        Array.Copy(oldBytes, decompressed, Math.Min(decompressed.Length, oldBytes.Length));
        // Compress never compares index 0, so block positions start at 1.
        UInt32 decompPos = 1;

        // This is the same threshold as Compress: files up to 257 bytes fit in one block, so
        // segments follow each other with no count bytes.
        if (fileLength <= 257)
        {
            while (fileIndex < compressed.Length)
            {
                CheckSegmentHeader(compressed, fileIndex);
                UInt32 skipCount = compressed[fileIndex++];
                UInt32 cpyCount = ((UInt32)compressed[fileIndex++]) + 1;
                CheckSegmentRange(compressed, fileIndex, cpyCount, decompPos, skipCount, fileLength);
                // Each segment lands at the block start plus its skip offset.
                Array.Copy(compressed, fileIndex, decompressed, decompPos + skipCount, cpyCount);
                fileIndex += cpyCount;
            }

            return decompressed;
        }

        while (fileIndex < compressed.Length)
        {
            // In the large layout each block begins with its segment count, which may be 0.
            Int32 seg_count = compressed[fileIndex++];
            for (Int32 i = 0; i < seg_count; ++i)
            {
                CheckSegmentHeader(compressed, fileIndex);
                UInt32 skipCount = compressed[fileIndex++];
                UInt32 cpyCount = ((UInt32)compressed[fileIndex++]) + 1;
                CheckSegmentRange(compressed, fileIndex, cpyCount, decompPos, skipCount, fileLength);
                Array.Copy(compressed, fileIndex, decompressed, decompPos + skipCount, cpyCount);
                fileIndex += cpyCount;
            }
            // This moves to the next 256-byte block, matching the steps inCount takes in Compress.
            decompPos += 256;
        }
        return decompressed;
    }

    private static void CheckSegmentHeader(byte[] compressed, UInt32 fileIndex)
    {
        // Every segment needs its skip and count bytes before any data.
        if ((long)fileIndex + 2 > compressed.Length)
        {
            throw new ArgumentException("Patch data is truncated.", "compressed");
        }
    }

    private static void CheckSegmentRange(byte[] compressed, UInt32 fileIndex, UInt32 cpyCount, UInt32 decompPos, UInt32 skipCount, UInt32 fileLength)
    {
        // Widening to long keeps the UInt32 sums from wrapping. The test checks both that the data
        // bytes exist and that the target range ends inside the output.
        if ((long)fileIndex + cpyCount > compressed.Length || (long)decompPos + skipCount + cpyCount > fileLength)
        {
            throw new ArgumentException("Patch segment lies outside the file.", "compressed");
        }
    }
}
