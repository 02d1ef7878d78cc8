/*
 * Gives Lua scripts control over forces and velocities applied to force-engine objects by
 * forwarding each call to an IForceAction. That action is resolved lazily from the Autofac
 * container. Every method checks that the action exists and otherwise returns a neutral value: an
 * empty string where a force id is expected, false elsewhere. Constant forces follow an add,
 * update and remove cycle keyed by the string id that AddConstantForce returns. Several operations
 * also have an overload without a child path that passes only the force, frame flag or id.
 */
using AgentAttributeInCSharp;
using UnityEngine;
using AgentSystem;
using Autofac;
using ASEVLabForceEngine;
using NLua;

namespace AgentSystemExtension
{
    /// <summary>
    /// 力引擎作用力Agent组件
    /// </summary>
    public class AgentComponent_Force : AgentComponent_ForceEngineBaseComponent<IForceAction>
    {
        /// <summary>
        /// Cache for the resolved action. While it stays null, each read of action tries resolution
        /// again and logs the failure.
        /// </summary>
        private IForceAction _action;
        protected override IForceAction action
        {
            get
            {
                if (_action == null)
                {
                    _action = Autofac.DependencyInjection.Container.Resolve<IForceAction>();
                    if (_action == null)
                    {
                        ASETool.ColoredLogger.LogError(UnityEngine.Color.red, "IForceAction Resolve Failed!!!");
                    }
                    // Assigned after the null check, so a failed resolve also leaves _baseAction
                    // null for the base class.
                    _baseAction = _action;
                }
                return _action;
            }
        }
              
        #region API for Lua

        /// <summary>
        /// 向物体添加恒定力
        /// </summary>
        /// <param name="child_path">子对象路径（为空使用根节点）</param>
        /// <param name="force">力的大小</param>
        /// <param name="isGlobal">是否为全局坐标系</param>
        /// <returns>标识码</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public string AddConstantForce(string child_path, Vector3 force, bool isGlobal = false)
        {
            if (action != null)
            {
                // The returned string is the id the caller keeps in order to update or remove this
                // force later through UpdateConstantForce or RemoveConstantForce.
                return action.AddConstantForce(child_path, force, isGlobal);
            }
            // An empty id means no force was added because the action could not be resolved.
            return "";
        }


        /// <summary>
        /// 移除物体的恒定力
        /// </summary>
        /// <param name="child_path">子对象路径（为空使用根节点）</param>
        /// <param name="forceId">恒定力的ID</param>
        /// <returns>是否成功移除</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool RemoveConstantForce(string child_path, string forceId)
        {
            if (action != null)
            {
                return action.RemoveConstantForce(child_path, forceId);
            }
            return false;
        }



        /// <summary>
        /// 更新物体的恒定力
        /// </summary>
        /// <param name="child_path">子对象路径（为空使用根节点）</param>
        /// <param name="forceId">恒定力的ID</param>
        /// <param name="force">新的力的大小</param>
        /// <returns>是否成功更新</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool UpdateConstantForce(string child_path, string forceId, Vector3 force)
        {
            if (action != null)
            {
                // The force is identified by the id that AddConstantForce returned, and the new
                // vector replaces it. The action's return value is passed back as the result.
                return action.UpdateConstantForce(child_path, forceId, force);
            }
            return false;
        }
        

        /// <summary>
        /// 向物体添加瞬时力
        /// </summary>
        /// <param name="child_path">子对象路径（为空使用根节点）</param>
        /// <param name="force">力的大小</param>
        /// <param name="isGlobal">是否为全局坐标系</param>
        /// <returns>是否成功添加</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool AddInstantForce(string child_path, Vector3 force, bool isGlobal = false)
        {
            // Instant forces return only a success flag and no id, so this component offers no way
            // to update or remove them afterwards.
            if (action != null)
            {
                return action.AddInstantForce(child_path, force, isGlobal);
            }
            return false;
        }

        /// <summary>
        /// 设置初始速度
        /// </summary>
        /// <param name="child_path">子对象路径（为空使用根节点）</param>
        /// <param name="velocity">速度值。单位m/s</param>
        /// <param name="isGlobal">是否为全局坐标系</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool SetInitVelocity(string child_path,Vector3 velocity, bool isGlobal = false)
        {
            if (action != null)
            {
                // isGlobal defaults to false, so the velocity is not treated as global unless the
                // caller passes true.
                return action.SetInitVelocity(child_path, velocity, isGlobal);
            }
            return false;
        }

        /// <summary>
        /// 向物体添加恒定力（3.8以下）
        /// </summary>
        /// <param name="force">力的大小</param>
        /// <param name="isGlobal">是否为全局坐标系</param>
        /// <returns>标识码</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public string AddConstantForce(Vector3 force, bool isGlobal = false)
        {
            if (action != null)
            {
                // This overload passes only the force and frame flag, with no child path, so the
                // action alone picks the target. An empty string again means there was no action.
                return action.AddConstantForce(force, isGlobal);
            }
            return "";
        }


        /// <summary>
        /// 移除物体的恒定力（3.8以下）
        /// </summary>
        /// <param name="forceId">恒定力的ID</param>
        /// <returns>是否成功移除</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool RemoveConstantForce(string forceId)
        {
            if (action != null)
            {
                // Counterpart of the child-path-free AddConstantForce; it takes just the id that
                // overload returned.
                return action.RemoveConstantForce(forceId);
            }
            return false;
        }



        /// <summary>
        /// 向物体添加瞬时力（3.8以下）
        /// </summary>
        /// <param name="force">力的大小</param>
        /// <param name="isGlobal">是否为全局坐标系</param>
        /// <returns>是否成功添加</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool AddInstantForce(Vector3 force, bool isGlobal = false)
        {
            if (action != null)
            {
                // Child-path-free form of AddInstantForce, returning false when no action is
                // available.
                return action.AddInstantForce(force, isGlobal);
            }
            return false;
        }

        #endregion API for Lua
      
    }
}
