using System;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.DebugLog;

/*
 * NBTNode is a construct for persistent node-based storage of data,
 * inspired by Minecraft's NBT format. It is intended to be used as
 * a compact, simple and modifiable save file data format.
 *
 * The NBTNode class itself contains all nescessary functionality
 * for simple encoding and decoding data.
 */
public class NBTNode
{
	private const string DictionaryKeyName = "k";
	private const string DictionaryValueName = "v";

	// the data payload of this one compound node
	private object val;
	private string name = string.Empty;
	private int latestVersion;

	// NBTNode type, use this to determine how
	// to interpret Value.
	private NBT.TagType type = NBT.TagType.TAG_Invalid;

	// Subtype of a list node
	private NBT.TagType subtype = NBT.TagType.TAG_Invalid;

	public NBTNode()
	{
		val = null;
		name = string.Empty;
	}

	public NBTNode(string name)
	{
		val = null;
		this.name = name;
		this.type = NBT.TagType.TAG_Compound;
	}

	/// <summary>
	/// Reads one full tagged node: type byte, name, then payload. version decides how list entries
	/// are laid out.
	/// </summary>
	public NBTNode(int version, NBTStream stream)
	{
		latestVersion = version;

		type = (NBT.TagType) stream.ReadByte();
		name = stream.ReadString();

		DeserializePayload(stream);
	}

	public NBT.TagType Type
	{
		get { return type; }
	}

	public NBT.TagType SubType
	{
		get { return subtype; }
	}

	public string Name
	{
		get { return name; }
	}
	
	public object Value
	{
		get { return val; }
	}
	
	public static NBTNode Create<T>(string name, T val)
	{
		NBTNode node = new NBTNode(name);
		node.SetValue<T>(val);
		return node;
	}
	
	/// <summary>
	/// Passing an object-typed value picks the tag from the runtime type, otherwise from the static
	/// type T.
	/// </summary>
	public void SetValue<T>(T val)
	{
		// In the case we have no specified type, determine it on the datatype
		if (typeof(T) == typeof(object))
			SetValueObject(val);
		else
		{
			SetType(NBT.GetType<T>());
			this.val = val;
		}
	}

	public void SetValueObject(object val)
	{
		SetType(NBT.GetType(val));
		this.val = val;
	}

	/// <summary>
	/// An empty list still records its subtype so it writes a valid list header; a filled list gets
	/// it from AddListEntry.
	/// </summary>
	public void SetValue<T>(List<T> val)
	{
		this.val = null;

		if (val.Count > 0)
		{
			foreach (T t in val)
				this.AddListEntry(t);
		}
		else
		{
			this.val = new List<NBTNode>();
			SetListType(NBT.GetType<T>());
		}
	}

	// Syntax convenience methods for either creating 
	// a new child node, or setting the value of a childs child.
	public void SetChildValue<T>(string name, T val)
	{
		NBTNode child = new NBTNode(name);
		child.SetValue<T>(val);
		
		SetChild(child);
	}

	public void SetChildValue<T>(string name, List<T> val)
	{
		NBTNode child = new NBTNode(name);
		child.SetValue<T>(val);

		SetChild(child);
	}

	public void SetChildDictionary<K, V>(string name, Dictionary<K, V> dict)
	{
		List<NBTNode> list = new List<NBTNode>();
		foreach (KeyValuePair<K, V> pair in dict)
		{
			NBTNode node = new NBTNode();
			node.SetChildValue(DictionaryKeyName, pair.Key);
			node.SetChildValue(DictionaryValueName, pair.Value);
			list.Add(node);
		}

		SetChildValue<NBTNode>(name, list);
	}

	// Force a node to be a certain type. This will make the node
	// unable to determine its datatype automatically. Use SetValue
	// or the SetChild* methods if you are unsure about the datatype.
	private void SetType(NBT.TagType type)
	{
		// Changing the tag of a node that holds data drops the old value, so children or list
		// entries are lost.
		if (this.type != type && val != null)
		{
			DebugLog.Warn("NBTNode type changes from a " + this.type + " to " + type + ", the original value is lost and all the cake is gone.");
			val = null;
		}
		
		this.type = type;
		// Reset list subtype
		subtype = NBT.TagType.TAG_Invalid;
	}

