/*
 * Abstract base for the force-engine Lua components, giving each of them the same bind operations
 * over its own action type T. Subclasses supply action, and the Bind methods here call through it,
 * so they use whichever action the subclass resolved.
 */
using AgentAttributeInCSharp;
using UnityEngine;
using AgentSystem;
using ASEVLabForceEngine;

namespace AgentSystemExtension
{
    /// <summary>
    /// 力引擎Agent组件基类
    /// </summary>
    public abstract class AgentComponent_ForceEngineBaseComponent<T> : AgentSystem.AgentComponentBase where T : IForceEngineBaseComponent
    {
        /// <summary>
        /// Set by subclasses when they resolve action, holding the same instance typed as the
        /// shared base interface.
        /// </summary>
        protected IForceEngineBaseComponent _baseAction;
        protected abstract T action { get; }

        #region API for Lua

        /// <summary>
        /// 添加操作对象
        /// </summary>
        /// <param name="objectId">力引擎物体ID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool BindForceObject(string objectId)
        {
            // action?. yields a nullable bool. Comparing it with true maps both a missing action
            // and a false result to false.
            return action?.BindForceObject(objectId) == true;
        }
        /// <summary>
        /// 添加操作对象
        /// </summary>
        /// <param name="entityID">模型ID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool Bind(ulong entityID)
        {
            return action?.Bind(entityID) == true;
        }
        /// <summary>
        /// 添加操作对象
        /// </summary>
        /// <param name="entityID">模型ID</param>
        /// <param name="child_path">子对象路径</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool Bind(ulong entityID, string child_path)
        {
            return action?.Bind(entityID, child_path) == true;
        }

        #endregion API for Lua

    }
}
