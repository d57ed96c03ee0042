using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Allows taking an auto-adjusting picure of an object at runtime. Uses a Camera to RenderTexture
/// </summary>
public class ObjectTextureLivestreamer : MonoBehaviour {
    
    public Transform photoRoot;
    
    public float turnDegreesPerSecond = 6f;
    
    private float baseCamDistance = 0f;
    
    private PhotoTarget currObjectInstance;
    
    private RenderTexture defaultRT;
        
    /// <summary>
    /// Backups for the object restore after taking a photo with the original
    /// </summary>
    private Transform originalParent;
    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private List<int> originalMeshLayers;
    
    public RenderTexture OutputTexture { get { return defaultRT; } }

    void Awake()
    {
        // 3DOBjectRenderingMuseum's camera normally has a RenderTexture set already, so store it here 
        // for a default, if the texture size can't be adjusted, or it's not useful to generate a new one
        this.defaultRT = this.camera.targetTexture;
        
        photoRoot.localRotation = Quaternion.identity;
        
        this.baseCamDistance = this.camera.transform.localPosition.z;
    }
             
    void Update()
    {
        // Rotation only runs while a target is set, so the root stays still between shoots; the
        // value is degrees, converted to radians for RotateAround.
        if (this.currObjectInstance != null && this.turnDegreesPerSecond != 0f && this.photoRoot != null)
            photoRoot.RotateAround(Vector3.up, Mathf.Deg2Rad * this.turnDegreesPerSecond * Time.deltaTime); 
    }
    
    /// <summary>
    /// Sets the shoot rotation order
    /// </summary>
    /// <param name="obj">Object to shoot</param>
    /// <param name="useOriginal">Take the original object instead of a copy</param>
    /// <returns>If a shooting target already existed. (This target gets overridden then)</returns>
    public bool ShootObject(GameObject obj, int width, int height, bool useOriginal, float distanceMultiplier, bool autoAdjust, bool resetRotation)
    {        
        // Overwrite here to allow "shoot it without waiting"
        if (this.currObjectInstance != null)
            this.StopShooting(resetRotation);
                
        // Without a default RenderTexture from Awake nothing is shot and false is returned, even
        // though the method can size its own texture.
        if (this.camera != null && this.defaultRT != null)
        {
            // Building the target first means a copy is instantiated before the backups below,
            // while with useOriginal the scene object itself is moved under photoRoot.
            this.currObjectInstance = new PhotoTarget(useOriginal, obj, width, height, distanceMultiplier, autoAdjust);
            this.currObjectInstance.CreateTarget();
            
            // Do backups here in case the useOriginal is true but the rendering had to be reset.
            this.originalParent = obj.transform.parent;
            this.originalPosition = obj.transform.position;
            this.originalRotation = obj.transform.rotation;
            // Filled by AdjustCam in the same order as GetComponentsInChildren returns meshes;
            // StopShooting restores layers by index, so the child set must not change while
            // shooting.
            this.originalMeshLayers = new List<int>();
                                    
            currObjectInstance.Target.transform.parent = this.photoRoot;
            currObjectInstance.Target.transform.localPosition = Vector3.zero;
            currObjectInstance.Target.transform.localRotation = Quaternion.identity;
            
            if (resetRotation && this.photoRoot != null)
                photoRoot.localRotation = Quaternion.identity;
            
            // The camera is only on while a target is set; StopShooting turns it off again.
            this.camera.enabled = true;
            
            // Do this every time for easier "Desired object size" inspection in editor
            this.AdjustCam();
        
            return true;
        }
        
        return false;
    }
                   
    /// <summary>
    /// Reset to original scene state
    /// </summary>
    public void StopShooting(bool resetRotation)
    {              
        // Rotation is reset before the target is released, so the next shoot starts facing forward
        // when asked.
        if (resetRotation && this.photoRoot != null)
            photoRoot.localRotation = Quaternion.identity;

        if (this.currObjectInstance != null)
        {
            // The original goes back to the parent, world position and rotation captured in
            // ShootObject; a copy is simply destroyed.
            if (this.currObjectInstance.UseOriginal)
            {
                if (this.currObjectInstance.Target != null)
                {
                    this.currObjectInstance.Target.transform.parent = this.originalParent;
                    this.currObjectInstance.Target.transform.position = this.originalPosition;
                    this.currObjectInstance.Target.transform.rotation = this.originalRotation;
                                        
                    MeshFilter[] childMeshes = this.currObjectInstance.Target.GetComponentsInChildren<MeshFilter>(false);
                    // Relies on the same active child meshes as when the layers were backed up; a
                    // mesh added since would index past the stored list.
                    for (int i = 0; i < childMeshes.Length; i++)
                        childMeshes[i].gameObject.layer = this.originalMeshLayers[i];
                }
            }
            else if (this.currObjectInstance != null)
                Destroy(this.currObjectInstance.Target);
        }
        
        this.currObjectInstance = null;

        // Called from ShootObject too, so the camera is briefly off before being re-enabled for
        // the new target.
        this.camera.enabled = false;
    }
    
