/*
 * Base for per-component snapshots: record values from a component, restore them onto a transform.
 */
using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Assets
{
    public abstract class AbstractCacheData<T> : ICacheData
    {
        public abstract void RecordSettings(T component);

        public abstract void RevertSettings(Transform transform);
    }
}
