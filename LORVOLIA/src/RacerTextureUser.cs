using UnityEngine;

/// <summary>
/// OBSOLETE / OBSOLETE / OBSOLET / OBSOLETE / OBLSOLETE / OBSOLETE
/// 
/// Hacky / Racer related class ( Naming intentional ) apply a shot on start (and maybe more..)
/// </summary>
public class RacerTextureUser : MonoBehaviour
{
    public RacerTextureBaking bakery;
    public GameObject myObj;
    
    public bool useOriginal;
    
    public bool shoot;

    public int width = 512, height = 512;
    
    public float distanceMulti = 1;
    
    void Start()
    {
        // Register camera event
        if (this.bakery != null)
            this.bakery.PhotoGenerated += new System.EventHandler<PhotoShootEventArgs>(this.HandleBakeryPhotoGenerated);

        // Start baking "while watching"? Why not
        if (this.myObj != null)
            this.ShootNow();
    }

    void Update()
    {
        if (shoot)
        {
            // Inspector toggle: cleared at once so one tick shoots exactly once.
            shoot = false;
            ShootNow();
        }
    }
    
    void ShootNow()
    {
        this.bakery.ShootObject(this.myObj, this.width, this.height, this.useOriginal, this.distanceMulti);
    }

    private void HandleBakeryPhotoGenerated(object sender, PhotoShootEventArgs e)
    {
        // The event goes to every user of this bakery, so only photos of our own object are
        // applied.
        if (e.PhotographedObject == this.myObj)
        {
            // Accessing material creates a per-renderer instance, so other objects sharing the
            // material keep their texture.
            this.renderer.material.SetTexture("_MainTex", e.PhotoTexture);
        }
    }
}
