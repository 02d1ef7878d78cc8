// Stand-in for the force engine's link components: spring, hook, rope, lever (GangGan) and pulley
// group. They keep what the calls set; only the spring computes a reading. Nothing is simulated.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Nd.VLab.ForceEngine
{
    public class UnitySpringLinkComponent : BasePhysicsComponent
    {
        private ForceObject _target;
        private Action<double, double> _shapeChangeCallBacks;

        public float NaturalLength { get; set; }
        public float MaxLength { get; set; } = float.MaxValue;
        public float MinLength { get; set; }
        public float Spring { get; set; }
        public AxisType Axis { get; set; }

        public bool ConnectTarget(ForceObject target)
        {
            if (target == null)
            {
                return false;
            }
            _target = target;
            ShapeChanged();
            return true;
        }

        public void BreakConnection()
        {
            _target = null;
            ShapeChanged();
        }

        public void UpdateSpringAndLimit()
        {
            ShapeChanged();
        }

        /// <summary>
        /// Distance to the target held within [MinLength, MaxLength], less the natural length; 0
        /// when not connected.
        /// </summary>
        public double GetShapeChangeValue()
        {
            if (_target == null)
            {
                return 0;
            }
            var length = (_target.UnityObject.transform.position - forceObject.UnityObject.transform.position).magnitude;
            return Math.Min(Math.Max(length, MinLength), MaxLength) - NaturalLength;
        }

        public double GetShapeChangeForce()
        {
            return Spring * GetShapeChangeValue();
        }

        public double GetTotalForce()
        {
            return GetShapeChangeForce();
        }

        public void RegisterShapeChangeCallBack(Action<double, double> callback)
        {
            _shapeChangeCallBacks += callback;
        }

        private void ShapeChanged()
        {
            _shapeChangeCallBacks?.Invoke(GetShapeChangeValue(), GetShapeChangeForce());
        }
    }

    public class UnityHookLinkComponent : BasePhysicsComponent
    {
        public ForceObject Target { get; private set; }
        public Vector3 TargetPoint { get; private set; }
        public Vector3 SelfPoint { get; private set; }
        public bool LockRotation { get; set; }

        public bool ConnectTarget(ForceObject target, Vector3 targetPoint, Vector3 selfPoint)
        {
            if (target == null)
            {
                return false;
            }
            Target = target;
            TargetPoint = targetPoint;
            SelfPoint = selfPoint;
            return true;
        }

        public void BreakConnection()
        {
            Target = null;
        }
    }

    public class UnityRopeLinkComponent : BasePhysicsComponent
    {
        public string[] Paths { get; private set; }
        public float MaxLength { get; private set; }
        public float Radius { get; private set; }
        public float Length { get; private set; }
        public bool IsTrigger { get; private set; }
        public bool Frozen { get; private set; }
        public ForceObject StartTarget { get; private set; }
        public Vector3 StartPoint { get; private set; }
        public ForceObject EndTarget { get; private set; }
        public Vector3 EndPoint { get; private set; }

        /// <summary>
        /// Keeps the start, end, body and material paths, the maximum length and the radius.
        /// </summary>
        public void InitRope(string startPath, string endPath, string body, string matPath, float maxLength, float radius)
        {
            Paths = new[] { startPath, endPath, body, matPath };
            MaxLength = maxLength;
            Radius = radius;
        }

        public void SetRopeRadius(float radius)
        {
            Radius = radius;
        }

        public void SetRopeLength(float length)
        {
            Length = length;
        }

        public void SetColliderTrigger(bool isTrigger)
        {
            IsTrigger = isTrigger;
        }

        public void DeleteRope()
        {
            Paths = null;
            StartTarget = EndTarget = null;
        }

        public void FreezeRope(bool freeze)
        {
            Frozen = freeze;
        }

        public bool StartNodeConnectTarget(ForceObject target, Vector3 point)
        {
            if (target == null)
            {
                return false;
            }
            StartTarget = target;
            StartPoint = point;
            return true;
        }

        public bool EndNodeConnectTarget(ForceObject target, Vector3 point)
        {
            if (target == null)
            {
                return false;
            }
            EndTarget = target;
            EndPoint = point;
            return true;
        }

        public void StartNodeBreakConnection()
        {
            StartTarget = null;
        }

        public void EndNodeBreakConnection()
        {
            EndTarget = null;
        }
    }

    public class UnityGangGanLinkComponent : BasePhysicsComponent
    {
        private readonly Dictionary<string, (float distance, int type)> _links = new Dictionary<string, (float, int)>();

        public Transform GangGan { get; private set; }
        public string RotationDirect { get; private set; }
        public float LimitRotationAngleType1 { get; private set; }
        public float LimitRotationAngleType2 { get; private set; }
        public float Distance { get; private set; }

        public void InitGangGan(Transform gangGan, string rotationDirect, float limit1, float limit2, float distance)
        {
            GangGan = gangGan;
            RotationDirect = rotationDirect;
            LimitRotationAngleType1 = limit1;
            LimitRotationAngleType2 = limit2;
            Distance = distance;
        }

        public bool AddLinkForceObject(float distance, ForceObject linkObject, int objectType)
        {
            if (linkObject == null || _links.ContainsKey(linkObject.ObjectId))
            {
                return false;
            }
            _links[linkObject.ObjectId] = (distance, objectType);
            return true;
        }

        public bool RemoveLinkForceObject(string objectId)
        {
            return objectId != null && _links.Remove(objectId);
        }
    }

    public class PulleyGroupComponent : BasePhysicsComponent, IPulleyGroupComponent
    {
        private readonly Dictionary<string, (Transform node, int axis)> _pulleys = new Dictionary<string, (Transform, int)>();
        private readonly HashSet<string> _dynamicGroup = new HashSet<string>();
        private readonly HashSet<string> _staticGroup = new HashSet<string>();
        private readonly Dictionary<string, (Transform node, int axis)> _boundParts = new Dictionary<string, (Transform, int)>();
        private readonly Dictionary<string, (string pulleyId, int dir)> _connectedPulleys = new Dictionary<string, (string, int)>();
        private readonly Dictionary<string, int> _lineRopes = new Dictionary<string, int>();
        private int _effectiveLineNumber = 1;
        private float _trayMass;

        public (string matPath, float radius) RopeDefault { get; private set; }
        public bool DragObject { get; private set; }
        public float MaxMoveDis { get; private set; }
        public int GroupType { get; private set; }

        public bool CreatePulley(string pulleyId, string transformPath, int rotateAxis)
        {
            return !_pulleys.ContainsKey(pulleyId) && PutPulley(pulleyId, transformPath, rotateAxis);
        }

        public bool BindPulleyTransform(string pulleyId, string transformPath, int rotateAxis)
        {
            return _pulleys.ContainsKey(pulleyId) && PutPulley(pulleyId, transformPath, rotateAxis);
        }

        private bool PutPulley(string pulleyId, string transformPath, int rotateAxis)
        {
            var node = Find(transformPath);
            if (node != null)
            {
                _pulleys[pulleyId] = (node, rotateAxis);
            }
            return node != null;
        }

        public bool DeletePulley(string pulleyId)
        {
            _dynamicGroup.Remove(pulleyId);
            _staticGroup.Remove(pulleyId);
            return _pulleys.Remove(pulleyId);
        }

        public bool PutPulleyIntoDynamicGroup(string pulleyId)
        {
            return _pulleys.ContainsKey(pulleyId) && _dynamicGroup.Add(pulleyId);
        }

        public bool PutPulleyIntoStaticGroup(string pulleyId)
        {
            return _pulleys.ContainsKey(pulleyId) && _staticGroup.Add(pulleyId);
        }

        public bool RemovePulleyFromDynamicGroup(string pulleyId)
        {
            return _dynamicGroup.Remove(pulleyId);
        }

        public bool RemovePulleyFromStaticGroup(string pulleyId)
        {
            return _staticGroup.Remove(pulleyId);
        }

        public bool BindDynamicGroupTransform(string transformPath, int moveAxis)
        {
            return BindPart("dynamic group", transformPath, moveAxis);
        }

        public bool BindHandleTransform(string transformPath, int moveAxis)
        {
            return BindPart("handle", transformPath, moveAxis);
        }

        public bool BindTrayTransform(string transformPath, int moveAxis)
        {
            return BindPart("tray", transformPath, moveAxis);
        }

        private bool BindPart(string part, string transformPath, int axis)
        {
            var node = Find(transformPath);
            if (node != null)
            {
                _boundParts[part] = (node, axis);
            }
            return node != null;
        }

        public bool SetHandleConnectPulley(string pulleyId, int dir)
        {
            return ConnectPulley("handle", pulleyId, dir);
        }

        public bool SetTrayConnectPulley(string pulleyId, int dir)
        {
            return ConnectPulley("tray", pulleyId, dir);
        }

        private bool ConnectPulley(string part, string pulleyId, int dir)
        {
            if (!_pulleys.ContainsKey(pulleyId))
            {
                return false;
            }
            _connectedPulleys[part] = (pulleyId, dir);
            return true;
        }

        /// <summary>
        /// False when the start, end or (given) pulley path is not found under the object.
        /// </summary>
        public bool InitLineRope(string ropeId, string startPath, string endPath, string body, string pulleyPath, int type)
        {
            if (Find(startPath) == null || Find(endPath) == null || (!string.IsNullOrEmpty(pulleyPath) && Find(pulleyPath) == null))
            {
                return false;
            }
            _lineRopes[ropeId] = type;
            return true;
        }

        public bool RopeDefaultSetting(string matPath, float radius)
        {
            RopeDefault = (matPath, radius);
            return true;
        }

        public bool DeleteRope(string ropeId)
        {
            return _lineRopes.Remove(ropeId);
        }

        public void SetEffectiveLineNumber(int effectiveLineNumber)
        {
            _effectiveLineNumber = effectiveLineNumber;
        }

        public void ChangePulleyGroupType(int type)
        {
            GroupType = type;
        }

        public void SetTrayMass(float mass)
        {
            _trayMass = mass;
        }

        /// <summary>
        /// tray mass * 9.81 / effective line number.
        /// </summary>
        public float GetHandleForceValue()
        {
            return _trayMass * 9.81f / _effectiveLineNumber;
        }

        public void SetDragObject(bool drag)
        {
            DragObject = drag;
        }

        public bool SetMaxMoveDis(float dis)
        {
            MaxMoveDis = dis;
            return true;
        }
    }
}
