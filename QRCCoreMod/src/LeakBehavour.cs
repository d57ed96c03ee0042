/*
 * Passes energy to the user racer's engine during each frame in which the owning racer boosts
 * while the user is within leakRange. Init stores the settings and asks the asset manager for the
 * effect, which comes back through changeAsset; there it is parented to the racer and hidden.
 * Update shows the effect while the owner boosts and hides it otherwise, and OnDestroy destroys it
 * along with the component.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

using LORVOLIA.GameIndependent.Shared.Assets;

public class LeakBehavour : MonoBehaviour, IAssetObserver
{
    private const int LEAK_EFFECT_ID = 1201010;

    private float leakRange;
    private float leakAmount;

    private IRacerBooster booster;
    private IRacerBase userRacer;
    private IRacerEngine userEngine;

    private GameObject effect;

    public void Init(float leakRange, float leakAmount, IRacerBase myRacer, IRacerBase userRacer)
    {
        this.leakAmount = leakAmount;
        this.leakRange = leakRange;
        this.booster = myRacer.ExternalBooster;
        this.userRacer = userRacer;
        this.userEngine = userRacer.ExternalEngine;

        // Requested last so the fields Update reads are already set; until changeAsset runs,
        // effect stays null and the null checks in Update and OnDisable skip it.
        AssetManager.Instance.GetGameObject(LEAK_EFFECT_ID, this);
    }

    public void changeAsset(int key, Object go)
    {
        effect = (GameObject)go;
        effect.transform.parent = this.transform;
        effect.transform.localPosition = Vector3.zero;
        effect.SetActiveRecursively(false);
    }

    void Update()
    {
        if (booster.IsBoosting)
        {
            if (effect != null && !effect.active)
            {
                effect.SetActiveRecursively(true);
            }

            if (IsInRange())
            {
                // Scaled by Time.deltaTime, so leakAmount is a rate per second: with leakAmount 5
                // and a 0.02 s frame, ChangeEnergy receives 0.1.
                userEngine.ChangeEnergy(leakAmount * Time.deltaTime);
            }
        }
        else
        {
            if (effect != null && effect.active)
            {
                effect.SetActiveRecursively(false);
            }
        }
    }

    void OnDestroy()
    {
        Destroy(effect);
    }

    void OnDisable()
    {
        if (effect != null)
        {
            effect.SetActiveRecursively(false);
        }
    }

    private bool IsInRange()
    {
        // Straight-line distance between the two racers; a distance exactly equal to leakRange
        // still counts as in range.
        return Vector3.Distance(this.userRacer.UnityObject.transform.position, this.transform.position) <= leakRange;
    }
}
