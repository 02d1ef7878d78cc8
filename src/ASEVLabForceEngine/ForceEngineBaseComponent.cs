/*
 * Base for the per-entity action classes: it ties an action to one force object from
 * ForceEngineMgr and adds a physics component of type T to it, which subclasses then drive through
 * forceComponent. A bind can go by object id, by the entity's own GameObject, or by a child path
 * under it. Each bind stores what it found in forceObj and returns true only when the component
 * was added. GetForceComponentByPath and GetForceComponentById reach the T component of other
 * force objects but never add one.
 */
using Nd.VLab.ForceEngine;
using ASETool.SR;
using System;
using ASETool;

namespace ASEVLabForceEngine
{
    public abstract class ForceEngineBaseComponent<T> : SRBaseBindEntity, IForceEngineBaseComponent where T : BasePhysicsComponent, new()
    {
        protected T forceComponent;
        protected ForceObject forceObj;
        protected ForceEngineMgr engine = ForceEngineMgr.Instance;

        public virtual bool BindForceObject(string objectId)
        {
            var obj = engine.GetForceObject(objectId);
            // forceObj is overwritten even when the lookup fails, while forceComponent keeps any
            // earlier value.
            forceObj = obj;
            if (obj != null)
            {
                forceComponent = obj.AddComponent<T>();
                if (forceComponent != null)
                {
                    return true;
                }
            }
            return false;
        }
        public override bool Bind(UInt64 entityID)
        {
            base.Bind(entityID);
            var obj = engine.GetForceObjectByGameObject(this.GO);
            forceObj = obj;
            if (obj != null)
            {
                forceComponent = obj.AddComponent<T>();
                if (forceComponent != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool Bind(ulong entityId, string child_path)
        {
            base.Bind(entityId);
            var childObj = this.GO.transform.Find(child_path);
            if (childObj != null)
            {
                var obj = engine.GetForceObjectByGameObject(childObj.gameObject);
                forceObj = obj;
                if (obj != null)
                {
                    forceComponent = obj.AddComponent<T>();
                    if (forceComponent != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected T GetForceComponentByPath(string child_path)
        {
            // Requires an earlier successful bind, since forceObj is used without a null check;
            // child_path is relative to the bound GameObject.
            var go = forceObj.UnityObject;
            if (go == null)
            {
                return null;
            }
            var child = go.transform.Find(child_path);
            if (child != null)
            {
                var _obj = engine.GetForceObjectByGameObject(child.gameObject);
                if (_obj != null)
                {
                    // GetComponent, not AddComponent: a child force object that never had T added
                    // yields null.
                    return _obj.GetComponent<T>();
                }
            }
            else
            {
                return null;
            }
            return null;
        }
        protected T GetForceComponentById(string objectId)
        {
            var _obj = engine.GetForceObject(objectId);
            if (_obj != null)
            {
                return _obj.GetComponent<T>();
            }
            return null;
        }
    }
}
