/*
 * Holds every loaded data map record in an ID-keyed table plus a per-type index of IDs, and leaves
 * logging, assembly choice and raw asset reading to subclasses. A loader fills it through
 * AddAssetDataMapping, and callers then look records up by template ID, object name or type.
 * Subclasses must create both dictionaries before anything is added, because the base constructor
 * leaves them null.
 */
using System;
using System.Collections.Generic;

namespace LORVOLIA.GameIndependent.Shared.DataMapping
{
    public abstract class AssetMapper
    {        
        public abstract System.Reflection.Assembly GetDatamapAssembly();

        public abstract void Log(string line);

        public abstract void LogWarning(string line);

        public abstract void LogError(string line);

        public abstract byte[] GetDataMapAssetData(string resName);

        public Dictionary<int, IDataMap> GetDataMappings() { return m_aDataMappings; }

        public Dictionary<System.Type, List<int>> GetQuickLookupList() { return m_aQuickLookUp; }

        public IDataMap GetAssetDataMappingForID(int id) 
        { 
            if (m_aDataMappings.ContainsKey(id))
            {
                return m_aDataMappings[id];
            }
            return null; 
        }

        /// <summary>
        /// T is an IDataMap subclass, so the as-cast gives null both for a missing ID and for a
        /// record of another type.
        /// </summary>
        public T GetAssetDataMappingForID<T>(int id) where T : IDataMap
        {
            return GetAssetDataMappingForID(id) as T; 
        }

        /// <summary>
        /// Scans every record and compares GetObjectName, and the first match in dictionary order
        /// wins. An empty name returns null at once, and a null name throws on the Length check.
        /// </summary>
        public IDataMap GetAssetDataMapForName(string sName)
        {
            if (sName.Length == 0)
            {
                return null;
            }

            foreach (IDataMap res in m_aDataMappings.Values)
            {
                if (res.GetObjectName() == sName)
                    return res;
            }
            return null;
        }

        /// <summary>
        /// Builds a new list from the type index, so T can be a record's concrete type or its
        /// direct base type. An unknown T gives an empty list.
        /// </summary>
        public List<T> GetAllDataMapsForType<T>() where T : IDataMap
        {
            List<T> map = new List<T>();
            if (m_aQuickLookUp.ContainsKey(typeof(T)))
            {
                List<int> lookUp = m_aQuickLookUp[typeof(T)];
                foreach (int id in lookUp)
                {
                    map.Add((T)m_aDataMappings[id]);
                }
            }
            return map;
        }

        public void AddAssetDataMapping(IDataMap map)
        {
            System.Type t = map.GetType();

            // A repeated template ID replaces the stored record, but its ID is appended to the
            // type lists again.
            m_aDataMappings[map.GetTemplateID()] = map;

            if (!m_aQuickLookUp.ContainsKey(t))
            {
                m_aQuickLookUp[t] = new List<int>();
            }

            m_aQuickLookUp[t].Add(map.GetTemplateID());

            // Only the immediate base is indexed. For Foo_DataMap deriving from Weapon, the ID
            // lands under Foo_DataMap and Weapon, but not under Weapon's own base.
            System.Type baseType = t.BaseType;
            if (!m_aQuickLookUp.ContainsKey(baseType))
            {
                m_aQuickLookUp[baseType] = new List<int>();
            }
            m_aQuickLookUp[baseType].Add(map.GetTemplateID());
        }

        public virtual void AppendFromDirectory(string path)
        {
        }

        protected AssetMapper()
        {
        }       

        protected Dictionary<int, IDataMap> m_aDataMappings;
        protected Dictionary<System.Type, List<int>> m_aQuickLookUp;
    }
}