    /// <summary>
    /// Auto adjusts the target camera to nicely center it on the rendered item and configures the RenderTexture
    /// </summary>
    private void AdjustCam()
    {
        // Shooting not set
        if (this.currObjectInstance == null)
            return;
               
        // Get bounds
        Bounds targetBounds = new Bounds(Vector3.zero, Vector3.zero);
        // Only active children are gathered; inactive meshes neither get the camera layer nor
        // widen the bounds.
        MeshFilter[] meshes = this.currObjectInstance.Target.GetComponentsInChildren<MeshFilter>(false);
        foreach(MeshFilter mesh in meshes)
        {
            // Backup child parent display layers
            if (this.currObjectInstance.UseOriginal)
                this.originalMeshLayers.Add(mesh.gameObject.layer);
            
            // Set my layer for camera targeting   
            mesh.gameObject.layer = this.camera.gameObject.layer;
    
            // Uses mesh-local bounds, so child transforms and scale are ignored; an object with no
            // mesh keeps zero bounds.
            targetBounds.Encapsulate(mesh.sharedMesh.bounds);           
        }
              
        // Adjust camera to look at the target with a reasonable distance. Zoom out with "size.magnitude"
        float camDist = baseCamDistance;
        if(this.currObjectInstance.AutoAdjust)
        {
            // Distance grows with the bounds diagonal over tan(fov); a 2 unit diagonal at 60
            // degrees gives about -2/1.732 = -1.15, negative to sit behind the target.
            camDist = -targetBounds.size.magnitude / Mathf.Tan(this.camera.fieldOfView * Mathf.Deg2Rad);
            // Shifts the target so its bounds centre sits on the turning pivot.
            this.currObjectInstance.Target.transform.localPosition = -targetBounds.center;
        }
        
        // Without autoAdjust the distance from Awake is scaled instead; e.g. base -5 times 1.5
        // gives -7.5.
        camDist *= this.currObjectInstance.DistanceMultiplier;
       
       // Position the target target/IN the target   
        this.camera.transform.localPosition = new Vector3(0, 0, camDist);
        
        // Setting another rendertexture?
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
                    UnityEngine.Debug.LogError("Strange RenderTexture size and no default RenderTexture set! Using 16x16 fallback");
                    // Kept as the new default so later negative sizes reuse it instead of making
                    // another.
                    this.camera.targetTexture = new RenderTexture(16, 16, 0, RenderTextureFormat.ARGB32);
                    this.defaultRT = this.camera.targetTexture;
                }
            }
            
            // Create a new renderTexture
            else
            {        
                this.camera.targetTexture = new RenderTexture(this.currObjectInstance.width, this.currObjectInstance.height, 0, RenderTextureFormat.ARGB32);
                // The new texture becomes the default, so OutputTexture always reports what the
                // camera renders into.
                this.defaultRT = this.camera.targetTexture;
            }
                         
            // Adjust aspect ratio, if necessary
            this.camera.aspect = (float)this.camera.targetTexture.width / this.camera.targetTexture.height;
        }
    }
    
    /// <summary>
    /// Stores the actual target, with its target distance and use as well as the desired width and height of the texture
    /// </summary>
    private class PhotoTarget
    {
        public readonly bool UseOriginal;
        public GameObject Target;
        public readonly GameObject Original;
        public readonly float DistanceMultiplier;
        public readonly bool AutoAdjust;
        
        /// <summary>
        /// Negative width or height means "use the default RenderTexture".
        /// </summary>
        public readonly int width, height;

        public PhotoTarget(bool useOriginal, GameObject original, int width, int height, float distanceMultiplier, bool autoAdjust)
        {
            this.UseOriginal = useOriginal;
            this.Original = original;
            
            this.width = width;
            this.height = height;
            
            this.DistanceMultiplier = distanceMultiplier;
            this.AutoAdjust = autoAdjust;
        }
        
        /// <summary>
        /// Creates the correct object target for this object photo
        /// </summary>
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
