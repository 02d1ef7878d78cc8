/*
 * Exposes a rope between two attachment points to Lua by forwarding each call to an
 * IRopeLinkAction resolved lazily and cached. Every method checks that the action exists and
 * returns false, or does nothing for the void FreezeRope, when it does not; argument values are
 * not checked here. The start and end nodes have matching pairs of calls: two connect overloads,
 * one taking an explicit connection point and one taking a connect path, and a break call that
 * detaches that end.
 */
using AgentAttributeInCSharp;
using ASEVLabForceEngine;
using Autofac;
using ASETool;
using UnityEngine;

namespace AgentSystemExtension
{
    /// <summary>
    /// 绳索组件
    /// </summary>
    public class AgentComponent_RopeLink : AgentComponent_ForceEngineBaseComponent<IRopeLinkAction>
    {
        #region 非代理属性

        private IRopeLinkAction _action;

        /// <summary>
        /// Resolves once and caches; a null result is logged, leaves _action null for a retry on
        /// the next access, and is copied into _baseAction either way.
        /// </summary>
        protected override IRopeLinkAction action
        {
            get
            {
                if (_action == null)
                {
                    _action = DependencyInjection.Container.Resolve<IRopeLinkAction>();
                    if (_action == null)
                    {
                        ColoredLogger.LogError(Color.red, "IRopeLinkAction Resolve Failed!!!");
                    }
                    _baseAction = _action;
                }
                return _action;
            }
        }

        #endregion
        #region new

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool InitRope(string _startpath, string _endpath, string _body, string _matpath, float _maxLength, float _radius)
        {
            // All six arguments go to the action unchecked; paths, lengths and radius are
            // validated, if at all, by the action.
            return action == null ? false : action.InitRope(_startpath, _endpath, _body, _matpath, _maxLength, _radius);
        }

        /// <summary>
        /// 修改绳子半径
        /// </summary>
        /// <param name="value"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetRopeRadius(float value)
        {
            // Returns false only when no action exists; otherwise the action's own result.
            return action == null ? false : action.SetRopeRadius(value);
        }

        /// <summary>
        /// 修改绳子长度
        /// </summary>
        /// <param name="value"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetRopeLength(float value)
        {
            return action == null ? false : action.SetRopeLength(value);
        }

        /// <summary>
        /// 删除绳子
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool DeleteRope()
        {
            // Deletes the rope held by this component's action; no id is needed here.
            return action == null ? false : action.DeleteRope();
        }

        /// <summary>
        /// 起始端点连接对象
        /// </summary>
        /// <param name="targetObjectId"></param>
        /// <param name="targetChildPath"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool StartNodeConnectTarget(string targetObjectId, string targetChildPath,Vector3 _connectPoint)
        {
            // Overload with an explicit point: the target is named by object id and child path,
            // and _connectPoint gives where on it the start node attaches.
            if (action != null)
            {
                return action.StartNodeConnectTarget(targetObjectId, targetChildPath, _connectPoint);
            }

            return false;
        }

        /// <summary>
        /// 起始端点连接对象
        /// </summary>
        /// <param name="targetObjectId"></param>
        /// <param name="targetConnectPath"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool StartNodeConnectTarget(string targetObjectId,string targetConnectPath)
        {
            // Overload without a point: the second string is a connect path, leaving where to
            // attach to the action.
            if (action != null)
            {
                return action.StartNodeConnectTarget(targetObjectId, targetConnectPath);
            }

            return false;
        }

        /// <summary>
        /// 起始端点断开连接
        /// </summary>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool StartNodeBreakConnection()
        {
            // Detaches only the start node; the end node's connection is untouched.
            if (action != null)
            {
                return action.StartNodeBreakConnection();
            }

            return false;
        }

        /// <summary>
        /// 末端端点连接对象
        /// </summary>
        /// <param name="targetObjectId"></param>
        /// <param name="targetChildPath"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool EndNodeConnectTarget(string targetObjectId, string targetChildPath, Vector3 _connectPoint)
        {
            if (action != null)
            {
                // Same as the start-node overload with a point, applied to the rope's end node.
                return action.EndNodeConnectTarget(targetObjectId, targetChildPath, _connectPoint);
            }

            return false;
        }


        /// <summary>
        /// 末端端点连接对象
        /// </summary>
        /// <param name="targetObjectId"></param>
        /// <param name="targetConnectPath"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool EndNodeConnectTarget(string targetObjectId, string targetConnectPath)
        {
            if (action != null)
            {
                // Same as the start-node path overload, applied to the end node.
                return action.EndNodeConnectTarget(targetObjectId, targetConnectPath);
            }

            return false;
        }

        /// <summary>
        /// 末端端点断开连接
        /// </summary>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool EndNodeBreakConnection()
        {
            if (action != null)
            {
                // Detaches only the end node, mirroring StartNodeBreakConnection.
                return action.EndNodeBreakConnection();
            }

            return false;
        }

        /// <summary>
        /// 对绳索的物理状态进行冻结 disable the rigidbody
        /// </summary>
        /// <param name="freeze">开关</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public void FreezeRope(bool freeze)
        {
            // Void, so a missing action is silent; the flag is forwarded to the action for both
            // freezing and unfreezing.
            if(action != null)
            {
                action.FreezeRope(freeze);
            }
        }
        #endregion

    }
}
