/*
 * Drives a boss HUD panel. While a racer is bound, each update reads its engine energy and armor
 * and shows them as fill ratios on two sliders. OnActivation caches the racer and finds the child
 * objects if needed, and OnDeactivation drops the racer so updates stop touching the sliders.
 * OnShowMessage runs a coroutine that shows the message group for a given time and then hides it.
 */
using System;
using System.Collections;
using UnityEngine;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.EventSystem;

/// <summary>
/// Carries a hint text and the number of seconds the message group stays visible.
/// </summary>
public class BossEnergyMessageEventArgs : System.EventArgs
{
    public readonly string Message;
    public readonly float Duration;

    public BossEnergyMessageEventArgs(string message, float duration)
    {
        Message = message;
        Duration = duration;
    }
}

public class BossEnergyGuiController : AbstractRacerGuiController
{
    
    public GameObject   energySlider;   
    public GameObject   armorSlider;
    public GameObject   messageGroup;
    public GameObject   messageLabel;
   
    private IRacerBase  rBase;

    protected override void OnActivation( ) 
    {
        if (Player != null) 
        {
            rBase  = Player.Racer;
        }
        
        // Child lookups normally happen in Start; if activation comes first, these fields are
        // still null and are resolved here.
        if (messageGroup == null)
        {
            Start();
        }

        // The coroutine's first step runs at once and clears the label before the next line hides
        // the group.
        StartCoroutine(ShowMessageInternal("", 0));
        SetObjectActive(messageGroup, false);
    }

    protected override void OnDeactivation( ) 
    {
        rBase  = null;
    }

    protected override void OnUpdate()
    {
       var armor  = 0f;
       var energy = 0f;
       
       if(rBase != null)
       {
            var engine = rBase.ExternalEngine;
            // A zero max leaves the ratio at 0 instead of dividing by zero; for example, 30 of 120
            // energy gives 0.25.
            if(engine.MaxEnergy >0) 
                energy = (float)engine.CurrentEnergy / engine.MaxEnergy;
                
            var armr = rBase.ExternalArmor;
            if(armr.MaxArmor >0) 
                armor = (float)armr.CurrentArmor / armr.MaxArmor;
                
            SetSlider(energySlider, energy);
            SetSlider(armorSlider,  armor);
         }
    }

    void Start () 
    {
        energySlider = FindChildRecursively("Boss_Energy_Bar");
        armorSlider  = FindChildRecursively("Boss_Armor_Bar");
        
        messageGroup = FindChildRecursively("Boss_Event_Group");
        messageLabel = FindChildRecursively("VAR_HUD_BOSS_HINT");
    }

    public void OnShowMessage(object sender, BossEnergyMessageEventArgs e)
    {
        // Stops any pending hide so a new message restarts the timer; this stops every coroutine
        // on this component.
        StopAllCoroutines();
        StartCoroutine(ShowMessageInternal(e.Message, e.Duration));
    }

    private IEnumerator ShowMessageInternal(string message, float duration)
    {
        SetText(messageLabel, message, true);
        SetObjectActive(messageGroup, true);
        yield return new WaitForSeconds(duration);
        SetObjectActive(messageGroup, false);
    }
}
