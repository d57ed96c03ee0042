/*
 * Holds the part, skin, light and colour IDs of one ship build, plus manufacturer and tier looked
 * up from the body's data map. Instances come from an NBT node, explicit IDs, a ByteStream, or
 * static helpers that fill in ship defaults, random parts or an ID array. Every constructor ends
 * in SetupImplicitValues, directly or through chaining, and the helpers that change fields
 * afterwards leave bodyID alone, so Tier and ManufacturerID stay matched to the body. Two serial
 * forms exist: a fixed-order binary one shared by Serialize and the ByteStream constructor, and a
 * keyed NBT one shared by Serialise and the NBT constructor.
 */
using System.Linq;

using UnityEngine;

using DebugLog = LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog;
using ByteStream = LORVOLIA.GameIndependent.Shared.Serialisation.ByteStream;
using DataMapping = LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface;

public class ShipConfigInfo : IShipConfigInfo 
{
	private string name;
	private int bodyID;
	private int engineID;
	private int shieldID;
	private int boosterID;
	private int coolerID;
	/// <summary>
	/// Fields initialised to -1 keep it wherever a constructor doesn't assign them: the
	/// nine-argument and colour-based constructors leave both colour IDs at -1, and the
	/// nine-argument one also leaves skin, theme and light at -1.
	/// </summary>
	private int armorID = -1;
	private int mainWeaponID;
	private int modID;
	private int skinID = -1;
	private int themeID = -1;
	private int uLightID = -1;
	private int playerCol1ID = -1;
	private int playerCol2ID = -1;
	
	private Color playerCol1;
	private Color playerCol2;
	
	private int tier;
	private int manufacturerID;
	
	/// <summary>
	/// Reads the keyed form written by Serialise: campaignTierID goes out through key, a missing
	/// child falls back to 0 or an empty name, and modID and themeID aren't stored, so they stay 0
	/// and -1. Colours are rebuilt from their IDs.
	/// </summary>
	public ShipConfigInfo( NBTNode data, ref string key )
	{
		key = data.GetChildValue<string>("campaignTierID", string.Empty);
		
		name = data.GetChildValue<string>("name", string.Empty);
		bodyID = data.GetChildValue<int>("bodyID", 0);
		engineID = data.GetChildValue<int>("engineID", 0);
		shieldID = data.GetChildValue<int>("shieldID", 0);
		boosterID = data.GetChildValue<int>("boosterID", 0);
		coolerID = data.GetChildValue<int>("coolerID", 0);
		armorID = data.GetChildValue<int>("armorID", 0);
		mainWeaponID = data.GetChildValue<int>("mainWeaponID", 0);
		skinID = data.GetChildValue<int>("skinID", 0);
		uLightID = data.GetChildValue<int>("uLightID", 0);
		playerCol1ID = data.GetChildValue<int>("playerCol1ID", 0);
		playerCol2ID = data.GetChildValue<int>("playerCol2ID", 0);
		
		playerCol1 = GetColorFromID( playerCol1ID );
		playerCol2 = GetColorFromID( playerCol2ID );

		SetupImplicitValues();
	}
	
	/// <summary>
	/// Base constructor that the longer overloads chain to; both colours start white.
	/// </summary>
	public ShipConfigInfo( string name, int bodyId, int engineId, int shieldId, int boosterId, int coolerId, int armorId, int mainWeaponId, int modId )
	{
		this.name = name;
		bodyID = bodyId;
		engineID = engineId;
		shieldID = shieldId;
		boosterID = boosterId;
		coolerID = coolerId;
		armorID = armorId;
		mainWeaponID = mainWeaponId;
		modID = modId;
		playerCol1 = UnityEngine.Color.white;
		playerCol2 = UnityEngine.Color.white;

		SetupImplicitValues();
	}
	
