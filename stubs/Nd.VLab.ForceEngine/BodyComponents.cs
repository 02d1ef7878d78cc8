// Stand-in for the force engine's body components: rigidbody, forces, colliders, motion, magnet
// and iron. They keep what the calls set and compute the readings from it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Nd.VLab.ForceEngine
{
    public class UnityRigidbodyComponent : BasePhysicsComponent
    {
        private Vector3 _centerOfMass;
        internal Vector3 velocity;

        public float Mass { get; set; }
        public bool EnableGravity { get; set; } = true;
        public bool IsStatic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public event Action<CollisionEventData> CollisionEvent;

        public void SetCenterOfMass(Vector3 centerOfMass)
        {
            _centerOfMass = centerOfMass;
        }

        public void ResetCenterOfMass()
        {
            _centerOfMass = Vector3.zero;
        }

        public Vector3 GetCenterOfMass()
        {
            return _centerOfMass;
        }

        public Vector3 GetVelocity()
        {
            return velocity;
        }

        /// <summary>
        /// Gravity when it is on and the body is not static, then each constant force.
        /// </summary>
        private IEnumerable<(ForceType type, Vector3 force)> Forces()
        {
            if (EnableGravity && !IsStatic)
            {
                yield return (ForceType.Gravity, new Vector3(0, -9.81f * Mass, 0));
            }
            var forces = forceObject.GetComponent<UnityForceComponent>();
            if (forces != null)
            {
                foreach (var force in forces.constantForces.Values)
                {
                    yield return (ForceType.Constant, force);
                }
            }
        }

        public Vector3[] GetForces()
        {
            return Forces().Select(f => f.force).ToArray();
        }

        public Vector3 GetFinalForceByType(ForceType type)
        {
            var sum = Vector3.zero;
            foreach (var f in Forces().Where(f => (f.type & type) != 0))
            {
                sum += f.force;
            }
            return sum;
        }

        public Vector3 GetFinalForce()
        {
            return GetFinalForceByType(ForceType.Gravity | ForceType.Constant);
        }

        internal void RaiseCollision(ForceObject target, int eventType)
        {
            CollisionEvent?.Invoke(new CollisionEventData { ColliderSelf = forceObject, CollideTarget = target, EventType = eventType });
        }
    }

    public class UnityForceComponent : BasePhysicsComponent
    {
        internal readonly Dictionary<string, Vector3> constantForces = new Dictionary<string, Vector3>();
        private int _lastId;

        private UnityRigidbodyComponent Rigidbody => forceObject.GetComponent<UnityRigidbodyComponent>();

        public string AddConstantForce(Vector3 force, bool isGlobal)
        {
            var forceId = (++_lastId).ToString();
            constantForces[forceId] = force;
            return forceId;
        }

        public bool UpdateConstantForce(string forceId, Vector3 force)
        {
            if (forceId == null || !constantForces.ContainsKey(forceId))
            {
                return false;
            }
            constantForces[forceId] = force;
            return true;
        }

        public bool RemoveConstantForce(string forceId)
        {
            return forceId != null && constantForces.Remove(forceId);
        }

        /// <summary>
        /// Adds force / Mass to the rigidbody's velocity.
        /// </summary>
        public bool AddInstantForce(Vector3 force, bool isGlobal)
        {
            if (Rigidbody == null)
            {
                return false;
            }
            Rigidbody.velocity += force / Rigidbody.Mass;
            return true;
        }

        public bool SetInitVelocity(Vector3 velocity, bool isGlobal)
        {
            if (Rigidbody == null)
            {
                return false;
            }
            Rigidbody.velocity = velocity;
            return true;
        }
    }

    public class UnityColliderComponent : BasePhysicsComponent
    {
        private class Collider
        {
            public FrictionMaterialType friction;
            public BounceMaterialType bounce;
            public bool isTrigger;
            public bool enabled = true;
            public bool unityFriction;
        }

        private readonly Dictionary<Transform, Collider> _colliders = new Dictionary<Transform, Collider>();
        private Action<int, Vector3> _frictionCallBacks;

        private Collider Get(Transform node)
        {
            if (!_colliders.TryGetValue(node, out var collider))
            {
                _colliders[node] = collider = new Collider();
            }
            return collider;
        }

        /// <summary>
        /// Applies set to the collider at path; false when the path is not found.
        /// </summary>
        private bool Set(string colliderPath, Action<Collider> set)
        {
            var node = Find(colliderPath);
            if (node == null)
            {
                return false;
            }
            set(Get(node));
            return true;
        }

        public bool SetFrictionMaterialType(string colliderPath, FrictionMaterialType type)
        {
            return Set(colliderPath, c => c.friction = type);
        }

        public bool SetBounceMaterialType(string colliderPath, BounceMaterialType type)
        {
            return Set(colliderPath, c => c.bounce = type);
        }

        public bool SetColliderIsTrigger(string colliderPath, bool isTrigger)
        {
            return Set(colliderPath, c => c.isTrigger = isTrigger);
        }

        public void EnableUnityFriction(string colliderPath, bool enable)
        {
            Set(colliderPath, c => c.unityFriction = enable);
        }

        public bool SetColliderEnable(string colliderPath, bool enable, bool recursive)
        {
            var node = Find(colliderPath);
            if (node == null)
            {
                return false;
            }
            SetEnable(node, enable, recursive);
            return true;
        }

        private void SetEnable(Transform node, bool enable, bool recursive)
        {
            Get(node).enabled = enable;
            if (recursive)
            {
                node.children.ForEach(c => SetEnable(c, enable, true));
            }
        }

        public void RegisterFrictionCallBack(Action<int, Vector3> callback)
        {
            _frictionCallBacks += callback;
        }

        internal void RaiseFriction(Vector3 relativeVelocity)
        {
            _frictionCallBacks?.Invoke((int)Get(Find("")).friction, relativeVelocity);
        }
    }

    public class UnityMotionComponent : BasePhysicsComponent
    {
        public Vector3 Velocity { get; private set; }
        public Vector3 Acceleration { get; private set; }
        public bool IsMoving { get; private set; }

        public bool StartMotion(Vector3 vel, Vector3 acc)
        {
            Velocity = vel;
            Acceleration = acc;
            IsMoving = true;
            return true;
        }

        public bool SetMotion(Vector3 vel, Vector3 acc)
        {
            return StartMotion(vel, acc);
        }

        /// <summary>
        /// Only while moving.
        /// </summary>
        public bool ChangeMotion(Vector3 vel, Vector3 acc)
        {
            return IsMoving && StartMotion(vel, acc);
        }

        public bool StopMotion()
        {
            Velocity = Acceleration = Vector3.zero;
            IsMoving = false;
            return true;
        }

        public bool MoveToPosition(Vector3 position)
        {
            forceObject.UnityObject.transform.position = position;
            return true;
        }
    }

    public class UnityMagnetComponent : BasePhysicsComponent
    {
        public float BMagnitude { get; set; }
        public float KCoefficient { get; set; }
        public float SSuperficialArea { get; set; }
        public float OuterRadius { get; set; } = -1;
        public bool Attract { get; set; } = true;

        /// <summary>
        /// K * B * S towards each enabled iron of the magnet manager within OuterRadius (negative:
        /// no limit), summed; reversed when not attracting.
        /// </summary>
        public Vector3 GetCurrentMagneticForce
        {
            get
            {
                var sum = Vector3.zero;
                var self = forceObject.UnityObject.transform.position;
                foreach (var ironId in ForceMagnetMgr.Instance.irons.Keys)
                {
                    var iron = ForceEngineMgr.Instance.GetForceObject(ironId);
                    if (iron?.GetComponent<UnityIronComponent>()?.Enable != true)
                    {
                        continue;
                    }
                    var line = iron.UnityObject.transform.position - self;
                    if (OuterRadius < 0 || line.magnitude <= OuterRadius)
                    {
                        sum += line.normalized * (KCoefficient * BMagnitude * SSuperficialArea);
                    }
                }
                return Attract ? sum : sum * -1;
            }
        }
    }

    public class UnityIronComponent : BasePhysicsComponent
    {
        public bool Enable { get; set; } = true;
    }
}
