// Stand-in for the maker's force engine: it keeps the objects and the state that the calls set and
// answers from it. It does not step time; ReportCollision stands in for the physics step's report.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Nd.VLab.ForceEngine
{
    public class ForceEngineMgr
    {
        public static ForceEngineMgr Instance { get; } = new ForceEngineMgr();

        private readonly Dictionary<string, ForceObject> _objects = new Dictionary<string, ForceObject>();
        private readonly HashSet<(string, string)> _ignoredPairs = new HashSet<(string, string)>();
        private int _lastId;

        public string EnginePath { get; private set; }

        public bool IsSimulating { get; private set; }

        public void Init(string path)
        {
            EnginePath = path;
        }

        /// <summary>
        /// One ForceObject per GameObject, with a rigidbody holding the mass and the static flag;
        /// its Path is the GameObject's path under root ("" without root).
        /// </summary>
        public ForceObject AddForceObject(ulong entityID, GameObject go, float mass, bool isStatic, GameObject root)
        {
            var obj = GetForceObjectByGameObject(go);
            if (go == null || obj != null)
            {
                return obj;
            }
            var path = "";
            for (var t = go.transform; root != null && t != null && t != root.transform; t = t.parent)
            {
                path = path == "" ? t.gameObject.name : t.gameObject.name + "/" + path;
            }
            obj = new ForceObject((++_lastId).ToString(), entityID, go, path);
            var rigidbody = obj.AddComponent<UnityRigidbodyComponent>();
            rigidbody.Mass = mass;
            rigidbody.IsStatic = isStatic;
            _objects[obj.ObjectId] = obj;
            return obj;
        }

        public ForceObject GetForceObject(string objectId)
        {
            ForceObject obj = null;
            if (objectId != null)
            {
                _objects.TryGetValue(objectId, out obj);
            }
            return obj;
        }

        public ForceObject GetForceObjectByGameObject(GameObject go)
        {
            return _objects.Values.FirstOrDefault(o => o.UnityObject == go);
        }

        public bool RemoveForceObject(string objectId)
        {
            return objectId != null && _objects.Remove(objectId);
        }

        public bool IgnoreObjectCollision(ForceObject obj1, ForceObject obj2, bool ignore)
        {
            if (obj1 == null || obj2 == null)
            {
                return false;
            }
            if (ignore)
            {
                _ignoredPairs.Add(Pair(obj1, obj2));
            }
            else
            {
                _ignoredPairs.Remove(Pair(obj1, obj2));
            }
            return true;
        }

        public void StartSimulation()
        {
            IsSimulating = true;
        }

        public void StopSimulation()
        {
            IsSimulating = false;
        }

        /// <summary>
        /// What the physics step reports when two objects touch: while the simulation runs, both
        /// are enabled and the pair is not ignored, each rigidbody raises its collision event and
        /// each collider calls its friction callbacks with the other's velocity less its own.
        /// </summary>
        public bool ReportCollision(ForceObject obj1, ForceObject obj2, int eventType)
        {
            if (!IsSimulating || obj1 == null || obj2 == null || !obj1.Enabled || !obj2.Enabled || _ignoredPairs.Contains(Pair(obj1, obj2)))
            {
                return false;
            }
            obj1.GetComponent<UnityRigidbodyComponent>()?.RaiseCollision(obj2, eventType);
            obj2.GetComponent<UnityRigidbodyComponent>()?.RaiseCollision(obj1, eventType);
            var relative = Velocity(obj2) - Velocity(obj1);
            obj1.GetComponent<UnityColliderComponent>()?.RaiseFriction(relative);
            obj2.GetComponent<UnityColliderComponent>()?.RaiseFriction(relative * -1);
            return true;
        }

        private static Vector3 Velocity(ForceObject obj)
        {
            return obj.GetComponent<UnityRigidbodyComponent>()?.GetVelocity() ?? Vector3.zero;
        }

        private static (string, string) Pair(ForceObject obj1, ForceObject obj2)
        {
            return string.CompareOrdinal(obj1.ObjectId, obj2.ObjectId) < 0 ? (obj1.ObjectId, obj2.ObjectId) : (obj2.ObjectId, obj1.ObjectId);
        }
    }

    public class ForceObject
    {
        private readonly Dictionary<Type, BasePhysicsComponent> _components = new Dictionary<Type, BasePhysicsComponent>();

        internal ForceObject(string objectId, ulong entityID, GameObject unityObject, string path)
        {
            ObjectId = objectId;
            EntityID = entityID;
            UnityObject = unityObject;
            Path = path;
        }

        public string ObjectId { get; }
        public ulong EntityID { get; }
        public GameObject UnityObject { get; }
        public string Name => UnityObject.name;
        public string Path { get; }
        public bool Enabled { get; private set; } = true;

        public void SetEnable(bool enable)
        {
            Enabled = enable;
        }

        /// <summary>
        /// The object's T, made on the first call.
        /// </summary>
        public T AddComponent<T>() where T : BasePhysicsComponent, new()
        {
            var component = GetComponent<T>();
            if (component == null)
            {
                component = new T { forceObject = this };
                _components[typeof(T)] = component;
            }
            return component;
        }

        public T GetComponent<T>() where T : BasePhysicsComponent
        {
            _components.TryGetValue(typeof(T), out var component);
            return (T)component;
        }
    }

    public class BasePhysicsComponent
    {
        public ForceObject forceObject { get; internal set; }

        /// <summary>
        /// Finds a node under the object's GameObject; "" is the object itself.
        /// </summary>
        internal Transform Find(string path)
        {
            return forceObject.UnityObject.transform.Find(path);
        }
    }

    public class CollisionEventData
    {
        public ForceObject ColliderSelf { get; set; }
        public ForceObject CollideTarget { get; set; }
        public int EventType { get; set; }
    }

    public class ForceMagnetMgr
    {
        public static ForceMagnetMgr Instance { get; } = new ForceMagnetMgr();

        private readonly Dictionary<string, bool> _magnets = new Dictionary<string, bool>();
        internal readonly Dictionary<string, bool> irons = new Dictionary<string, bool>();

        public void AddMagnetObject(string objectId, bool isStatic)
        {
            _magnets[objectId] = isStatic;
        }

        public void AddIronObject(string objectId, bool isStatic)
        {
            irons[objectId] = isStatic;
        }
    }

    public enum AxisType
    {
        Axis_X,
        Axis_Y,
        Axis_Z
    }

    [Flags]
    public enum ForceType
    {
        Gravity = 1,
        Constant = 2
    }

    public enum FrictionMaterialType
    {
    }

    public enum BounceMaterialType
    {
    }

    public interface IPulleyGroupComponent
    {
    }
}
