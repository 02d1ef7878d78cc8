/*
 * Exposes a spring link on an agent to Lua scripts. The marked methods forward to an
 * ISpringLinkAction resolved from the Autofac container on first use. The connect, break and
 * length methods check their arguments with CheckType, which only rejects null, and turn
 * exceptions into a logged error and false. SetNaturalLength also enforces length and ratio
 * ranges. The getters fall back to -1 or 0 without an action, and RegisterShapeChangeCallBack
 * wraps a Lua function so it is called with the owner's instance table, the length change and the
 * force.
 */
using System;
using AgentSystem;
using AgentAttributeInCSharp;
using Autofac;
using UnityEngine;
using ASETool;
using NLua;
using ASEVLabForceEngine;

namespace AgentSystemExtension
{
    public class AgentComponent_SpringLink : AgentComponent_ForceEngineBaseComponent<ISpringLinkAction>
    {
        ISpringLinkAction _action = null;
        protected override ISpringLinkAction action
        {
            get
            {
                // The action is resolved once, cached and copied to _baseAction so both fields
                // hold one instance; a null result leaves _action null, so the next access tries
                // again.
                if (_action == null)
                {
                    _action = Autofac.DependencyInjection.Container.Resolve<ISpringLinkAction>();
                    if (_action == null)
                    {
                        ColoredLogger.LogError(Color.red, "ISpringLinkAction Resolve Failed!!!");
                    }
                    _baseAction = _action;
                }
                return _action;
            }
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.EnableAccess, FuncNetPro = FUNCNETPRO.LOCAL)]
        public bool ConnectTarget(string selfChildPath, string targetChildPath)
        {
            try
            {
                // CheckType only tests for null, so an empty string passes; the number is the
                // 1-based argument position shown in the log.
                if (!CheckType<string>(selfChildPath, 1))
                {
                    return false;
                }
                if (!CheckType<string>(targetChildPath, 2))
                {
                    return false;
                }
                if (action != null)
                {
                    return action.ConnectTarget(selfChildPath, targetChildPath);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error: " + e.Message);
            }
            return false;
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.EnableAccess, FuncNetPro = FUNCNETPRO.LOCAL)]
        public bool BreakConnection(string selfChildPath)
        {
            try
            {
                if (!CheckType<string>(selfChildPath, 1))
                {
                    return false;
                }
                if (action != null)
                {
                    return action.BreakConnection(selfChildPath);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error: " + e.Message);
            }
            return false;
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.EnableAccess, FuncNetPro = FUNCNETPRO.LOCAL)]
        public bool SetNaturalLength(string selfChildPath, float natureLength, float maxLength, float minLength, float springRatio)
        {
            try
            {
                if (!CheckType<string>(selfChildPath, 1))
                {
                    return false;
                }
                // float is a value type, so these null checks always pass.
                if (!CheckType<float>(natureLength, 2))
                {
                    return false;
                }
                if (!CheckType<float>(maxLength, 3))
                {
                    return false;
                }
                if (!CheckType<float>(minLength, 4))
                {
                    return false;
                }
                if (!CheckType<float>(springRatio, 5))
                {
                    return false;
                }
                if (action != null)
                {
                    // Rules: natural length at least 0, min at most natural, natural at most max,
                    // ratio at least 0. Example: natural 1, max 1.5, min 0.5 and ratio 10 pass,
                    // while min 1.2 with natural 1 is rejected. These checks run only when an
                    // action exists, since otherwise the result is false anyway.
                    if (natureLength < 0)
                    {
                        Debug.Log("自然长度不能小于0");
                        return false;
                    }
                    if (maxLength < natureLength)
                    {
                        Debug.Log("最大长度不能小于自然长度");
                        return false;
                    }
                    if (minLength > natureLength)
                    {
                        Debug.Log("最小长度不能大于自然长度");
                        return false;
                    }
                    if (springRatio < 0)
                    {
                        Debug.Log("弹性系数不能小于0");
                        return false;
                    }
                    return action.SetNaturalLength(selfChildPath, natureLength, maxLength, minLength, springRatio);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error: " + e.Message);
            }
            return false;
        }


        [AgentAttriInProperty(isreplicate = true)]
        public int Axis
        {
            // Unlike the methods, Axis has no null check or try/catch, so a null action surfaces
            // as an exception.
            get
            {
                return action.Axis;
            }
            set
            {
                action.Axis = value;
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.EnableAccess, FuncNetPro = FUNCNETPRO.LOCAL)]
        public double GetShapeChangeValue(string selfChildPath)
        {
            if (action != null)
            {
                return action.GetShapeChangeValue(selfChildPath);
            }
            // -1 when no action exists, while the two force getters return 0; these getters skip
            // CheckType and the try/catch.
            return -1;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.EnableAccess, FuncNetPro = FUNCNETPRO.LOCAL)]
        public double GetShapeChangeForce(string selfChildPath)
        {
            if (action != null)
            {
                return action.GetShapeChangeForce(selfChildPath);
            }
            return 0;
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.EnableAccess, FuncNetPro = FUNCNETPRO.LOCAL)]
        public double GetTotalForce(string selfChildPath)
        {
            if (action != null)
            {
                return action.GetTotalForce(selfChildPath);
            }
            return 0;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.EnableAccess, FuncNetPro = FUNCNETPRO.LOCAL)]
        public void RegisterShapeChangeCallBack(LuaFunction callback)
        {
            Action<double, double> onShapeChangeCallBack = (double ChangeLength, double ChangeForce) =>
            {
                // Owner.insTable is read when the callback fires and passed first, ahead of the
                // length change and force; a null Lua function is skipped.
                callback?.Call(this.Owner.insTable, ChangeLength, ChangeForce);
            };
            // Without an action nothing is registered and nothing is logged.
            action?.RegisterShapeChangeCallBack(onShapeChangeCallBack);
        }

        bool CheckType<T>(T _v, int _i)
        {
            if (_v == null)
            {
                Debug.Log("第" + _i + "个参数不符合规范！");
                return false;
            }
            return true;
        }
    }
}
