using UnityEngine;
using QRCModuleInterface.Ai.Paths;
using QRCModuleInterface;

/// <summary>
/// Holds only empty Start and Update methods.
/// </summary>
public class WaySegment : MonoBehaviour
{

    /**
     * Default start method
     */

    void Start()
    {

    }

    /**
     * Default update method
     */

    void Update()
    {


    }

}