	/// <summary>
	/// The colour IDs are resolved through GetColorFromID after the chained constructor has set
	/// white colours.
	/// </summary>
	public ShipConfigInfo( string name, int bodyId, int engineId, int shieldId, int boosterId, int coolerId, int armorId, 
		int mainWeaponId, int modId, int skinId, int themeId, int uLightId, int playerColor1ID, int playerColor2ID ) :
		this( name, bodyId, engineId, shieldId, boosterId, coolerId, armorId, mainWeaponId, modId )
	{
		skinID = skinId;
		themeID = themeId;
		uLightID = uLightId;
		playerCol1ID = playerColor1ID;
		playerCol2ID = playerColor2ID;
		
		playerCol1 = GetColorFromID( playerCol1ID );
		playerCol2 = GetColorFromID( playerCol2ID );
	}
	
	/// <summary>
	/// Takes colours directly, so PlayerColor1ID and PlayerColor2ID remain -1.
	/// </summary>
	public ShipConfigInfo(string name, int bodyId, int engineId, int shieldId, int boosterId, int coolerId, int armorId,
		 int mainWeaponId, int modId, int skinId, int themeId, int uLightId, Color playerColor1, Color playerColor2) :
		this(name, bodyId, engineId, shieldId, boosterId, coolerId, armorId, mainWeaponId, modId) 
	{
		skinID = skinId;
		themeID = themeId;
		uLightID = uLightId;
		playerCol1 = playerColor1;
		playerCol2 = playerColor2;
	}
	
	/// <summary>
	/// Reads exactly what Serialize writes, in the same order: eleven Int32 IDs, then eight Single
	/// channels (r, g, b, a for each colour). The name isn't in the stream and gets a fixed string,
	/// and the colour IDs stay -1. A stream in writing mode throws.
	/// </summary>
	public ShipConfigInfo( ByteStream data )
	{
		if(data.isWriting)
		{
			throw new System.Exception("wrong bytestream passed");
		}
		
		name = "Ufo 666";
		bodyID = data.ReadInt32();
		engineID = data.ReadInt32();
		shieldID = data.ReadInt32();
		boosterID = data.ReadInt32();
		coolerID = data.ReadInt32();
		armorID = data.ReadInt32();
		mainWeaponID = data.ReadInt32();
		modID = data.ReadInt32();
		skinID = data.ReadInt32();
		themeID = data.ReadInt32();
		uLightID = data.ReadInt32();
		playerCol1 = new Color( data.ReadSingle(), data.ReadSingle(), data.ReadSingle(), data.ReadSingle());
		playerCol2 = new Color( data.ReadSingle(), data.ReadSingle(), data.ReadSingle(), data.ReadSingle());

		SetupImplicitValues();
	}

	#region properties
	public string Name {
		get { return name; }
	}
	
	public int BodyID {
		get { return bodyID; }
	}
	
	public int EngineID {
		get { return engineID; }
	}
	
	public int ShieldID {
		get { return shieldID; }
	}
	
	public int BoosterID {
		get { return boosterID; }
	}
	
	public int CoolerID {
		get { return coolerID; }
	}
	
	public int ArmorID {
		get { return armorID; }
	}
	
	public int MainWeaponID {
        get { return mainWeaponID; }
    }
	
	public int ModID {
        get { return modID; }
    }
	
	public int SkinID {
        get { return skinID; }
    }
	
	public int ThemeID {
        get { return themeID; }
    }
	
	public int ULightID {
        get { return uLightID; }
    }
	
	public Color PlayerColor1 {
        get { return playerCol1; }
    }
	
	public Color PlayerColor2 {
        get { return playerCol2; }
    }
	
	public int PlayerColor1ID {
        get { return playerCol1ID; }
    }
	
	public int PlayerColor2ID {
        get { return playerCol2ID; }
    }
	
	public int Tier {
		get { return tier; }
	}
	
	public int ManufacturerID {
		get { return manufacturerID; }
	}

	#endregion
	
	
	/// <summary>
	/// When bodyID has no entry, or the entry isn't a Ships_DataMap, manufacturer and tier both
	/// become -1.
	/// </summary>
	private void SetupImplicitValues ()
	{
		Ships_DataMap shipData = DataMapping.DataMapping.Instance.GetAssetDataMappingForID(bodyID) as Ships_DataMap;
		if(shipData != null)
		{
			manufacturerID = shipData.GetManufacturer();
			tier = shipData.GetTier ();
		}
		else
		{
			manufacturerID = -1;
			tier = -1;
		}
	}
	
