/*
 * Loads and saves a profile file made of an eight-byte magic header followed by records of
 * version, byte length and one serialized NBTNode. Each record becomes a root node keyed by its
 * version; GetVersioned returns or creates one, and Save rewrites every version held.
 */
using System.Collections.Generic;
using System.IO;

using LORVOLIA.GameIndependent.Shared.DebugLog;

public class ProfileData
{
	public static readonly byte[] magic = new byte[] {
		(byte) 'Q', (byte) 'R', (byte) ':', (byte) 'C', 
		(byte) 's', (byte) 'a', (byte) 'v', (byte) 'e'
	};

	public readonly string Path;
	private bool isValid;
	private readonly Dictionary<int, NBTNode> versions;

	public ProfileData(string Path)
	{
		this.Path = Path;
		versions = new Dictionary<int, NBTNode>();
		isValid = false;

		try
		{
			if (File.Exists(Path))
			{
				FileStream input = new FileStream(Path, FileMode.Open);
				byte[] data = new byte[input.Length];
				input.Read(data, 0, data.Length);
				input.Close();

				NBTStream memory = new NBTStream(data);

				byte[] headerMagic = new byte[magic.Length];
				memory.Read(headerMagic, 0, magic.Length);
				// A mismatch throws IOException, which the FileNotFoundException handler does not
				// catch, so it reaches the caller.
				for (int i = 0; i < magic.Length; i++)
					if (headerMagic[i] != magic[i])
						throw new IOException("invalid file magic");

				Dictionary<int, byte[]> holdingmap = new Dictionary<int, byte[]>();
				int latestVersion = -1;

				// A repeated version number makes holdingmap.Add throw ArgumentException.
				while (memory.Position < memory.Length)
				{
					latestVersion = memory.ReadInt();
					int length = memory.ReadInt();
					byte[] slice = new byte[length];
					memory.Read(slice, 0, length);
					holdingmap.Add(latestVersion, slice);
				}
				// This is the version of the last record in the file, not the largest.
				LatestVersionAtLoad = latestVersion;

				foreach (var item in holdingmap)
				{
					NBTStream node = new NBTStream(item.Value);
					// Every record is parsed with that same version, which decides how NBTNode
					// reads list entries.
					versions.Add(item.Key, new NBTNode(latestVersion, node));
				}

				// A missing file leaves isValid false and versions empty, yet GetVersioned and
				// Save still work.
				isValid = true;
			}
		}
		catch (FileNotFoundException exc) {
			DebugLog.Error("Could not open profile at path: " + this.Path + " - " + exc.Message, exc);
		}
	}

	public bool IsValid 
	{
		get { return isValid; }
	}

	public int LatestVersionAtLoad 
	{
		get; private set;
	}

	public bool Save()
	{
		NBTStream output = new NBTStream();
		output.Write(magic, 0, magic.Length);
		
		foreach (var item in versions)
		{
			NBTStream tmp = new NBTStream();
			item.Value.Serialize(tmp);

			// GetBuffer returns the whole backing array, which can be longer than the data, so
			// only tmp.Length bytes are copied.
			byte[] tmpbuf = tmp.GetBuffer();
			
			output.WriteInt(item.Key);
			output.WriteInt((int) tmp.Length);
			output.Write(tmpbuf, 0, (int) tmp.Length);
		}

		// The data is written to a temporary file first and then swapped in, so a crash mid-write
		// keeps the previous save.
		string tmpPath = Path + ".tmp";
		FileStream file = new FileStream(tmpPath, FileMode.Create);
		// Position equals bytes written because the output stream is only appended to.
		file.Write(output.GetBuffer(), 0, (int) output.Position);
		file.Close();
		// File.Replace needs an existing target, so the first save moves the file instead.
		if (File.Exists(Path))
			File.Replace(tmpPath, Path, null);
		else
			File.Move(tmpPath, Path);

		return true;
	}

	public NBTNode GetVersioned(int version)
	{
		// A missing version gets an empty compound named "root", which Save will then write.
		if (!versions.ContainsKey(version))
			versions.Add(version, new NBTNode("root"));
		
		return versions[version];
	}
}
