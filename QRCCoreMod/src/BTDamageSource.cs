/*
 * Identifies damage from a bomb target explosion, carrying the racer responsible and the bomb
 * pickup's template ID.
 */
using QRCModuleInterface;
using QRCModuleInterface.Racer;

public class BTDamageSource : IDamageSource {
    public BTDamageSource(IRacerBase racer) {
        Racer = racer;
    }

    #region IDamageSource Implementation

    public IRacerBase Racer { get; private set; }

    public string Name {
        get { return "BT bomb explosion"; }
    }

    public int TemplateID {
        get { return BombTarget.BOMB_PICKUP_ID; }
    }

    #endregion
}
