/*
 * Lists the racer attribute event kinds a dispatcher can raise and classifies them by index:
 * IsSwitchableEvent takes the integer form of an EventTypes value and reports whether it belongs
 * to a fixed set of state-change events.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class RacerAttributesEventDispatcher : AbstractEventDispatcher
{
	
	/// <summary>
	/// Values are positional and count up from 0, so FIREWALL_CHANGED is 2 and SHIP_THRUST_EFFECT
	/// is 42; inserting a member anywhere but the end shifts every later number that callers pass
	/// as int.
	/// </summary>
	public enum EventTypes
	{
		ARMOR_DAMAGE_EFFECT_IMPACT    = 0,
		SHIELD_DAMAGE_EFFECT_IMPACT,
		FIREWALL_CHANGED,
		RACER_DEAD,
		RACER_RESPAWNED,
		SPEEDBOOST_CHANGED,
		BOOSTER_CHANGED,
		PICKUP_ADDED,
		PICKUP_ADD_FAILED,
		CHANGE_STATE,
		PADEFFECT_CHANGED,
		GRAVFLIP_CHANGED,
		VISIONSCRAMBLER_CHANGED,
		AREAOFDEFECT_CHANGED,
		AUTOFIRE_CHANGED,
		BODYSLAM_CHANGED,
		ARMOR_DAMAGE_EFFECT_ONSTAY,
		SHIELD_DAMAGE_EFFECT_ONSTAY,
		GROUNDED_CHANGED,
		PICKUP_USED,
		PICKUPS_CHANGED,
		INVULNERABILITY_CHANGED,
		BOOSTERENERGYCELL_CHANGED,
		NITROGENCOOLING_CHANGED,
		BOOMBOOM_TRIGGER_CHANGED,
		BOOMBOOM_DEBUFF_CHANGED,
		PICKUP_BLOCK_CHANGED,
		NITROID_OVERHEAT_CHANGED,
		HEATBLOCKADE_CHANGED,
		ENERGY_DEPLETED,
		ROOMMAKER_FIRED,
		DECELERATION_CHANGED,
		HITMODIFIER_CHANGED,
		DAMAGE_RECIEVED,
		TRACKSHELL_HIT,	
		SMOKE_GRENADE_CHANGE,
		ACTION_DENIED,
		LOCKON_TO_TARGET,
		LOCKON_FAIL,
		
		//HUD LockOn event
		LOCKON_WARNING,
		
		//Shielder mode: its shield visual on or off, {"Enabled":bool}
		SHIELD,
		WATER_STATUS_RACER,
		SHIP_THRUST_EFFECT
	}
	
	
	/// <summary>
	/// Returns true for the 22 listed kinds, mostly *_CHANGED ones plus the two ONSTAY damage
	/// effects; one-off events such as RACER_DEAD (3), and any index outside the enum, return
	/// false.
	/// </summary>
	public static bool IsSwitchableEvent(int eIndex)
	{
		switch(eIndex)
        {
            case (int)EventTypes.FIREWALL_CHANGED:
            case (int)EventTypes.BOOSTER_CHANGED:
            case (int)EventTypes.CHANGE_STATE:
            case (int)EventTypes.SPEEDBOOST_CHANGED:
            case (int)EventTypes.PADEFFECT_CHANGED:
            case (int)EventTypes.BODYSLAM_CHANGED:
            case (int)EventTypes.GROUNDED_CHANGED:
            case (int)EventTypes.GRAVFLIP_CHANGED:
            case (int)EventTypes.VISIONSCRAMBLER_CHANGED:
            case (int)EventTypes.AREAOFDEFECT_CHANGED:
            case (int)EventTypes.AUTOFIRE_CHANGED:
            case (int)EventTypes.BOOSTERENERGYCELL_CHANGED:
            case (int)EventTypes.NITROGENCOOLING_CHANGED:
            case (int)EventTypes.BOOMBOOM_TRIGGER_CHANGED:
            case (int)EventTypes.PICKUP_BLOCK_CHANGED:
            case (int)EventTypes.NITROID_OVERHEAT_CHANGED:
            case (int)EventTypes.HEATBLOCKADE_CHANGED:
			case (int)EventTypes.SMOKE_GRENADE_CHANGE:
            case (int)EventTypes.DECELERATION_CHANGED:
            case (int)EventTypes.HITMODIFIER_CHANGED:
			case (int)EventTypes.ARMOR_DAMAGE_EFFECT_ONSTAY:
			case (int)EventTypes.SHIELD_DAMAGE_EFFECT_ONSTAY:
				return true;
            default:
				return false;			
		}
			
	}
}