	#region serialisation
	
	/// <summary>
	/// Layout read back by the ByteStream constructor; any change in order or content here needs
	/// the same change there. Name and colour IDs aren't written.
	/// </summary>
	public void Serialize(ByteStream data)
	{
		data.Write(bodyID);
		data.Write(engineID);
		data.Write(shieldID);
		data.Write(boosterID);
		data.Write(coolerID);
		data.Write(armorID);
		data.Write(mainWeaponID);
		data.Write(modID);
		data.Write( skinID );
		data.Write( themeID );
		data.Write(uLightID);
		data.Write(playerCol1.r);
		data.Write(playerCol1.g);
		data.Write(playerCol1.b);
		data.Write(playerCol1.a);
		data.Write(playerCol2.r);
		data.Write(playerCol2.g);
		data.Write(playerCol2.b);
		data.Write(playerCol2.a);
	}
	
	
	public byte[] Serialized()
	{
		ByteStream bytestream = new ByteStream();
		Serialize(bytestream);
		return bytestream.Bytes;
	}
	
	#endregion
	
	#region reference behaviour
	
	/// <summary>
	/// Compares only what affects appearance: body, main weapon, skin, theme, light and the two
	/// colours by value, not by colour ID. Engine, shield, booster, cooler, armor and mod are
	/// ignored, and null gives false.
	/// </summary>
	public virtual bool HasSameVisuals( IShipConfigInfo other ) {
		if ( other == null )
			return false;
		
		return ( bodyID == other.BodyID &&
			mainWeaponID == other.MainWeaponID &&
			skinID == other.SkinID &&
			themeID == other.ThemeID &&
			uLightID == other.ULightID &&
			playerCol1 == other.PlayerColor1 &&
			playerCol2 == other.PlayerColor2 );
	}
	
	#endregion
	
	/// <summary>
	/// Data-map channels on a 0-255 scale are divided by 255 with alpha fixed at 1, e.g. (255, 128,
	/// 0) becomes about (1, 0.502, 0, 1). Without a DataMapping instance or a matching entry, a
	/// warning is logged and a random opaque colour returned, so repeated calls for one unknown ID
	/// give different colours. The hard cast throws if the ID maps to a non-colour entry.
	/// </summary>
	public static Color GetColorFromID ( int colorId )
	{
		if (DataMapping.DataMapping.Instance != null)
		{
			Colors_DataMap colDat = (Colors_DataMap) DataMapping.DataMapping.Instance.GetAssetDataMappingForID ( colorId );
			if (colDat != null)
			{
				Vector3 v = colDat.GetColor().Vector3;
				return new Color( v.x / 255f, v.y / 255f, v.z / 255f, 1f );
			}
		}
		
		DebugLog.Warn( "ShipConfigInfo: Couldn't load Color for ID " + colorId );
		return new UnityEngine.Color( Random.value, Random.value, Random.value, 1f );
	} 

	/// <summary>
	/// Stock build for a ship: its template ID as body, its default parts and skin, mod and theme
	/// -1, a fixed light ID, and the manufacturer's default colour IDs. If the manufacturer lookup
	/// fails, both colour IDs are passed as -1.
	/// </summary>
	public static ShipConfigInfo GetDefaultInfo ( Ships_DataMap data )
	{
		int col1, col2;
		
		col1 = -1;
		col2 = -1;
		
		ShipManufacturer_DataMap man = DataMapping.DataMapping.Instance.GetAssetDataMappingForID( data.GetManufacturer() ) as ShipManufacturer_DataMap;
		if(man != null)
		{
			col1 = man.GetDefaultColor1ID();
			col2 = man.GetDefaultColor2ID();		
		}
		
		ShipConfigInfo info = new ShipConfigInfo( string.Empty, data.GetTemplateID(), data.GetDefaultEngine(), data.GetDefaultShields(), 
				data.GetDefaultBooster(), data.GetDefaultCooler(), data.GetDefaultArmor(), data.GetDefaultWeapon(), -1,
				data.GetDefaultSkin(), -1 , 251000, 
				col1, col2); 
		
		return info;  
	}
	
	
	/// <summary>
	/// Skin, colours and light are overwritten after construction; the colour ID fields still hold
	/// the manufacturer defaults, and tier and manufacturer are unaffected.
	/// </summary>
	public static ShipConfigInfo GetDefaultInfo ( Ships_DataMap data, int skinId, Color col1, Color col2, int uLightId )
	{
		ShipConfigInfo info = GetDefaultInfo( data );
		info.skinID = skinId;
		info.playerCol1 = col1;
		info.playerCol2 = col2;
		info.uLightID = uLightId;
		
		return info;
	}
	