	private void SetListType(NBT.TagType type)
	{
		if (val != null)
		{
			if (this.type != NBT.TagType.TAG_List && val != null)
				DebugLog.Warn("NBTNode type changes from a " + this.type + " to list, the original value is lost and all the cake is gone.");
			else if (this.type == NBT.TagType.TAG_List && subtype != type)
				DebugLog.Warn("List type changed subtype. Last list lost!");
		}

		this.type = NBT.TagType.TAG_List;
		this.subtype = type;
	}

	// Get a child named 'name', or null if not existing
	public NBTNode GetChild(string name) //< Get a child of this child, or null. Type of this child has to be compound or binary.
	{
		Dictionary<string, NBTNode> children = val as Dictionary<string, NBTNode>;

		if (type != NBT.TagType.TAG_Compound || children == null)
		{
			DebugLog.Warn(this.name + ": GetChild called on a non-compound object. " + val);
			return null;
		}
		
		if(!children.ContainsKey(name))
			return null;
		
		return children[name];
	}

	public T GetChildValue<T>(string name, T def) //< Get a value from a child of this child, or def if child or type is errorneous.
	{
		NBTNode child = GetChild(name);
		if (child == null)
			return def;
	
		// A type mismatch returns def silently, e.g. a saved short read as int gives def and not
		// the number.
		if (child.val is T)
			return (T)child.val;

		// A node stored as the value is written inside the child and read back as its only child.
		Dictionary<string, NBTNode> children = child.val as Dictionary<string, NBTNode>;
		if (typeof(T) == typeof(NBTNode) && children != null && children.Count == 1)
			return (T)(object)new List<NBTNode>(children.Values)[0];

		return def;
	}

	public List<T> GetChildList<T>(string name)
	{
		List<T> entries = new List<T>();
		// GetChildValue already substitutes an empty list, so the null check only catches a child
		// whose value is null.
		List<NBTNode> val = GetChildValue<List<NBTNode>>(name, new List<NBTNode>());
		
		if (val == null)
			return entries;

		foreach (NBTNode node in val)
			if (node.Value is T)
				entries.Add((T)node.Value);
			else if (node is T)
				entries.Add((T)(object)node);

		return entries;
	}

	public Dictionary<K, V> GetChildDictionary<K, V>(string name)
	{
		List<NBTNode> entries = GetChildValue<List<NBTNode>>(name, new List<NBTNode>());
		Dictionary<K, V> ret = new Dictionary<K, V>();

		foreach (NBTNode node in entries)
		{
			// Duplicate keys, including several entries whose key failed to read and became
			// default(K), make Add throw.
			K key = node.GetChildValue<K>(DictionaryKeyName, default(K));
			V val = node.GetChildValue<V>(DictionaryValueName, default(V));
			ret.Add(key, val);
		}

		return ret;
	}

	public Dictionary<string, NBTNode> GetChildren() //< Get a collection of children in this node, or null if node isn't a compound
	{
		Dictionary<string, NBTNode> children = val as Dictionary<string, NBTNode>;

		if (type != NBT.TagType.TAG_Compound || children == null)
		{
			DebugLog.Error("GetChildren called on a non-compound object");
			return null;
		}
		
		return children;
	}

	public void AddListEntry<T>(T obj) //< Add an object to list of this node, it will force the node to type TAG_List of subtype matching the type of obj.
	{
		// Each call overwrites the subtype, so mixing element types leaves older entries tagged
		// with the old subtype.
		List<NBTNode> entries = (val as List<NBTNode>) ?? new List<NBTNode>();
		SetListType(NBT.GetType<T>());

		// Special convenience path when you should really be adding a NBTNode
		// and you just happen to put an arbitrary object in here.
		if (obj is NBTNode) {
			entries.Add(obj as NBTNode);
		} else {
			NBTNode ent = new NBTNode();
			ent.val = obj;
			// Entries are nameless; on save they are still written with a name prefix, which the
			// version above 1 reader expects.
			ent.type = this.subtype;
			entries.Add(ent);
		}
		
		val = entries;
	}

