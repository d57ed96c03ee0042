/*
 * Treats a death whose damage source is named atckickout as a final elimination and skips the base
 * death handling. It records FinalDeathTime relative to the race start and hides racers other than
 * the user after two seconds.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using UnityEngine;

public class AgainstTheClockRespawnBehaviour : CountingRacerDeathRespawnBehaviour
{
    protected override void HandlePlayerDeath(object sender, ActionEventArgs args)
    {
        IDamageSource source = (IDamageSource)args.Data["source"];
        if (source.Name != "atckickout")
        {
            base.HandlePlayerDeath(sender, args);
            return;
        }

        // final kickout - update outcome
        FinalDeathTime = Time.time - race.StartTime;

        if (this.player != race.GetUserPlayer())
            Invoke("HideRacer", 2.0f);
    }
}
