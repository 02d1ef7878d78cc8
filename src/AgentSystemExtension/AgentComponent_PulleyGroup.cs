/*
 * Exposes a pulley-group simulation to Lua scripts as a thin checking layer over an
 * IPulleyGroupAction. Most Lua-visible methods first check their arguments, log an error and
 * return false (or just return, for void methods) when one is bad, and otherwise forward the call
 * unchanged. The action is resolved from the Autofac container on first use of the action
 * property, cached in _action and also handed to the base class through _baseAction. The component
 * keeps no simulation state of its own: pulleys, ropes, the handle and the tray are named by
 * string ids and transform paths that the action interprets.
 */
using AgentAttributeInCSharp;
using Autofac;
using ASETool;
using ASEVLabForceEngine;
using UnityEngine;
using Nd.VLab.ForceEngine;

namespace AgentSystemExtension
{
    /// <summary>
    /// Lua-facing component for a pulley group whose members are created, bound to transforms and
    /// moved between the dynamic and static groups by pulley id.
    /// </summary>
    public class AgentComponent_PulleyGroup : AgentComponent_ForceEngineBaseComponent<IPulleyGroupAction>
    {
        #region Base Info
        private IPulleyGroupAction _action;

        /// <summary>
        /// Resolves the action lazily on first access and caches it. If the resolved value is null
        /// the error is logged and null is returned; _action stays null, so the next access
        /// resolves again.
        /// </summary>
        protected override IPulleyGroupAction action
        {
            get
            {
                if(_action == null)
                {
                    _action = DependencyInjection.Container.Resolve<IPulleyGroupAction>();
                    // Set before the null check so the base class always holds the same reference
                    // as _action, null included.
                    _baseAction = _action;
                    if (_action == null)
                    {
                        ColoredLogger.LogError(Color.red, "IPulleyGroupAction Resolve Failed!!!");
                    }
                }
                return _action;
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool BindDynamicGroupTransform(string transformPath, int moveAxis)
        {
            // Only axes 0, 1 and 2 are accepted; for example moveAxis 3 logs and returns false
            // without reaching the action.
            if (moveAxis != 0 && moveAxis != 1 && moveAxis != 2)
            {
                Debug.LogError($"BindDynamicGroupTransform ERROR. moveAxis参数输入错误：正确参数为0:沿x轴运行 1:沿Y轴运动 2:沿z轴运动");
                return false;
            }

            if (string.IsNullOrEmpty(transformPath))
            {
                Debug.LogError($"BindDynamicGroupTransform ERROR.transformPath参数为空");
                return false;
            }

            // Reached only after both the axis and the path checks pass.
            return action.BindDynamicGroupTransform(transformPath, moveAxis);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool BindHandleTransform(string transformPath, int moveAxis = 1)
        {
            if (string.IsNullOrEmpty(transformPath))
            {
                Debug.LogError($"BindHandleTransform ERROR.transformPath参数为空");
                return false;
            }

            return action.BindHandleTransform(transformPath, moveAxis);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool BindPulleyTransform(string pulleyId, string transformPath, int rotateAxis)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"BindPulleyTransform ERROR.pulleyId参数为空");
                return false;
            }

            if (string.IsNullOrEmpty(transformPath))
            {
                Debug.LogError($"BindPulleyTransform ERROR.transformPath参数为空");
                return false;
            }

            if (rotateAxis != 0 && rotateAxis != 1 && rotateAxis != 2)
            {
                Debug.LogError($"BindPulleyTransform ERROR. rotateAxis参数输入错误：正确参数为0:沿x轴旋转 1:沿Y轴旋转 2:沿z轴旋转");
                return false;
            }

            // Called only once the id, the path and the axis have all passed, checked in that
            // order; the first failing check decides which error is logged.
            return action.BindPulleyTransform(pulleyId, transformPath, rotateAxis);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool BindTrayTransform(string transformPath, int moveAxis)
        {
            if (string.IsNullOrEmpty(transformPath))
            {
                Debug.LogError($"BindTrayTransform ERROR.transformPath参数为空");
                return false;
            }

            // The tray accepts four axis values, 0 through 3, one more than the pulley and
            // dynamic-group bindings.
            if (moveAxis != 0 && moveAxis != 1 && moveAxis != 2 && moveAxis != 3)
            {
                Debug.LogError($"BindTrayTransform ERROR. moveAxis参数输入错误：正确参数为0:沿x轴运行 1:沿Y轴运动 2:沿z轴运动 3:沿z轴运动");
                return false;
            }

            return action.BindTrayTransform(transformPath, moveAxis);
        }

        #endregion

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool CreatePulley(string pulleyId, string transformPath, int rotateAxis)
        {
            // Same three checks, in the same order, as BindPulleyTransform; the action decides
            // what creating a pulley with an id means.
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"CreatePulley ERROR.pulleyId参数为空");
                return false;
            }

            if (string.IsNullOrEmpty(transformPath))
            {
                Debug.LogError($"CreatePulley ERROR.transformPath参数为空");
                return false;
            }

            if (rotateAxis != 0 && rotateAxis != 1 && rotateAxis != 2)
            {
                Debug.LogError($"CreatePulley ERROR. rotateAxis参数输入错误：正确参数为0:沿x轴旋转 1:沿Y轴旋转 2:沿z轴旋转");
                return false;
            }

            return action.CreatePulley(pulleyId, transformPath, rotateAxis);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool DeletePulley(string pulleyId)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"DeletePulley ERROR.pulleyId参数为空");
                return false;
            }