	public List<NBTNode> GetListEntries()
	{
		List<NBTNode> entries = val as List<NBTNode>;
		if (entries == null)
			DebugLog.Warn("GetListEntries() called on nonlist node or with wrong type");
		return entries;
	}

	public void SetChild(NBTNode node)
	{
		Dictionary<string, NBTNode> children = (val as Dictionary<string, NBTNode>) ?? new Dictionary<string, NBTNode>();
		
		// Children are keyed by name, so a second child with the same name replaces the first.
		children[node.Name] = node;
		
		// SetType runs after the dictionary is grabbed, so a non-compound value is discarded and a
		// fresh dictionary is used.
		SetType(NBT.TagType.TAG_Compound);
		
		val = children;
	}

	private void DeserializePayload(NBTStream stream)
	{
		// And parse the rest of the node
		switch (this.type)
		{
		case NBT.TagType.TAG_Byte: //< 8 bit, big endian
			this.SetValue<byte>((byte)stream.ReadByte());
			break;
		case NBT.TagType.TAG_Short: //< 16 bit, big endian
			this.SetValue<short>((short)stream.ReadShort());
			break;
		case NBT.TagType.TAG_Int: //< 32 bit, big endian
			this.SetValue<int>(stream.ReadInt());
			break;
		case NBT.TagType.TAG_Long: //< 64 bit, big endian
			this.SetValue<long>(stream.ReadLong());
			break;
		case NBT.TagType.TAG_Float: //< 32 bit single-precision float, big endian
			this.SetValue<float>(stream.ReadFloat());
			break;
		case NBT.TagType.TAG_Double: //< 64 bit double-precision float, big endian
			this.SetValue<double>(stream.ReadDouble());
			break;
		case NBT.TagType.TAG_Byte_Array: //< binary blob
			this.SetValue<byte[]>(stream.ReadByteArray());
			break;
		case NBT.TagType.TAG_String: //< UTF-8 encoded string
			this.SetValue<string>(stream.ReadString());
			break;
		case NBT.TagType.TAG_List:
			// Read list subtype
			byte subtype = (byte) stream.ReadByte();
			// Number of subsequent nodes
			int length = stream.ReadInt();

			// A new list is created for freshly read nodes, since val is null at this point.
			List<NBTNode> entries = val as List<NBTNode> ?? new List<NBTNode>();
			this.SetListType((NBT.TagType) subtype);
			// Reset array if previously having been one
			this.val = entries;

			NBTNode dummy = new NBTNode("#0");
			dummy.type = (NBT.TagType) subtype;

			for (int i = 0; i < length; i++) {
				// In version 2 and later every list entry carries its own type and name; older
				// files hold bare payloads of the subtype.
				if (latestVersion > 1) {
					// Dom IO just works better here.
					dummy = new NBTNode(latestVersion, stream);
					entries.Add(dummy);
				} else {
					dummy.DeserializePayload(stream);
					entries.Add(dummy);
					// Set new name for the node.
					dummy = new NBTNode("#" + i);
					dummy.type = (NBT.TagType) subtype;
				}
			}
			break;
		case NBT.TagType.TAG_Compound: //< is a child object node, do more deserialization stuff. Compound nodes are NOT required to be named;
			// Create child nodes while not reaching end of compound tag
			while (stream.CanRead)
			{
				// A read of -1 means the bytes ran out before an end tag; the compound keeps what
				// was read so far.
				int nodeTypeInt = stream.ReadByte();
				// Invalid here means end of stream, not end of tag
				if (nodeTypeInt < 0)
					break;
				
				byte nodeType = (byte) nodeTypeInt;
				
				// Type byte 0 is the end tag that Serialize writes after every compound.
				if (nodeType == 0)
					break;
				
				NBTNode child = new NBTNode();
				child.latestVersion = this.latestVersion;
				child.type = (NBT.TagType) nodeType;
				child.name = stream.ReadString();
				
				// Deserialize data for child and set it for myself, too
				child.DeserializePayload(stream);
				// Add child recursively, too
				SetChild(child);
			}
			break;
		case NBT.TagType.TAG_Int_Array:
			this.SetValue<int[]>(stream.ReadIntArray());
			break;
		default:
			DebugLog.Error("Unknow NBT tag type " + (int)type);
			type = NBT.TagType.TAG_Invalid;
			break;
		}
	}

