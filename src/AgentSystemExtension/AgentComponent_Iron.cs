/*
 * Lets Lua switch the force-engine attraction of a bound iron block on or off. It forwards
 * IsEnableIron to an IIronAction resolved from Autofac on first use. Failures are only logged: the
 * method is void, and any exception is caught and written to the log.
 */
using System;
using AgentAttributeInCSharp;
using UnityEngine;
using System.Diagnostics;
using AgentSystem;
using Autofac;
using ASEVLabForceEngine;

namespace AgentSystemExtension
{
    /// <summary>
    /// 力引擎铁磁块相吸系统Agent组件
    /// </summary>
    public class AgentComponent_Iron : AgentComponent_ForceEngineBaseComponent<IIronAction> {

        /// <summary>
        /// Cache for the resolved action. Resolution is retried on each read while it is null.
        /// </summary>
        private IIronAction _action;
        protected override IIronAction action
        {
            get {
                if (_action == null)
                {
                    _action = Autofac.DependencyInjection.Container.Resolve<IIronAction>();
                    if (_action==null)
                    {
                        ASETool.ColoredLogger.LogError(UnityEngine.Color.red, "IIronAction Resolve Failed!!!");
                    }
                    _baseAction = _action;
                }
                return _action;
            }
        }
        #region API for Lua
        /// <summary>
        /// 激活绑定铁磁块的力引擎相吸功能
        /// </summary>
        /// <param name="enable">true-激活，false-关闭</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public void IsEnableIron(bool enable)
        {
            try
            {
                // bool is a value type, so this check always passes. Even a failed check would
                // only log, because the call below runs regardless.
                if (!CheckType(enable, 1)) UnityEngine.Debug.LogError("输入参数有误");

                if (action != null)
                {
                    action.IsEnableIron(enable);
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the action are logged with their message and swallowed, so the
                // Lua caller gets no signal of failure.
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }

        }
        #endregion API for Lua

        #region Helper

        /// <summary>
        /// Logs the 1-based argument position and returns false for null, true otherwise.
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