            // Only an empty or null id is rejected here; whether the id exists is left to the
            // action's boolean result.
            return action.DeletePulley(pulleyId);
        }

        //把某个动滑轮放入动滑轮组
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool PutPulleyIntoDynamicGroup(string pulleyId)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"PutPulleyIntoDynamicGroup ERROR.pulleyId参数为空");
                return false;
            }

            return action.PutPulleyIntoDynamicGroup(pulleyId);
        }

        //把某个定滑轮放入定滑轮组
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool PutPulleyIntoStaticGroup(string pulleyId)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"PutPulleyIntoStaticGroup ERROR.pulleyId参数为空");
                return false;
            }

            return action.PutPulleyIntoStaticGroup(pulleyId);
        }

        //把某个动滑轮从动滑轮组中移除
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool RemovePulleyFromDynamicGroup(string pulleyId)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"RemovePulleyFromDynamicGroup ERROR.pulleyId参数为空");
                return false;
            }

            return action.RemovePulleyFromDynamicGroup(pulleyId);
        }

        //把某个定滑轮从定滑轮组中移除
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool RemovePulleyFromStaticGroup(string pulleyId)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"RemovePulleyFromStaticGroup ERROR.pulleyId参数为空");
                return false;
            }

            return action.RemovePulleyFromStaticGroup(pulleyId);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public void SetEffectiveLineNumber(int effectiveLineNumber)
        {
            // Zero and negative line counts are rejected; e.g. 0 logs and returns. Being void, the
            // caller gets no sign that the value was ignored.
            if (effectiveLineNumber <= 0)
            {
                Debug.LogError($"SetEffectiveLineNumber ERROR. 股数值不能小于等于0");
                return;
            }
            action.SetEffectiveLineNumber(effectiveLineNumber);
        }

        /// <summary>
        /// Has no Lua-access attribute and no checks; _type is forwarded as is.
        /// </summary>
        public void ChangePulleyGroupType(int _type)
        {
            action.ChangePulleyGroupType(_type);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetHandleConnectPulley(string pulleyId, int dir)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"SetHandleConnectPulley ERROR.pulleyId参数为空");
                return false;
            }

            // dir is not checked here; its meaning and range are left to the action.
            return action.SetHandleConnectPulley(pulleyId, dir);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public float GetHandleForceValue()
        {
            // Returns the action's value directly, with no checks on this side.
            return action.GetHandleForceValue();
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public void SetTrayMass(float value)
        {
            // Negative masses are rejected, but 0 is accepted and forwarded.
            if (value < 0)
            {
                Debug.LogError($"SetEffectiveLineNumber ERROR. 物体重量不能小于0");
                return;
            }

            action.SetTrayMass(value);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool InitLineRope(string pulleyId, string _startpath, string _endpath, string _body, string _pulleypath, int _type)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"InitLineRope ERROR.pulleyId参数为空");
                return false;
            }

            if (string.IsNullOrEmpty(_startpath))
            {
                Debug.LogError($"InitLineRope ERROR._startpath参数为空");
                return false;
            }

            if (string.IsNullOrEmpty(_endpath))
            {
                Debug.LogError($"InitLineRope ERROR._endpath参数为空");
                return false;
            }

            if (string.IsNullOrEmpty(_body))
            {
                Debug.LogError($"InitLineRope ERROR._body参数为空");
                return false;
            }

            // A pulley path is required only for the arc types 1 and 2; a straight rope (type 0)
            // may leave it empty.
            if (_type == 2 || _type == 1)
            {
                if (string.IsNullOrEmpty(_pulleypath))
                {
                    Debug.LogError($"InitLineRope ERROR._pulleypath参数为空");
                    return false;
                }
            }

            // Runs after the pulley-path check, so for an out-of-range type such as 5 with an
            // empty path this range error is the one logged.
            if (_type != 0 && _type != 1 && _type != 2)
            {
                Debug.LogError($"InitLineRope ERROR. _type参数输入错误：正确参数为0:直线 1:下半弧形 2:上半弧形");
                return false;
            }


            // Returns false rather than calling through when the action could not be resolved.
            return action == null ? false : action.InitLineRope(pulleyId, _startpath, _endpath, _body, _pulleypath, _type);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool RopeDefaultSetting(string _matpath, float _radius)
        {
            if (string.IsNullOrEmpty(_matpath))
            {
                Debug.LogError($"RopeDefaultSetting ERROR._matpath参数为空");
                return false;
            }

            if (_radius <= 0)
            {
                Debug.LogError($"RopeDefaultSetting ERROR.绳索半径_radius不能小于等于0");
                return false;
            }
            return action == null || action.RopeDefaultSetting(_matpath, _radius);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool DeleteRope(string ropeId)
        {
            if (string.IsNullOrEmpty(ropeId))
            {
                Debug.LogError($"DeleteRope ERROR.ropeId参数为空");
                return false;
            }

            // && short-circuits, so a missing action yields false without calling DeleteRope.
            return (action != null && action.DeleteRope(ropeId));
        }
        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public void SetDragObject(bool input)
        {
            // Forwarded unconditionally; input needs no checking as a bool.
            action.SetDragObject(input);
        }

        #region 

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetTrayConnectPulley(string pulleyId, int dir)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                Debug.LogError($"SetTrayConnectPulley ERROR.pulleyId参数为空");
                return false;
            }

            // Mirrors SetHandleConnectPulley for the tray: only the id is checked, dir is passed
            // through.
            return action.SetTrayConnectPulley(pulleyId, dir);
        }

        #endregion
        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ALL)]
        public bool SetMaxMoveDis(float dis)
        {
            // Negative distances are rejected; 0 is accepted.
            if (dis < 0)
            {
                Debug.LogError("SetMaxMoveDIs ERROR.最大可动距离不能小于0");
                return false;
            }

            return action.SetMaxMoveDis(dis);
        }
    }
}
