/*
 * Exposes rigidbody settings and readings to Lua by forwarding to an IRigidbodyAction that is
 * resolved lazily and cached. One set of methods takes a child_path and forwards without any
 * checks; a second set takes no path, guards against a missing action and then returns large
 * sentinel values. The replicated properties also forward, with Mass converted between the
 * action's float and an int scaled by 1000. Collision events are bridged to Lua by wrapping a
 * LuaFunction in a CollisionEventData handler registered for a child path.
 */
using UnityEngine;
using ASETool;
using System;
using AgentAttributeInCSharp;
using Autofac;
using ASEVLabForceEngine;
using Nd.VLab.ForceEngine;
using NLua;

namespace AgentSystemExtension
{
    /// <summary>
    /// 刚体组件
    /// </summary>
    public class AgentComponent_Rigidbody : AgentComponent_ForceEngineBaseComponent<IRigidbodyAction>
    {
        #region 非代理属性

        private IRigidbodyAction _action;

        /// <summary>
        /// Resolves once and caches; a null result is logged and leaves _action null so the next
        /// access retries, while _baseAction always gets the same reference.
        /// </summary>
        protected override IRigidbodyAction action {
            get
            {
                if(_action == null)
                {
                    _action = DependencyInjection.Container.Resolve<IRigidbodyAction>();
                    if (_action == null)
                    {
                        ColoredLogger.LogError(Color.red, "IRigidbodyAction Resolve Failed!!!");
                    }
                    _baseAction = _action;
                }
                return _action;
            }
        }

        #endregion

        #region new
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public int GetMass(string child_path)
        {
            // The child_path methods in this region have no null guard on action and no argument
            // checks; results are the action's own.
            return action.GetMass(child_path);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetMass(string child_path,int mass)
        {
            return action.SetMass(child_path, mass);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool GetEnableGravity(string child_path)
        {
            return action.GetEnableGravity(child_path);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetEnableGravity(string child_path,bool enable)
        {
            return action.SetEnableGravity(child_path, enable);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool GetIsStatic(string child_path)
        {
            return action.GetIsStatic(child_path);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetIsStatic(string child_path,bool isStatic)
        {
            return action.SetIsStatic(child_path, isStatic);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public int GetConstraints(string child_path)
        {
            return action.GetConstraints(child_path);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetConstraints(string child_path,int constraints)
        {
            return action.SetConstraints(child_path,constraints);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool ResetCenterOfMass(string child_path)
        {
            return action.ResetCenterOfMass(child_path);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public Vector3 GetCenterOfMass(string child_path)
        {
            return action.GetCenterOfMass(child_path);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public Vector3 GetFinalForce(string child_path,int type = 65535)
        {
            return action.GetFinalForce(child_path,type);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public Vector3 GetVelocity(string child_path)
        {
            return action.GetVelocity(child_path);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public void RegisterCollisionCallBack(ulong entityId,string child_path, LuaFunction callback)
        {
            // Wraps the Lua callback so the force engine can raise it with a CollisionEventData;
            // the wrapper logs the event and then calls into Lua.
            Action<CollisionEventData> onComponentTriggerCallBack = (CollisionEventData ColEventData) => {

                ForceObject element = ColEventData.CollideTarget;

                ColoredLogger.LogDebug(Color.yellow, "{0} Id {1} RaiseEvent {2} Target {3} Id {4}",
                    ColEventData.ColliderSelf.Name, ColEventData.ColliderSelf.ObjectId,
                    ColEventData.EventType, ColEventData.CollideTarget.Name, ColEventData.CollideTarget.ObjectId);


                // The Lua function receives Owner.insTable first, then entityId, child_path, the
                // other object's EntityID and Path, and the event type; a null callback is skipped
                // by ?. after the log line.
                callback?.Call(Owner.insTable, entityId,child_path, element.EntityID, element.Path,ColEventData.EventType);
            };
            // Registration is keyed by child_path; entityId is only captured for passing back to
            // Lua.
            action.RegisterCollisionCallBackByPath(child_path, onComponentTriggerCallBack);
        }

        #endregion

        #region 代理属性

        [AgentAttriInProperty(isreplicate = true)]
        public int Mass { get {
                // Scales the action's float mass by 1000 and truncates to int; e.g. 2.5 reads as
                // 2500, and 0.0004 reads as 0.
                return (int)(action.Mass*1000);
            }
            set {
                // Reverses the scale: 2500 becomes 2.5. Zero or negative input is replaced by 1,
                // which reads back as 1000.
                float newValue = value / 1000f;
                if(value <= 0)
                {
                    newValue = 1;
                }
                action.Mass = newValue;
            } }

        [AgentAttriInProperty(isreplicate = true)]
        public bool EnableGravity { get { return action.EnableGravity; } set { action.EnableGravity = value; } }

        [AgentAttriInProperty(isreplicate = true)]
        public bool IsStatic { get { return action.IsStatic; } set { action.IsStatic = value; } }

        /// <summary>
        /// Passed through as an int in both directions; its meaning is whatever the action gives
        /// it.
        /// </summary>
        [AgentAttriInProperty(isreplicate = true)]
        public int constraints { get { return action.constraints; } set { action.constraints = value; } }

        #endregion

        #region 代理方法

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public void SetCenterOfMass(Vector3 cog)
        {
            // Does nothing when no action is available, so the caller gets no error.
            if (action != null)
            {
                action.SetCenterOfMass(cog);
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public void ResetCenterOfMass()
        {
            if (action != null)
            {
                action.ResetCenterOfMass();
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public Vector3 GetCenterOfMass()
        {
            if (action != null)
            {
                return action.GetCenterOfMass();
            }

            // Sentinel when no action exists: 1,000,000 on every axis.
            return Vector3.one * 1000000;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public Vector3 GetFinalForce()
        {
            if (action != null)
            {
                return action.GetFinalForce();
            }

            // Sentinel of 10^10 on every axis when no action exists.
            return Vector3.one * Mathf.Pow(10, 10);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public Vector3[] GetForces()
        {
            if (action != null)
            {
                return action.GetForces();
            }

            // Returns a one-element array holding the same 10^10 sentinel rather than an empty
            // array.
            return new[] { Vector3.one * Mathf.Pow(10, 10) };
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public Vector3 GetVelocity()
        {
            if (action != null)
            {
                return action.GetVelocity();
            }

            return Vector3.one * Mathf.Pow(10, 10);
        }

        #endregion
    }
}
