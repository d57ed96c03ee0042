using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;

namespace LORVOLIA.GameIndependent.Shared.Assets
{
    /// <summary>
    /// Wraps one pooled scene object whose visual asset arrives asynchronously through the
    /// changeAsset callback; gameObject stays null until then.
    /// </summary>
    public class AssetControlledGameObject : IAssetControlledObject, IAssetObserver
    {
        #region members
        // public variables
        public int TemplateID
        {
            get { return templateId; }
        }

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        // private variables
        private int templateId;

        private GameObject gameObject;

        // pool this gameobject is part of
        // should be null, if gameObject was destroyed
        private IAssetPool myPool;

        #endregion members

        #region constructors

        /// <summary>
        /// The asset request is issued last, so templateId and myPool are already set if the
        /// callback fires during the call.
        /// </summary>
        public AssetControlledGameObject(int templateId, IAssetPool pool)
        {
            this.templateId = templateId;
            myPool = pool;

            AssetManager.Instance.GetGameObject(templateId, this);
        }

        #endregion constructors

        #region interface

        public virtual void Despawn()
        {
            myPool.DespawnObject(this);
        }

        #endregion interface

        #region internal

        /// <summary>
        /// Parks the object under the pool parent at the origin and deactivates it; called on
        /// despawn and when the first asset arrives, so a fresh asset always starts despawned.
        /// </summary>
        internal void Reset()
        {
            gameObject.transform.parent = myPool.PoolParent;
            gameObject.transform.position = Vector3.zero;
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.SetActiveRecursively(false);
        }

        #endregion internal

        #region protected interface

        /// <summary>
        /// Assumes the asset has already arrived; gameObject is null before the first changeAsset.
        /// </summary>
        protected internal virtual void Spawn(Vector3 position, Transform parent)
        {
            gameObject.transform.parent = parent;
            gameObject.transform.position = position;
            gameObject.SetActiveRecursively(true);
        }

        /// <summary>
        /// Clearing myPool marks this instance as disposed, so assets delivered afterwards are
        /// destroyed in changeAsset instead of being kept.
        /// </summary>
        protected internal virtual void Dispose()
        {
            Object.Destroy(gameObject);
            myPool = null;
        }

        #endregion protected interface

        #region IAssetObserver

        /// <summary>
        /// Callback to accept an asynchronuously loaded asset.
        /// </summary>
        public virtual void changeAsset(int key, Object go)
        {
            // check wether we need this asset at all?
            if (myPool != null)
            {
                // A null asset leaves any previously loaded gameObject untouched.
                if (go == null)
                {
                    DebugLog.DebugLog.Warn("Warning: Asset request for ID " + key + " returned a null object.");
                    return;
                }

                // check, whether the key matches the asset template id we requested
                if (key == templateId)
                {
                    // The direct cast assumes assets for this key are GameObjects; any other
                    // Object type throws here.
                    GameObject loadedObject = (GameObject)go;

                    // test, wheter the gameobject was loaded already for this instance and destroy that, if it was
                    if (gameObject)
                    {
                        // asset change may happen, e.g., because streamed asset change from temporal to final solution
                        // use new asset
                        GameObject oldObject = gameObject;
                        // The field is replaced before the copy, so ChangeGo reads state from
                        // oldObject and writes it onto the new asset.
                        gameObject = loadedObject;

                        // copy properties
                        ChangeGo(oldObject, gameObject);

                        // destroy old asset
                        Object.Destroy(oldObject);
                    }
                    else
                    {
                        // use new asset
                        gameObject = loadedObject;

                        //The first instance of the asset controlled object will be instantiated some time later than its asset (because of async load)
                        //so we need to reset its properties
                        Reset();
                    }
                }
            }
            else
            {
                // The pool is gone, so nobody would own this asset; it is destroyed to avoid
                // leaking it into the scene.
                Object.Destroy(go);
            }
        }

        /// <summary>
        /// Carries parent, pose, velocity and active state over, so a replaced asset continues
        /// where the old one was.
        /// </summary>
        private void ChangeGo(GameObject oldObject, GameObject newObject)
        {
            newObject.transform.parent = oldObject.transform.parent;
            newObject.transform.position = oldObject.transform.position;
            newObject.transform.rotation = oldObject.transform.rotation;
            // Velocity is copied only when both objects have a rigidbody.
            if (newObject.rigidbody != null && oldObject.rigidbody != null)
            {
                newObject.rigidbody.velocity = oldObject.rigidbody.velocity;
            }
            newObject.SetActiveRecursively(oldObject.active);
        }

        #endregion IAssetObserver
    }
}
