using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helper class for texture baking events (OnNewTextureBaked())
/// </summary>
public class PhotoShootEventArgs : System.EventArgs
{
    /// <summary>
    /// The object that got photographed
    /// </summary>
    private GameObject photographedObject;
    
    /// <summary>
    /// The resulting camera photo
    /// </summary>
    private Texture2D photoTexture;

    /// <summary>
    /// Default Constructor
    /// </summary>
    /// <param name="photoObject">The object that got photographed</param>
    /// <param name="photoResult">The Color (32bit) photo Texture</param>
    public PhotoShootEventArgs(GameObject photoObject, Texture2D photoResult)
    {
        this.photographedObject = photoObject;
        this.photoTexture = photoResult;
    }

    /// <summary>
    /// The object that got photographed
    /// </summary>
    public GameObject PhotographedObject
    {
        get { return this.photographedObject; }
    }

    /// <summary>
    /// The resulting camera photo
    /// </summary>
    public Texture2D PhotoTexture
    {
        get { return this.photoTexture; }
    }
}

/// <summary>
/// OBSOLETE / OBSOLETE / OBSOLET / OBSOLETE / OBLSOLETE / OBSOLETE
/// 
/// Hacky / Racer related class ( Naming intentional ) to shoot the textures in the texture baking process
/// </summary>
public class RacerTextureBaking : MonoBehaviour
{
    /// <summary>
    /// Add to this to allow shooting automation (Blending)
    /// </summary>
    private List<PhotoTarget> objectsToShoot;

    /// <summary>
    /// Signals that photos got taken
    /// </summary>
    public event System.EventHandler<PhotoShootEventArgs> PhotoGenerated;
        
    private PhotoTarget currObjectInstance;
    
    public Transform photoRoot;
    public int photoLayer;
    
    private RenderTexture defaultRT;
    
    private bool Shooting;

    void Awake()
    {
        this.objectsToShoot = new List<PhotoTarget>();
        this.defaultRT = this.camera.targetTexture;
    }

    void Start()
    {
        this.photoLayer = this.camera.gameObject.layer;
        
        this.camera.depth = -1;
        this.camera.enabled = false;
        this.Shooting = false;
    }
    
    IEnumerator BakeTextures()
    {   
        // Waits one frame so several ShootObject calls in the same frame can queue before the loop
        // runs.
        yield return null;
        
        // The queue is worked through one entry at a time; each entry waits until the previous
        // shot has been rendered.
        while (objectsToShoot.Count > 0)
        {
            while (this.Shooting || this.currObjectInstance != null)
                yield return null;
            
            // Entries whose object was destroyed are dropped without shooting.
            if (this.objectsToShoot[0].Original != null)
            {
                // Get ready for shooting
                // Note: This is not the "after full screen refresh" flavor of starting
                // but no one will notice it later on when the render texture doesn't show the item(s)
                if (currObjectInstance == null)
                {
                    this.currObjectInstance = new PhotoTarget(this.objectsToShoot[0].UseOriginal, this.objectsToShoot[0].Original, this.objectsToShoot[0].width, this.objectsToShoot[0].height, this.objectsToShoot[0].DistanceMultiplier);
                    this.currObjectInstance.CreateTarget();
                                    
                    currObjectInstance.Target.transform.parent = this.photoRoot;
                    currObjectInstance.Target.transform.localPosition = Vector3.zero;
                    currObjectInstance.Target.transform.localRotation = Quaternion.identity;
                }
                
                // Engage
                this.camera.enabled = true;
                this.Shooting = true;
            }
            
            // Coroutines run on the main thread; the lock only matches the one in ShootObject.
            lock (this.objectsToShoot)
                this.objectsToShoot.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// Runs just before this camera culls, so layers, distance and texture are set for the frame
    /// being rendered.
    /// </summary>
    void OnPreCull()
    {
        this.AdjustCam();
    }
    
    void Update()
    {
        // The camera stays on until OnRenderImage has grabbed one frame and cleared Shooting.
        if (!this.Shooting)
            this.camera.enabled = false;
    }
    
    /// <summary>
    /// Grabs the photo and passes it to the texture handling
    /// </summary>
    /// <param name="source">RenderTexture result</param>
    /// <param name="destination"></param>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Exit without shooting object
        if (this.currObjectInstance == null)
            return;
        
        // Backup original
        GameObject originalObject = this.currObjectInstance.Original;

        // ReadPixels reads from the active RenderTexture, so the source must be made active first.
        RenderTexture.active = source;
        Texture2D resultPhoto = new Texture2D(source.width, source.height, TextureFormat.ARGB32, /*useMipMap*/ false);
        // Copies the full frame; Apply uploads the pixels so listeners can use the texture at
        // once.
        resultPhoto.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);
        resultPhoto.Apply();
        
        if (this.currObjectInstance.UseOriginal)
        {
        }
        else if (this.currObjectInstance != null)
            Destroy(this.currObjectInstance.Target);
        
        // Cleared before listeners run, so a listener can queue another shoot without this one
        // being reused.
        this.currObjectInstance = null;

        
        // Call event
        if (this.PhotoGenerated != null)
            this.PhotoGenerated(this, new PhotoShootEventArgs(originalObject, resultPhoto));
        else
            Destroy(resultPhoto);
        
        resultPhoto = null;
        originalObject = null;
                          
        this.Shooting = false;
    }
    
