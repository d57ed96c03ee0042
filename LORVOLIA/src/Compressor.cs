/// <summary>
/// Base of the byte-array compressors (DeltaCompressor); they offer only static members.
/// </summary>
public abstract class Compressor
{
}
