/*
 * Base for every loaded record. The loader sets Data, GetTemplateID gives the mapper key, and
 * GetObjectName feeds name lookups, so types that do not override it all answer DefaultObject.
 */
using System;

namespace LORVOLIA.GameIndependent.Shared.DataMapping
{
    [Serializable]
    public abstract class IDataMap
    {
        public BinaryDataMap Data;
        public abstract int GetTemplateID();
        public virtual String GetObjectName()
        {
            return "DefaultObject";
        }
        public virtual String GetBundleName()
        {
            return "DefaultBundle";
        }
        public virtual String GetDefaultObject()
        {
            return "DefaultObject";
        }
        public virtual String GetLV()
        {
            return "LV_DEFAULT_OBJECT";
        }
    }
}
