/*
 * Snapshots a few visual values across a GameObject hierarchy and later writes them back. The
 * protected RecordSettings walks every child, inactive ones included. It wraps each
 * ParticleEmitter, ParticleSystem and Light in a cache object that copies its sizes or intensity
 * when built, and files it under the owning object's name in maSettings. The protected
 * RevertSettings walks every Transform and lets each entry stored under that transform's name
 * restore its value. Recording must happen before reverting, or nothing is restored.
 */
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Assets
{
    /// <summary>
    /// The public overloads take the pooled object type and are left to subclasses; the protected
    /// GameObject overloads hold the shared record and restore logic.
    /// </summary>
    public abstract class AbstractAssetPoolCacheData<T> where T : IAssetControlledObject
    {
        #region constructors

        protected AbstractAssetPoolCacheData()
        {
        }

        #endregion constructors

        #region interface

        public abstract bool RecordSettings(T targetAsset);

        public abstract bool RevertSettings(T targetAsset);

        #endregion interface

        #region protected interface

        protected virtual bool RecordSettings(GameObject targetAsset)
        {
            // Passing true includes inactive children, so values are captured even on deactivated
            // objects.
            ParticleEmitter[] particleEmitters = targetAsset.GetComponentsInChildren<ParticleEmitter>(true);
            ParticleSystem[] allparticleSystems = targetAsset.GetComponentsInChildren<ParticleSystem>(true);
            Light[] allLights = targetAsset.GetComponentsInChildren<Light>(true);

            foreach (ParticleEmitter particleEmitter in particleEmitters)
            {
                ParticleEmitterCacheData cacheData = new ParticleEmitterCacheData(particleEmitter);

                // Entries are keyed by object name, so objects that share a name share one list; a
                // repeated call appends further entries rather than replacing earlier ones.
                if (!maSettings.ContainsKey(particleEmitter.transform.name))
                    maSettings.Add(particleEmitter.transform.name, new List<ICacheData>());

                maSettings[particleEmitter.gameObject.name].Add(cacheData);
            }

            foreach (ParticleSystem ps in allparticleSystems)
            {
                ParticleSystemCacheData cacheData = new ParticleSystemCacheData(ps);
                if (!maSettings.ContainsKey(ps.transform.name))
                    maSettings.Add(ps.transform.name, new List<ICacheData>());

                maSettings[ps.transform.name].Add(cacheData);
            }

            foreach (Light l in allLights)
            {
                LightCacheData cacheData = new LightCacheData(l);

                if (!maSettings.ContainsKey(l.gameObject.name))
                    maSettings.Add(l.transform.name, new List<ICacheData>());

                maSettings[l.transform.name].Add(cacheData);
            }

            // Always returns true; no failure is reported.
            return true;
        }

        protected virtual bool RevertSettings(GameObject targetAsset)
        {
            // Includes inactive transforms, matching the recording pass.
            Transform[] loopObjects = targetAsset.GetComponentsInChildren<Transform>(true);
            foreach (Transform g in loopObjects)
            {
                // Only transforms whose name was recorded are touched. A transform with several
                // entries, e.g. one Light and one ParticleSystem on the same object, receives each
                // of them, and each entry looks up its own component type.
                if (maSettings.ContainsKey(g.name))
                {
                    foreach (ICacheData cacheData in maSettings[g.name])
                    {
                        cacheData.RevertSettings(g);
                    }
                }
            }
            return true;
        }

        #endregion protected interface

        #region members

        /// <summary>
        /// Maps an object name to the cache entries recorded for objects with that name; shared
        /// with subclasses.
        /// </summary>
        protected Dictionary<string, List<ICacheData>> maSettings = new Dictionary<string, List<ICacheData>>();

        #region particle emitter cache

        /// <summary>
        /// Remembers an emitter's minimum and maximum particle size.
        /// </summary>
        protected class ParticleEmitterCacheData : AbstractCacheData<ParticleEmitter>
        {
            private float mfCachedMinSize;
            private float mfCachedMaxSize;

            public ParticleEmitterCacheData(ParticleEmitter component)
            {
                // The snapshot is taken at construction, so an entry holds the values from the
                // moment it was created.
                RecordSettings(component);
            }

            public override void RecordSettings(ParticleEmitter component)
            {
                mfCachedMinSize = component.minSize;
                mfCachedMaxSize = component.maxSize;
            }

            /// <summary>
            /// Unlike the other cache types, this logs a warning when the transform is null or has
            /// no ParticleEmitter.
            /// </summary>
            public override void RevertSettings(Transform transform)
            {
                if (transform != null)
                {
                    ParticleEmitter comp = transform.GetComponent<ParticleEmitter>();
                    if (comp != null)
                    {
                        comp.minSize = mfCachedMinSize;
                        comp.maxSize = mfCachedMaxSize;
                        return;
                    }
                }

                DebugLog.DebugLog.Warn("ParticleEmitterCacheData - RevertSettings: gameObject or component null");
            }
        }

        #endregion

        #region ParticleSystemCacheData

        /// <summary>
        /// Remembers a particle system's start size.
        /// </summary>
        protected class ParticleSystemCacheData : AbstractCacheData<ParticleSystem>
        {
            private float mfCachedStartSize;

            public ParticleSystemCacheData(ParticleSystem component)
            {
                RecordSettings(component);
            }

            public override void RecordSettings(ParticleSystem component)
            {
                mfCachedStartSize = component.startSize;
            }

            /// <summary>
            /// A named transform without a ParticleSystem is skipped.
            /// </summary>
            public override void RevertSettings(Transform transform)
            {
                if (transform != null)
                {
                    ParticleSystem comp = transform.GetComponent<ParticleSystem>();
                    if (comp != null)
                        comp.startSize = mfCachedStartSize;
                }
            }
        }

        #endregion

        #region LightCacheData

        /// <summary>
        /// Remembers a light's intensity. For example, a light recorded at 1.5 and later dimmed to
        /// 0.2 is set back to 1.5 on revert.
        /// </summary>
        protected class LightCacheData : AbstractCacheData<Light>
        {
            private float mfCachedIntensity;

            public LightCacheData(Light component)
            {
                RecordSettings(component);
            }

            public override void RecordSettings(Light component)
            {
                mfCachedIntensity = component.intensity;
            }

            /// <summary>
            /// A named transform without a Light is skipped.
            /// </summary>
            public override void RevertSettings(Transform transform)
            {
                if (transform != null)
                {
                    Light comp = transform.GetComponent<Light>();
                    if (comp != null)
                        comp.intensity = mfCachedIntensity;
                }
            }
        }

        #endregion

        #endregion
    }
}
