using QRCModuleInterface.Racer;
using UnityEngine;

/// <summary>
/// Der Trigger für das vom GUI spawnbare Actionobjekt Area of Defect
/// </summary>
public class AreaOfDefectTrigger : MonoBehaviour, IAssetObserver
{
    //Template ID für AOD
    private const int TEMPLATE_ID = 160009;

    //radius des Szenarios
    public float radius;

    //Lifetime des Szenarios
    public float lifetime;

    //Schaden des Szenarios
    public float damage;

    //ShieldMultiplizierer
    public float shieldMultiplier;

    //temperaturintervall
    public float targetTemperatureModifier;

    //Trigger des AOD's
    public SphereCollider sphere;

    //Referenz des erzeugenden Racers
    public IRacerBase racer;

    //aodholder
    public GameObject holder;

    private void Start()
    {
        // The visual is loaded everywhere except on the server.
        if (!Network.isServer)
        {
            AssetManager.Instance.GetGameObject(TEMPLATE_ID, this);
        }
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }


    void OnTriggerStay(Collider other)
    {
        //Tag: Racer
        if (other.collider.tag == "Racer")
        {
            ARacerBase racer = other.transform.root.GetComponentInChildren<ARacerBase>();
            if (racer == null)
            {
                return;
            }
            // Schaden in aktuellem Frame anwenden.
            racer.ApplyDamage(damage * Time.deltaTime, shieldMultiplier, new DamageSource(this.racer, TEMPLATE_ID));

            CoolingSystemPart cooler = racer.GetComponent<CoolingSystemPart>();
            // This assumes every racer has a CoolingSystemPart.
            cooler.ChangeTemperature(targetTemperatureModifier * Time.deltaTime, true);
        }
    }

    /// <summary>
    /// Wenn das GameObject nachgeladen ist werden die Propertys entsprechend gesetzt
    /// </summary>
    /// <param name="id"></param>
    /// <param name="obj"></param>
    public void changeAsset(int id, Object obj)
    {
        if (obj == null)
        {
            return;
        }

        GameObject body = obj as GameObject;

        // The loaded visual is attached centred on the trigger.
        body.transform.parent = transform;
        body.transform.localPosition = Vector3.zero;
        body.transform.localRotation = Quaternion.identity;
    }
}