    /// <summary>
    /// Shoots a target with the default render texture format setup
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="useOriginal"></param>
    /// <returns></returns>
    public bool ShootObject(GameObject obj, bool useOriginal)
    {
        // Width and height of -1 make AdjustCam fall back to the default texture.
        if (this.defaultRT != null)
            return this.ShootObject(obj, /*default width=*/-1, /*default height=*/-1, useOriginal);
        else
        {
            LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog.Error("Render to texture is supposed to use default RenderTexture but no default is set. Aborting");
            return false;
        }
    }
    
    /// <summary>
    /// Shoots a target with the default render texture format but none of the rotation logic.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="useOriginal"></param>
    /// <returns></returns>
    public bool ShootObject(GameObject obj, int width, int height, bool useOriginal)
    {
        return this.ShootObject(obj, width, height, useOriginal, 1);
    }

    /// <summary>
    /// Sets the shoot rotation order
    /// </summary>
    /// <param name="obj">Object to shoot</param>
    /// <param name="useOriginal">Take the original object instead of a copy</param>
    /// <returns>If a shooting target already existed. (This target gets overridden then)</returns>
    public bool ShootObject(GameObject obj, int width, int height, bool useOriginal, float distanceMultiplier)
    {        
        // Overwrite here to allow "shoot it without waiting"
        
        if (this.camera != null)
        {
            // Allow blending multiple object textures: Create a shoot queue
            lock (this.objectsToShoot)
            {
                // Restarting drops the pending one-frame wait, so the coroutine runs once for the
                // whole queue.
                this.StopCoroutine("BakeTextures");
                this.objectsToShoot.Add(new PhotoTarget(useOriginal, obj, width, height, distanceMultiplier));
                this.StartCoroutine("BakeTextures");
            }
        
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Auto adjusts the target camera to nicely center it on the rendered item and configures the RenderTexture
    /// </summary>
    private void AdjustCam()
    {
        // Get bounds
        Bounds targetBounds = new Bounds(Vector3.zero, Vector3.zero);

        // Shooting not set
        if (this.currObjectInstance == null)
            return;
        
        // Each shoot moves the meshes to the camera layer and never restores them.
        MeshFilter[] meshes = this.currObjectInstance.Target.GetComponentsInChildren<MeshFilter>(false);
        foreach(MeshFilter mesh in meshes)
        {
            // Dirty fix
            mesh.gameObject.layer = photoLayer;
            
            targetBounds.Encapsulate(mesh.sharedMesh.bounds);
        }
        
        // Adjust camera to look at the target with a reasonable distance. Zoom out with "size.magnitude"
        float camDist = -this.currObjectInstance.DistanceMultiplier * targetBounds.size.magnitude / Mathf.Tan(this.camera.fieldOfView * Mathf.Deg2Rad);

        // Position camera
        this.camera.transform.localPosition = new Vector3(0, 0, camDist);
        // Position the target target/IN the target   
        this.currObjectInstance.Target.transform.localPosition = -targetBounds.center;
        
        // Setting another rendertexture
        if (this.camera.targetTexture == null || this.camera.targetTexture.width != this.currObjectInstance.width || this.camera.targetTexture.height != this.currObjectInstance.height)
        {
            // Revert to default texture
            if (this.currObjectInstance.width < 0 || this.currObjectInstance.height < 0)
            {
                // Has default texture? Set it again
                if (this.defaultRT != null)
                    this.camera.targetTexture = this.defaultRT;
                else
                {
                    LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog.Error("Strange RenderTexture size and no default RenderTexture set! Using 16x16 fallback");
                    // Unlike the livestreamer, this fallback is not kept as default, so another is
                    // made when sizes change.
                    this.camera.targetTexture = new RenderTexture(16, 16, 0, RenderTextureFormat.ARGB32);
                }
            }
            
            // Create a new renderTexture
            else
                this.camera.targetTexture = new RenderTexture(this.currObjectInstance.width, this.currObjectInstance.height, 0, RenderTextureFormat.ARGB32);
            
            // Adjust aspect ratio, if necessary
            this.camera.aspect = (float)this.camera.targetTexture.width / this.camera.targetTexture.height;
        }
    }
    
    /// <summary>
    /// Stores the actual target, with its target distance and use as well as the desired width and height of the texture
    /// </summary>
    private class PhotoTarget
    {
        public bool UseOriginal;
        public GameObject Target;
        public GameObject Original;
        public int width,height;
        public float DistanceMultiplier;

        public PhotoTarget(bool useOriginal, GameObject original, int width, int height, float distanceMultiplier)
        {
            this.UseOriginal = useOriginal;

            this.Original = original;
            
            this.width = width;
            this.height = height;
            
            this.DistanceMultiplier = distanceMultiplier;
        }
        
        public void CreateTarget()
        {
            // Don't copy, use the original as render target
            if (this.UseOriginal)
                this.Target = this.Original;
            
            // Copy the object for rendering
            else
                this.Target = Object.Instantiate(this.Original) as GameObject;
        }
    }
}
