/*
 * Exposes collider settings of the force engine to Lua. Each public method marked with
 * AgentAttriInFunction forwards its arguments to an IColliderAction. The action property resolves
 * that action from the shared Autofac container on first use and caches it. If resolution yields
 * null, the error is logged, and the setters here return false instead of calling through.
 * SetFrictionMaterialType adds argument checks and an exception guard before forwarding, while the
 * other methods pass values through unchanged and leave validation to the action.
 */
using System;
using AgentAttributeInCSharp;
using UnityEngine;
using System.Diagnostics;
using AgentSystem;
using Autofac;
using ASEVLabForceEngine;
using NLua;

namespace AgentSystemExtension
{
    /// <summary>
    /// 力引擎碰撞器Agent组件
    /// </summary>
    public class  AgentComponent_Collider:AgentComponent_ForceEngineBaseComponent<IColliderAction>
    {
        /// <summary>
        /// Cache of the resolved action. It stays null until the first read of action, and while
        /// resolution keeps returning null, each read tries again and logs again.
        /// </summary>
        private IColliderAction _action;
        protected override IColliderAction action
        {
            get {
                if (_action==null)
                {
                    _action = Autofac.DependencyInjection.Container.Resolve<IColliderAction>();
                    // Also stores the instance in the base class's _baseAction under the shared
                    // base interface type. This runs before the null check, so a failed resolve
                    // writes null there too.
                    _baseAction = _action;
                    if (_action == null)
                    {
                        ASETool.ColoredLogger.LogError(UnityEngine.Color.red, "IColliderAction Resolve Failed!!!");
                    }
                    
                }
                return _action;
            }            
        }
       
        #region API for Lua

        /// <summary>
        /// 设置碰撞体动态切线摩擦系数与静态切线摩擦系数（目前前端Agent未分作两个接口处理）
        /// </summary>
        /// <param name="child_path">子对象路径</param>
        /// <param name="collider_path">碰撞器路径</param>
        /// <param name="materialType">材质类型（0-7）</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool SetFrictionMaterialType(string child_path, string collider_path, int materialType)
        {
            try
            {
                // CheckType only rejects null. The two path strings can fail here, but the int
                // materialType is a value type and always passes. The logged position numbers 1 to
                // 3 therefore name which string was null.
                if (!CheckType(child_path, 1)) return false;
                if (!CheckType(collider_path, 2)) return false;
                if (!CheckType(materialType, 3)) return false;
                // Material types are the integers 0 to 7 inclusive. For example, 8 or -1 is logged
                // and rejected before the action is reached.
                if (materialType > 7 || materialType < 0)
                {
                    UnityEngine.Debug.LogError("材质类型不符合要求");
                    return false;
                }
                if (action != null)
                {
                    return action.SetFrictionMaterialType(child_path, collider_path, materialType);
                }
                return false;
            }
            catch (System.Exception ex)
            {
                // Any exception from the checks or the action is logged with its message and
                // turned into a false return, so the Lua caller never sees it thrown.
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 设置碰撞体弹性
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool SetBounceMaterialType(string child_path, string collider_path, int materialType)
        {
            if (action != null)
            {
                return action.SetBounceMaterialType(child_path, collider_path, materialType);
            }
            return false;
        }
        /// <summary>
        /// 设置碰撞体是否作为触发器使用
        /// </summary>
        /// <param name="isTrigger">true-设置为触发器，false-设置为碰撞器</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool SetColliderIsTrigger(string child_path, string collider_path, bool isTrigger)
        {
            if (action != null)
            {
                return action.SetColliderIsTrigger(child_path, collider_path, isTrigger);
            }
            return false;

        }       

        /// <summary>
        /// Unlike the other setters, this takes a single collider path and no child path. recursive
        /// defaults to false and is passed through as given.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool SetColliderEnable(string colliderPath,bool enable,bool recursive=false)
        {
            if (action != null)
            {
                return action.SetColliderEnable(colliderPath, enable, recursive);
            }
            return false;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public void RegisterFrictionCallBack(LuaFunction callback)
        {
            // Adapts the action's Action<int, Vector3> callback for Lua. Each friction event calls
            // the Lua function with the owner's insTable first, then the friction type and vector.
            // A null callback makes each event a no-op.
            Action<int ,Vector3 > onFrictionCallBack = (int frictionType, Vector3 frictionValue) =>
              {
                  callback?.Call(this.Owner.insTable, frictionType, frictionValue);
              };
            // action is used here without a null check, so if resolution failed, this call throws
            // NullReferenceException to the Lua caller.
            action.RegisterFrictionCallBack(onFrictionCallBack);
        }

        /// <summary>
        /// 设置是否使用Unity默认摩擦计算方式
        /// </summary>
        /// <param name="child_path">子对象路径（为空使用根节点）</param>
        /// <param name="collider_path">碰撞器路径</param>        
        /// <param name="isEnableUnityFriction">是否激活Unity默认摩擦计算方式(true-Unity计算摩擦力，false-计算离散碰撞采样点碰撞处摩擦力)</param>
        /// <returns>是否设置成功</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool EnableUnityFriction(string child_path, string collider_path,bool isEnableUnityFriction)
        {
            if (action != null)
            {
                return action.EnableUnityFriction(child_path, collider_path, isEnableUnityFriction);
            }
            return false;
        }

        #endregion API for Lua

        #region Helper

        /// <summary>
        /// Logs the 1-based argument position and returns false for null. Any non-null value,
        /// including every value-type argument, returns true.
        /// </summary>
        private bool CheckType<T>(T _v, int _i)
        {
            if (_v == null)
            {
                UnityEngine.Debug.Log("第" + _i + "个参数不符合规范！");
                return false;
            }
            return true;
        }

        #endregion
    }
}
