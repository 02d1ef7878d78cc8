/*
 * Adapts bound force-engine components to the rope, magnet, spring and rigidbody action
 * interfaces, for callers that work with string object ids and child paths. Each class takes
 * forceComponent, engine and the binding logic from ForceEngineBaseComponent, so a Bind or
 * BindForceObject call has to succeed before the other methods have anything to act on. A call
 * runs from an interface method, through a path or id lookup that resolves the target component or
 * ForceObject, and into the component. Results come back as bool success flags, or as values with
 * fallbacks when a lookup fails. The rope methods log and bail out when nothing is bound; the
 * other classes use the bound component or lookup results directly.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;
using Nd.VLab.ForceEngine;
using Autofac;
using ASETool;




namespace ASEVLabForceEngine
{ 
    /// <summary>
    /// Every public method first checks forceComponent; when it is unset, it logs the same error
    /// and returns false, or just returns for the void methods, so the action must be bound before
    /// use.
    /// </summary>
    [Autofac.Register( Singleton=false)]
    public class RopeLinkAction : ForceEngineBaseComponent<UnityRopeLinkComponent>, IRopeLinkAction
    {

        /// <summary>
        /// The six arguments are forwarded unchanged and in the same order; true only reports that
        /// a component was bound, not anything about the rope it builds.
        /// </summary>
        public bool InitRope(string _startpath, string _endpath, string _body, string _matpath, float _maxLength, float _radius)
        {
            if (forceComponent == null)
            { 
                Debug.LogError("RopeLinkAction未绑定对象"); 
                return false; 
            }

            forceComponent.InitRope(
                _startpath,                  // 起始物体ID
                _endpath,                  // 终止节点ID
                _body, // 载体模型路径
                _matpath,             // 材料路径
                _maxLength,                            // 最大长度
                _radius  // 半径
            );

            return true;
        }

        public bool SetRopeRadius(float value)
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象"); 
                return false;
            }


            // No range check is made here; zero or negative radii are passed through as given, and
            // the same holds for SetRopeLength below.
            forceComponent.SetRopeRadius(value);
            return true;
        }



        public bool SetRopeLength(float value)
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象");
                return false;
            }


            forceComponent.SetRopeLength(value);
            return true;
        }

        public void SetColliderTrigger(bool value)
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象");
                return;
            }


            forceComponent.SetColliderTrigger(value);
        }

        public bool DeleteRope()
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象");
                return false;
            }


            forceComponent.DeleteRope();
            return true;
        }
        /// <summary>
        /// The start and end nodes have separate break and connect methods, so each end of the rope
        /// is attached and detached on its own.
        /// </summary>
        public bool StartNodeBreakConnection()
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象");
                return false;
            }


            forceComponent.StartNodeBreakConnection();
            return true;
        }

        public bool EndNodeBreakConnection()
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象");
                return false;
            }


            forceComponent.EndNodeBreakConnection();
            return true;
        }

        /// <summary>
        /// Resolves a target node and the ForceObject that owns it, then hands the caller's
        /// _connectPoint over unchanged. An empty targetChildPath selects the object's root
        /// transform; any other value is searched below it with Transform.Find. The ForceObject
        /// passed on is the one the engine maps to that node's GameObject, which can differ from
        /// the one found by id. A null targetObjectId throws at the ToString call before any
        /// lookup.
        /// </summary>
        public bool StartNodeConnectTarget(string targetObjectId, string targetChildPath, Vector3 _connectPoint)
        {
            if (forceComponent == null)
            { 
                Debug.LogError("RopeLinkAction未绑定对象"); 
                return false; 
            } 
             
            // An unknown id leaves child null, so the call fails below.
            ForceObject obj = engine.GetForceObject(targetObjectId.ToString()); 
            Transform child = null; 
            // Only the exact empty string selects the root; a null path goes to the Find branch.
            if (targetChildPath == "")
            { 
                child = obj?.UnityObject.transform; 
            } 
            else 
            { 
                child = obj?.UnityObject.transform.Find(targetChildPath);
            } 

            if (child != null) 
            { 
                var forceObj = engine.GetForceObjectByGameObject(child.gameObject); 
                return forceComponent.StartNodeConnectTarget(forceObj, _connectPoint);
            } 
            Debug.LogError("can`t find targetObject" + targetObjectId);
            return false;
        }

        /// <summary>
        /// Mirrors the start-node overload for the rope's end node, except that a failed lookup
        /// returns false without writing a log entry.
        /// </summary>
        public bool EndNodeConnectTarget(string targetObjectId, string targetChildPath, Vector3 _connectPoint)
        {
            if (forceComponent == null) 
            { 
                Debug.LogError("RopeLinkAction未绑定对象"); 
                return false; 
            } 
             
            ForceObject obj = engine.GetForceObject(targetObjectId.ToString()); 
            Transform child = null; 
            if (targetChildPath == "") 
            { 
                child = obj?.UnityObject.transform; 
            } 
            else 
            { 
                child = obj?.UnityObject.transform.Find(targetChildPath);
            } 

            if (child != null) 
            { 
                var forceObj = engine.GetForceObjectByGameObject(child.gameObject); 
                return forceComponent.EndNodeConnectTarget(forceObj, _connectPoint); 
            } 
            return false; 
        }


        public void FreezeRope(bool freeze)
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象");
                return;
            }

            forceComponent.FreezeRope(freeze);

        }

        /// <summary>
        /// Derives the connect point from a marker node instead of taking it from the caller:
        /// InverseTransformPoint converts the node's world position into the target root's local
        /// space. For example, with the root at world (1, 0, 0), unrotated and unscaled, and the
        /// node at world (1, 2, 0), the point passed on is (0, 2, 0). Unlike the three-argument
        /// overload, the ForceObject passed on is always the one found by id, even when the node is
        /// a child.
        /// </summary>
        public bool StartNodeConnectTarget(string targetObjectId, string targetConnectPath)
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象");
                return false;
            }

            ForceObject targetForceObj = engine.GetForceObject(targetObjectId);
            // Checking UnityObject as well catches an entry whose GameObject has been destroyed,
            // because Unity's overloaded equality reports destroyed objects as null.
            if (targetForceObj == null || targetForceObj.UnityObject == null)
            {
                Debug.LogErrorFormat("未找到指定的力学对象，或者力学对象已销毁，ID:{0}", targetObjectId);
                return false;
            }

            //在指定的力学对象上按照指定的ConnectPath路径查找路径
            Transform parentTrans = targetForceObj.UnityObject.transform;
            Transform connectTrans = parentTrans;
            // A null or empty path keeps the root itself, so the connect point becomes the local
            // origin (0, 0, 0).
            if (!string.IsNullOrEmpty(targetConnectPath))
            {
                connectTrans = parentTrans.Find(targetConnectPath);
            }

            if (connectTrans == null)
            {
                Debug.LogErrorFormat("未找到指定的ConnectPath节点，path=\"{0}\"", targetConnectPath);
                return false;
            }

            //计算出ConnectTrans在Parent节点下面的相对坐标
            Vector3 connectPoint = parentTrans.InverseTransformPoint(connectTrans.position);

            return forceComponent.StartNodeConnectTarget(targetForceObj, connectPoint);
        }

        /// <summary>
        /// Same lookup and local-space conversion as the two-argument StartNodeConnectTarget,
        /// applied to the rope's end node.
        /// </summary>
        public bool EndNodeConnectTarget(string targetObjectId, string targetConnectPath)
        {
            if (forceComponent == null)
            {
                Debug.LogError("RopeLinkAction未绑定对象");
                return false;
            }

            ForceObject targetForceObj = engine.GetForceObject(targetObjectId);
            if (targetForceObj == null || targetForceObj.UnityObject == null)
            {
                Debug.LogErrorFormat("未找到指定的力学对象，或者力学对象已销毁，ID:{0}", targetObjectId);
                return false;
            }

            //在指定的力学对象上按照指定的ConnectPath路径查找路径
            Transform parentTrans = targetForceObj.UnityObject.transform;
            Transform connectTrans = parentTrans;
            if (!string.IsNullOrEmpty(targetConnectPath))
            {
                connectTrans = parentTrans.Find(targetConnectPath);
            }

            if (connectTrans == null)
            {
                Debug.LogErrorFormat("未找到指定的ConnectPath节点，path=\"{0}\"", targetConnectPath);
                return false;
            }

            //计算出ConnectTrans在Parent节点下面的相对坐标
            Vector3 connectPoint = parentTrans.InverseTransformPoint(connectTrans.position);

            return forceComponent.EndNodeConnectTarget(targetForceObj, connectPoint);
        }
    }



    /// <summary>
    /// Each method dereferences forceComponent directly, so a successful bind is a precondition for
    /// every call.
    /// </summary>
    [Autofac.Register(Singleton = false)]
    public class MagnetAction : ForceEngineBaseComponent<UnityMagnetComponent>, IMagnetAction
    {
        /// <summary>
        /// Writes the four values straight into the component's properties and always reports true;
        /// radius becomes the OuterRadius that GetOuterRadius reads back.
        /// </summary>
        public bool SetMagnet(float b, float k, float s, float radius)
        {
            forceComponent.BMagnitude = b;
            forceComponent.KCoefficient = k;
            forceComponent.SSuperficialArea = s;
            forceComponent.OuterRadius = radius;
            return true;
        }

        public Vector3 GetMagnetForce()
        {
            return forceComponent.GetCurrentMagneticForce;
        }

        public float GetOuterRadius()
        {
            return forceComponent.OuterRadius;
        }

        public void SetAttract(bool attract)
        {
            forceComponent.Attract = attract;
        }

        /// <summary>
        /// Registration with ForceMagnetMgr happens only after the base bind succeeds, because the
        /// static flag is read from the bound object's UnityRigidbodyComponent through
        /// forceComponent. The flag is copied as a bool at bind time, so this method does not pass
        /// later IsStatic changes on to the manager.
        /// </summary>
        public override bool BindForceObject(string objectId)
        {
            if (base.BindForceObject(objectId))
            {
                bool isStatic = forceComponent.forceObject.GetComponent<UnityRigidbodyComponent>().IsStatic;
                ForceMagnetMgr.Instance.AddMagnetObject(objectId, isStatic);
                return true;
            }
            return false;
        }
    }


    /// <summary>
    /// Methods that take selfChildPath treat the empty string as the bound component itself and
    /// otherwise look a component up with GetForceComponentByPath; a failed lookup yields false, -1
    /// or 0 depending on the method.
    /// </summary>
    [Autofac.Register(Singleton = false)]
    public class SpringLinkAction : ForceEngineBaseComponent<UnitySpringLinkComponent>, ISpringLinkAction
    {
        /// <summary>
        /// A non-empty selfChildPath is only checked for existence under the bound object; the
        /// break itself is always made on the bound component.
        /// </summary>
        public bool BreakConnection(string selfChildPath)
        {
            if (selfChildPath != "")
            {
                GameObject parent = forceObj.UnityObject;
                if (parent == null || parent.transform.Find(selfChildPath) == null)
                {
                    Debug.Log("selfChildPath路径不存在");
                    return false;
                } 
            }

            forceComponent.BreakConnection();
            return true;
        }

        /// <summary>
        /// The target is searched under the bound object's own transform, so a spring here connects
        /// to a node inside the same hierarchy. An empty targetChildPath is rejected because it
        /// would resolve to that object's root.
        /// </summary>
        public bool ConnectTarget(string selfChildPath, string targetChildPath)
        {
            if (selfChildPath != "")
            {
                GameObject parent = forceObj.UnityObject;
                if (parent == null || parent.transform.Find(selfChildPath) == null) { Debug.Log("selfChildPath路径不存在"); return false; } 
            }

            var selfForceObj = forceComponent.forceObject; 
            if (targetChildPath == "") { Debug.Log("该组件无法连接自身路径"); return false; } 
            Transform child = selfForceObj.UnityObject.transform.Find(targetChildPath); 
            if (child != null)
            {
                // The engine resolves the ForceObject registered for the child's GameObject, and
                // the component's connection result is returned as is.
                ForceObject force = engine.GetForceObjectByGameObject(child.gameObject); 
                return forceComponent.ConnectTarget(force);
            }
            Debug.Log("targetChildPath路径不存在"); 
            return false;
        }

        /// <summary>
        /// All four values are written before UpdateSpringAndLimit is called, so the component
        /// recomputes its spring and limits once from the complete set; springRatio is stored as
        /// Spring.
        /// </summary>
        public bool SetNaturalLength(string selfChildPath, float natureLength, float maxLength, float minLength, float springRatio)
        {
            UnitySpringLinkComponent component;
            if (selfChildPath == "")
            {
                component = forceComponent;
            }
            else
            {
                component = GetForceComponentByPath(selfChildPath);
            }

            if (component != null)
            {
                component.NaturalLength = natureLength;
                component.MaxLength = maxLength;
                component.MinLength = minLength;
                component.Spring = springRatio;
                component.UpdateSpringAndLimit();
                return true;
            }
            return false; 
        }

        /// <summary>
        /// Returns -1 when no component is found, while the force getters below return 0 in that
        /// case, so a 0 from those may mean either a missing component or a zero result.
        /// </summary>
        public double GetShapeChangeValue(string selfChildPath)
        {
            UnitySpringLinkComponent component;
            if (selfChildPath == "")
            {
                component = forceComponent;
            }
            else
            {
                component = GetForceComponentByPath(selfChildPath);
            }

            if (component != null)
            {
                return component.GetShapeChangeValue();
            }
            return -1;
        }

        public double GetShapeChangeForce(string selfChildPath)
        {
            UnitySpringLinkComponent component;
            if (selfChildPath == "")
            {
                component = forceComponent;
            }
            else
            {
                component = GetForceComponentByPath(selfChildPath);
            }

            if (component != null)
            {
                return component.GetShapeChangeForce();
            }
            return 0;
        }

        /// <summary>
        /// Registers on the bound component only; with no path parameter, components found by path
        /// get no callback through this method.
        /// </summary>
        public void RegisterShapeChangeCallBack(Action<double, double> callback)
        {
            forceComponent.RegisterShapeChangeCallBack(callback);
        }

        /// <summary>
        /// Maps AxisType X, Y and Z to 0, 1 and 2, and any other value to -1. The setter ignores
        /// numbers outside 0 to 2 and leaves the axis unchanged, so setting 3 and then reading
        /// returns the previous axis.
        /// </summary>
        public int Axis
        {
            get
            {
                switch (forceComponent.Axis)
                {
                    case AxisType.Axis_X:
                        return 0;
                    case AxisType.Axis_Y:
                        return 1;
                    case AxisType.Axis_Z:
                        return 2;
                    default:
                        return -1;
                }
            }

            set
            {
                switch (value)
                {
                    case 0:
                        forceComponent.Axis = AxisType.Axis_X;
                        break;
                    case 1:
                        forceComponent.Axis = AxisType.Axis_Y;
                        break;
                    case 2:
                        forceComponent.Axis = AxisType.Axis_Z;
                        break;
                }
            }
        }

        /// <summary>
        /// Unlike SetNaturalLength, this writes Spring without calling UpdateSpringAndLimit.
        /// </summary>
        public bool SetSpring(string selfChildPath, float spring)
        {
            UnitySpringLinkComponent component;
            if (selfChildPath == "")
            {
                component = forceComponent;
            }
            else
            {
                component = GetForceComponentByPath(selfChildPath);
            }

            if (component != null)
            {
                component.Spring = spring;
                return true;
            }
            return false;
        }

        public double GetTotalForce(string selfChildPath)
        {
            UnitySpringLinkComponent component;
            if (selfChildPath == "")
            {
                component = forceComponent;
            }
            else
            {
                component = GetForceComponentByPath(selfChildPath);
            }

            if (component != null)
            {
                return component.GetTotalForce();
            }
            return 0;
        }
    }


    /// <summary>
    /// Offers two styles of access: path-based methods resolve a component with
    /// GetForceComponentByPath and return a fallback when it is missing, while the properties and
    /// parameterless methods at the end act on the bound forceComponent directly.
    /// </summary>
    [Autofac.Register(Singleton = false)]
    public class UnityRigidbodyAction : ForceEngineBaseComponent<UnityRigidbodyComponent>, IRigidbodyAction
    {
        /// <summary>
        /// Converts the float mass to an int scaled by 1000 with rounding, so 2.5 becomes 2500 and
        /// 0.0004 becomes 0; a missing component also gives 0.
        /// </summary>
        public int GetMass(string child_path)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                return Mathf.RoundToInt(component.Mass * 1000);
            }
            return 0;
        }

        public bool SetMass(string child_path, int mass)
        {
            // Reverses the scaling of GetMass, so 2500 becomes 2.5, while 0 or any negative value
            // becomes 1 instead of being rejected. The result is false only when no component is
            // found.
            var m = mass > 0 ? mass / 1000f : 1;
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                component.Mass = m;
                return true;
            }
            return false;
        }

        public bool GetEnableGravity(string child_path)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                return component.EnableGravity;
            }
            return false;
        }

        public bool SetEnableGravity(string child_path, bool enable)
        {
            UnityRigidbodyComponent component;
            // Only this setter sends an empty path straight to the bound component; the other path
            // methods pass the empty string to GetForceComponentByPath.
            if (child_path == "")
            {
                component = forceComponent;
            }
            else
            {
                component = GetForceComponentByPath(child_path);
            }

            if (component != null)
            {
                component.EnableGravity = enable;
                return true;
            }
            return false;
        }

        public int GetConstraints(string child_path)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                // The RigidbodyConstraints flags come back as their integer value, so combined
                // flags appear as one bitwise-or'd number.
                return (int)component.constraints;
            }
            return 0;
        }

        public bool SetConstraints(string child_path, int constraints)
        {
            // The cast to the flags enum cannot throw, even for undefined values; any exception
            // from the lookup or the assignment is swallowed and reported as false, the same as a
            // missing component.
            try
            {
                var component = GetForceComponentByPath(child_path);
                if (component != null)
                {
                    component.constraints = (RigidbodyConstraints)constraints;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool GetIsStatic(string child_path)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                return component.IsStatic;
            }
            return false;
        }

        public bool SetIsStatic(string child_path, bool isStatic)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                component.IsStatic = isStatic;
                return true;
            }
            return false;
        }

        public bool ResetCenterOfMass(string child_path)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                component.ResetCenterOfMass();
                return true;
            }
            return false;
        }

        public Vector3 GetCenterOfMass(string child_path)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                return component.GetCenterOfMass();
            }
            // positiveInfinity marks a missing component, since Vector3.zero is a valid center of
            // mass.
            return Vector3.positiveInfinity;
        }

        public Vector3 GetFinalForce(string child_path, int type)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                // type is cast to ForceType without checking, so integers with no matching member
                // are still passed on.
                return component.GetFinalForceByType((ForceType)type);
            }
            return Vector3.zero;
        }

        public Vector3 GetVelocity(string child_path)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                return component.GetVelocity();
            }
            return Vector3.zero;
        }

        public bool RegisterCollisionCallBackByPath(string child_path, Action<CollisionEventData> callback)
        {
            var component = GetForceComponentByPath(child_path);
            if (component != null)
            {
                // Subscriptions accumulate: registering the same callback twice makes it fire
                // twice, and nothing here removes it.
                component.CollisionEvent += callback;
                return true;
            }
            return false;
        }

        public bool RegisterCollisionCallBackById(string objectId, Action<CollisionEventData> callback)
        {
            // Looks the component up by force-object id instead of by child path.
            var component = GetForceComponentById(objectId);
            if (component != null)
            {
                component.CollisionEvent += callback;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike GetMass and SetMass, this property uses the bound component's unscaled float mass
        /// and applies no default for zero or negative values.
        /// </summary>
        public float Mass
        {
            get
            {
                return forceComponent.Mass;
            }
            set
            {
                forceComponent.Mass = value;
            }
        }

        public bool EnableGravity
        {
            get
            {
                return forceComponent.EnableGravity;
            }
            set
            {
                forceComponent.EnableGravity = value;
            }
        }

        public bool IsStatic
        {
            get
            {
                return forceComponent.IsStatic;
            }
            set
            {
                forceComponent.IsStatic = value;
            }
        }

        /// <summary>
        /// Gives the same integer view of RigidbodyConstraints as GetConstraints, but on the bound
        /// component and with no exception handling.
        /// </summary>
        public int constraints
        {
            get
            {
                return (int)forceComponent.constraints;
            }
            set
            {
                forceComponent.constraints = (RigidbodyConstraints)value;
            }
        }

        public void SetCenterOfMass(Vector3 cog)
        {
            forceComponent.SetCenterOfMass(cog);
        }

        public void ResetCenterOfMass()
        {
            forceComponent.ResetCenterOfMass();
        }

        public Vector3 GetCenterOfMass()
        {
            return forceComponent.GetCenterOfMass();
        }

        public Vector3 GetFinalForce()
        {
            return forceComponent.GetFinalForce();
        }

        public Vector3[] GetForces()
        {
            return forceComponent.GetForces();
        }

        public Vector3 GetVelocity()
        {
            return forceComponent.GetVelocity();
        }
    }

}
