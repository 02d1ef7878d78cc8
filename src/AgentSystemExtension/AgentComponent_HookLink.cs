/*
 * Attaches a hook object to a target force-engine object from Lua, and detaches it again.
 * ConnectTarget gives each attachment point either as a child path plus a position vector or as a
 * child path plus an anchor path. BreakConnection undoes a link by the hook's own child path.
 * Calls go to an IHookLinkAction resolved lazily from the Autofac container. LockRotation exposes
 * that action's rotation lock as a property carrying AgentAttriInProperty with isreplicate set.
 */
using System;
using AgentAttributeInCSharp;
using UnityEngine;
using System.Diagnostics;
using AgentSystem;
using Autofac;
using ASEVLabForceEngine;
using ASETool;

namespace AgentSystemExtension
{
    /// <summary>
    /// 力引擎挂钩连接Agent组件
    /// </summary>
    public class AgentComponent_HookLink : AgentComponent_ForceEngineBaseComponent<IHookLinkAction> {

        /// <summary>
        /// Cache for the resolved action. Resolution is retried on each read while it is null.
        /// </summary>
        private IHookLinkAction _action;
        protected override IHookLinkAction action
        {
            get {
                if (_action == null)
                {
                    _action = Autofac.DependencyInjection.Container.Resolve<IHookLinkAction>();
                    if (_action==null)
                    {
                        ASETool.ColoredLogger.LogError(UnityEngine.Color.red, "IHookAction Resolve Failed!!!");
                    }
                    _baseAction = _action;
                }
                return _action;
            }
        }

        #region API for Lua
        /// <summary>
        /// 使挂钩物体连接目标物体
        /// </summary>
        /// <param name="targetObjectId">作用力物体ID</param>
        /// <param name="targetChildPath">作用力对象挂接点路径</param>
        /// <param name="targetPosition">作用力对象挂接点位置坐标（为(0,0,0)不添加位置信息）</param>
        /// <param name="selfChildPath">挂钩物体挂接点路径</param>
        /// <param name="selfPosition">挂钩物体挂接点位置坐标（为(0,0,0)不添加位置信息）</param>
        /// <returns>是否成功挂接</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool ConnectTarget(string targetObjectId, string targetChildPath,Vector3 targetPosition, string selfChildPath,Vector3 selfPosition)
        {
            try
            {
                // Only the three strings can fail here. The Vector3 arguments are structs, so
                // their checks always pass, and a zero vector goes to the action unchanged.
                if (!CheckType(targetObjectId, 1)) return false;
                if (!CheckType(targetChildPath, 2)) return false;
                if (!CheckType(targetPosition, 3)) return false;
                if (!CheckType(selfChildPath, 4)) return false;
                if (!CheckType(selfPosition, 5)) return false;
                if (action != null)
                {
                    return action.ConnectTarget(targetObjectId, targetChildPath, targetPosition, selfChildPath, selfPosition);
                }
                return false;
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// 使挂钩物体连接目标物体
        /// </summary>
        /// <param name="targetObjectId">作用力物体ID</param>
        /// <param name="targetChildPath">作用力对象挂接点路径</param>
        /// <param name="targetAnchorPath">作用力对象挂接位置路径（为""则挂接目标物体中心）</param>
        /// <param name="selfChildPath">挂钩物体挂接点路径</param>
        /// <param name="selfAnchorPath">挂钩物体挂接位置路径（为""则挂接挂钩物体中心）</param>
        /// <returns>是否成功挂接</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool ConnectTarget(string targetObjectId, string targetChildPath, string targetAnchorPath, string selfChildPath, string selfAnchorPath)
        {
            // This overload does no null checks and no exception handling. Its arguments and any
            // exception go straight to the action, and false is returned only when the action is
            // unavailable.
            if (action != null)
            {
                return action.ConnectTarget(targetObjectId, targetChildPath, targetAnchorPath, selfChildPath, selfAnchorPath);
            }
            return false;
        }
        /// <summary>
        /// 解除挂钩连接
        /// </summary>
        /// <param name="selfChildPath">挂钩物体挂接路径</param>
        /// <returns>是否解除连接成功</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool BreakConnection(string selfChildPath)
        {
            try
            {
                // A null child path is logged as position 1 and rejected; otherwise the path goes
                // to the action as given.
                if (!CheckType(selfChildPath, 1)) return false;
                if (action != null)
                {
                    return action.BreakConnection(selfChildPath);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// 锁定挂钩物体姿态属性
        /// </summary>
        [AgentAttriInProperty(isreplicate = true)]
        public bool LockRotation
        {
            get
            {
                // Both accessors use action with no null check, so reading or writing after a
                // failed resolve throws instead of returning a default.
                return action.LockRotation;
            }
            set
            {
                action.LockRotation = value;
            }
        }

        #endregion API for Lua

        #region Helper

        /// <summary>
        /// Logs the 1-based position of a null argument and returns false. Any non-null or
        /// value-type argument returns true.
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