	/// <summary>
	/// Keeps body, skin, light and colours from the overridden defaults and replaces main weapon,
	/// armor, booster, cooler, engine and shield with random parts built for this body.
	/// </summary>
	public static ShipConfigInfo GetInfoWithRandomParts ( Ships_DataMap data, int skinId, Color col1, Color col2, int uLightId )
	{
		ShipConfigInfo info = GetDefaultInfo( data, skinId, col1, col2, uLightId );
		
		info.mainWeaponID = GetRandomPartId<PrimaryWeapons_DataMap>( data );
		info.armorID = GetRandomPartId<Armor_DataMap>( data );
		info.boosterID = GetRandomPartId<Booster_DataMap>( data );
		info.coolerID = GetRandomPartId<Cooler_DataMap>( data );
		info.engineID = GetRandomPartId<Engine_DataMap>( data );
		info.shieldID = GetRandomPartId<Shield_DataMap>( data );
		
		return info;
	}
	
	/// <summary>
	/// Index layout: 0 body, 1 engine, 2 shield, 3 booster, 4 cooler, 5 armor, 6 main weapon, 7
	/// skin, 8 light, 9 and 10 colour IDs; mod and theme become -1. Null or fewer than 11 entries
	/// return null, and entries past index 10 are ignored.
	/// </summary>
	public static ShipConfigInfo GetInfoFromIdArray( int[] idArray )
	{
		if ( idArray != null && idArray.Length >= 11 )
		{
			ShipConfigInfo info = new ShipConfigInfo( string.Empty, idArray[ 0 ], idArray[ 1 ], idArray[ 2 ], idArray[ 3 ], idArray[ 4 ], idArray[ 5 ],
				idArray[ 6 ], -1, idArray[ 7 ], -1, idArray[ 8 ], idArray[ 9 ], idArray[ 10 ] );
			
			return info;
		}
		
		return null;
	}
	
	/// <summary>
	/// Picks among all data maps of part type T whose body filter equals the ship's template ID.
	/// </summary>
	private static int GetRandomPartId<T>( Ships_DataMap ship ) where T:IParts_DataMap
	{
		return DataMapping.DataMapping.Instance.GetAllDataMapsForType<T> ().Where( dm => dm.GetBodyFilter() == ship.GetTemplateID() ).GetRandomEntry().GetTemplateID();
	}
	
	/// <summary>
	/// Keyed counterpart of the NBT constructor: key is stored under campaignTierID, colours only
	/// as IDs, and modID and themeID are left out, so they don't survive a round trip.
	/// </summary>
	public NBTNode Serialise(string key)
	{
		NBTNode rootNode = new NBTNode();
		rootNode.SetChildValue("campaignTierID", key);
		
		rootNode.SetChildValue("name", name);
		rootNode.SetChildValue("bodyID", bodyID);
		rootNode.SetChildValue("engineID", engineID);
		rootNode.SetChildValue("shieldID", shieldID);
		rootNode.SetChildValue("boosterID", boosterID);
		rootNode.SetChildValue("coolerID", coolerID);
		rootNode.SetChildValue("armorID", armorID);
		rootNode.SetChildValue("mainWeaponID", mainWeaponID);
		rootNode.SetChildValue("skinID", skinID);
		rootNode.SetChildValue("uLightID", uLightID);
		rootNode.SetChildValue("playerCol1ID", playerCol1ID);
		rootNode.SetChildValue("playerCol2ID", playerCol2ID);
		
		return rootNode;
	}
}
