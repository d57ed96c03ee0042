/*
 * Floats a label and marker icon over a tagged object. FixedUpdate projects the top of the
 * object's collider, or its position, to the screen and moves the anchor there. Update fades both
 * widgets by the projected depth. Init must supply the camera and range first. Start hides the tag
 * until ShowYoShit reactivates it, and HideYoShit also clears the target.
 */
using UnityEngine;

public class GUI_RacerNameTag : MonoBehaviour
{
    private UILabel objectName;
    private UISprite markerIcon;
    private UIAnchor anchor;

    private Camera gameCam;
    private GameObject taggedObject;
    private string text;

    private float maxDistance;
    private float fadeDistance;

    private Vector3 screenPos = Vector3.zero;
    private Vector3 worldPos = Vector3.zero;

    /// <summary>
    /// Fraction of maxDistance below which the tag is fully opaque; e.g. maxDistance 100 gives
    /// fadeDistance 10.
    /// </summary>
    private float fadePercent = 0.1f;

    public void Init( Camera gameCamera, float maxDistance )
    {
        gameCam = gameCamera;
        this.maxDistance = maxDistance;
        this.fadeDistance = maxDistance * fadePercent;
    }


    public void UpdateData(GameObject taggedObject, string text)
    {
        this.taggedObject = taggedObject;

        // objectName is found in Start, so this needs Start to have run.
        objectName.text = text; // this need to be called only when necessary
    }


    void Start ()
	{
        objectName = transform.GetComponentInChildren<UILabel>();
        markerIcon = transform.GetComponentInChildren<UISprite>();
        anchor = transform.GetComponent<UIAnchor>();

        HideYoShit(); // hide until it received an object to follow
	}
	

	void Update () 
    {
        if ( taggedObject != null )
        {
            // Uses screenPos from the last FixedUpdate. Its z is the distance in front of the
            // camera and is negative behind it.
            UpdateOpacity(screenPos.z);
        }
	}


    void FixedUpdate()
    {
        if (taggedObject != null)
        {
            UpdatePosition();
        }
    }


    /// <summary>
    /// Opacity is 1 up to fadeDistance and falls linearly to 0 at maxDistance; beyond that, or
    /// behind the camera, it is 0. E.g. range 100: at 55, fadeRange is 90 and distX is 45, so
    /// opacity is 0.5. Exactly at maxDistance neither branch applies and it stays 1.
    /// </summary>
    private void UpdateOpacity( float distanceToPlayer )
    {
        float opacity = 1f;

        //always fadeout if too close
        if (distanceToPlayer < maxDistance && distanceToPlayer > fadeDistance)
        {
            float fadeRange = maxDistance - fadeDistance;
            float distX = distanceToPlayer - fadeDistance;
            opacity = 1f - (distX / fadeRange);
        }
        //only display up to a maxDistance
        else if (distanceToPlayer > maxDistance || distanceToPlayer < 0f)
        {
            opacity = 0f;
        }

        Color oldColor = markerIcon.color;
        oldColor.a = opacity;
        markerIcon.color = oldColor;

        oldColor = objectName.color;
        oldColor.a = opacity;
        objectName.color = oldColor;
    }


    private void UpdatePosition()
    {
        if (taggedObject.collider!=null)
        {
            // Top-centre of the collider bounds: the centre plus half the bounds height along the
            // object's up axis.
            worldPos = taggedObject.collider.bounds.center + taggedObject.collider.bounds.extents.y * taggedObject.transform.up;
        }
        else
        {
            worldPos = taggedObject.transform.position;
        }
        //convert from camera-relative coords to screen coords using camera position
        screenPos = gameCam.WorldToScreenPoint( worldPos );

        // Offset from the screen centre as a fraction of screen size; e.g. x 960 on a 1280-wide
        // screen gives (960-640)/1280 = 0.25.
        float relativeScreenOffsetX = ( screenPos.x - Screen.width * 0.5f ) / Screen.width;
        float relativeScreenOffsetY = ( screenPos.y - Screen.height * 0.5f ) / Screen.height;

        anchor.relativeOffset.x = relativeScreenOffsetX; //set UI alignment via object anchor
        anchor.relativeOffset.y = relativeScreenOffsetY;
    }


    public void HideYoShit()
    {
        taggedObject = null;
        // Deactivating the whole hierarchy also stops Update and FixedUpdate.
        gameObject.SetActiveRecursively(false);
    }


    public void ShowYoShit()
    {
        gameObject.SetActiveRecursively(true);
    }
}
