namespace QRCModuleInterface.RacerModifiers {
    /// <summary>
    /// The type of a modifier as returned by <see cref="ARacerModifier.GetModifierTypeAsInt"/>. The racer casts
    /// this int to <see cref="RacerAttributesEventDispatcher.EventTypes"/>, so each member carries the value of
    /// the matching event; NONE raises no event.
    /// </summary>
    public enum ModifierType {
        NONE = -1,
        FIREWALL = (int)RacerAttributesEventDispatcher.EventTypes.FIREWALL_CHANGED,
        ADDITIVESPEED = (int)RacerAttributesEventDispatcher.EventTypes.SPEEDBOOST_CHANGED,
        AreaOfDefect = (int)RacerAttributesEventDispatcher.EventTypes.AREAOFDEFECT_CHANGED,
        BodySlam = (int)RacerAttributesEventDispatcher.EventTypes.BODYSLAM_CHANGED,
        BOOSTENERGYCELL = (int)RacerAttributesEventDispatcher.EventTypes.BOOSTERENERGYCELL_CHANGED,
        COOLINGTANK = (int)RacerAttributesEventDispatcher.EventTypes.NITROGENCOOLING_CHANGED,
        BOOM_BOOM_DEBUFF = (int)RacerAttributesEventDispatcher.EventTypes.BOOMBOOM_DEBUFF_CHANGED,
        NEGATIVE_DECELERATION = (int)RacerAttributesEventDispatcher.EventTypes.DECELERATION_CHANGED,
        SMOKEBOMB = (int)RacerAttributesEventDispatcher.EventTypes.SMOKE_GRENADE_CHANGE
    }
}