	public void Serialize(NBTStream stream)
	{
		if (type == NBT.TagType.TAG_Invalid)
			return;
		stream.WriteByte((byte) type);
		if (type == NBT.TagType.TAG_End)
			return;
		stream.WriteString(name);

		SerializePayload(stream);
	}

	private void SerializePayload(NBTStream stream)
	{
		switch (type)
		{
		case NBT.TagType.TAG_Byte:
			stream.WriteByte((byte)val);
			break;
		case NBT.TagType.TAG_Short:
			stream.WriteShort((short)val);
			break;
		case NBT.TagType.TAG_Int:
			stream.WriteInt((int)val);
			break;
		case NBT.TagType.TAG_Long:
			stream.WriteLong((long)val);
			break;
		case NBT.TagType.TAG_Float:
			stream.WriteFloat((float)val);
			break;
		case NBT.TagType.TAG_Double:
			stream.WriteDouble((double)val);
			break;
		case NBT.TagType.TAG_Byte_Array:
			stream.WriteByteArray((byte[])val);
			break;
		case NBT.TagType.TAG_String:
			stream.WriteString((string)val);
			break;
		case NBT.TagType.TAG_List:
			// Write subtype
			stream.WriteByte((byte)subtype);
			// Write entries
			stream.WriteInt(GetListEntries().Count);
			// Entries must have been written with their own type and name, so files written here
			// are read back only with version above 1.
			for (int i = 0; i < GetListEntries().Count; i++) {
				NBTNode node = GetListEntries()[i];
				node.Serialize(stream);
			}
			break;
		case NBT.TagType.TAG_Compound:
			if (val is Dictionary<string, NBTNode>) 
			{
				Dictionary<string, NBTNode> dict = val as Dictionary<string, NBTNode>;
				if (dict != null) {
					foreach (var item in dict)
						item.Value.Serialize(stream);
				}
			} 
			else if (val is NBTNode)
			{
				((NBTNode) val).Serialize(stream);
			}
			// The end tag is always written, matching the reader that stops on byte 0.
			stream.WriteByte(0);
			break;
		case NBT.TagType.TAG_Int_Array:
			stream.WriteIntArray((int[])val);
			break;
		default:
			DebugLog.Error(name + ": Unknown NBT tag type " + (int)type);
			break;
		}
	}

	private string DumpLine(int indent)
	{
		string res = new string(' ', indent);
		
		res += name + ": " + type.ToString();
		
		switch (this.type)
		{
		case NBT.TagType.TAG_List:
			res += ":\n";
			for (int i = 0; i < GetListEntries().Count; i++)
			{
				NBTNode li = GetListEntries()[i];
				res += li.DumpLine(indent + 2);
			}
			break;
		case NBT.TagType.TAG_Compound:
			res += ":\n";
			if (val != null)
			{
				if (val is Dictionary<string, NBTNode>)
				{
					foreach (var item in val as Dictionary<string, NBTNode>)
						res += item.Value.DumpLine(indent + 2);
				}
				else if (val is NBTNode)
				{
					res += ((NBTNode) val).DumpLine(indent + 2);
				}
			}
			break;
		case NBT.TagType.TAG_Byte_Array:
			break;
		default:
			if (val != null)
				res += ": " + val.ToString();
			break;
		}

		return res + "\n";
	}

	public void Dump()
	{
		DebugLog.Debug(DumpLine(0));
	}
}
