/*
 * A concrete pilot that builds its tractor on first turn-on, takes its tier from the ship info and
 * counts as first when it leads the sorted racer list.
 */
using UnityEngine;

namespace QRCModuleInterface.Ai
{
  public class BasicAi : AFuzzyPilot
  {
    protected override void InitTractor()
    {
      // Unity's overloaded equality makes a destroyed tractor compare equal to null, so a new
      // tractor is built after each OnTurnedOff.
      if (!(this.tractor == null))
        return;
      GameObject tractorObject = new GameObject();
      this.tractor = tractorObject.AddComponent<Tractor>();
      this.tractor.Init(this, this.racer, this.trackDirection);
      this.tractor.keepDistance = this.racer.ExternalEngine.MaxNominalSpeed;
    }

        protected override int GetMaxPlayerCount()
        {
            LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog.Warn("Not implemented");
            // This count sizes the enemy range array in Start.
            return 20;
        }

        protected override int GetTier()
    {
      return this.racer.ShipInfo.Tier;
    }

    public override bool IsFirst()
    {
      return this.racer.Equals(this.racer.GameModeInfo.GetSortedRacers()[0]);
    }
  }
}
