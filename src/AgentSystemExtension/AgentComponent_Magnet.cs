/*
 * Configures a magnet on force-engine objects from Lua and reads back its results. SetMagnet sets
 * field strength, coefficient, surface area and an optional radius after range checks. SetAttract
 * chooses attraction or repulsion. GetMagnetForce and GetOuterRadius return the action's current
 * values. Each method wraps its call to the lazily resolved IMagnetAction in a try/catch that logs
 * exceptions. On failure or a missing action, the getters return Vector3.zero and 0f, and
 * SetMagnet returns false.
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
    /// 力引擎磁系统Agent组件
    /// </summary>
    public class AgentComponent_Magnet:AgentComponent_ForceEngineBaseComponent<IMagnetAction>
    {
        /// <summary>
        /// Cache for the resolved action. Resolution is retried on each read while it is null.
        /// </summary>
        private IMagnetAction _action;
        protected override IMagnetAction action
        {
            get {
                if (_action == null)
                {
                    _action = Autofac.DependencyInjection.Container.Resolve<IMagnetAction>();
                    if (_action==null)
                    {
                        ASETool.ColoredLogger.LogError(UnityEngine.Color.red, "IMagnetAction Resolve Failed!!!");
                    }
                    _baseAction = _action;
                }
                return _action;
            }
        }

        #region API for Lua

        /// <summary>
        /// 设置磁系统
        /// </summary>
        /// <param name="b">磁感应强度B</param>
        /// <param name="k">磁力系数K</param>
        /// <param name="s">磁体表面积S</param>
        /// <param name="radius">磁体可吸附半径距离</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool SetMagnet(float b, float k, float s, float radius = -1.0f)
        {
            try
            {
                // All four arguments are floats, so these null checks always pass. The sign checks
                // below are what reject input.
                if (!CheckType(b, 1)) return false;
                if (!CheckType(k,2)) return false;
                if (!CheckType(s, 3)) return false;
                if (!CheckType(radius, 4)) return false;
                // b, k and s must each be zero or positive. For example, 0 is accepted and -0.1 is
                // logged and rejected.
                if (b<0)
                {
                    UnityEngine.Debug.LogError("磁感应强度B输入有误");
                    return false;
                }
                if (k<0)
                {
                    UnityEngine.Debug.LogError("磁力系数K输入有误");
                    return false;
                }
                if (s<0)
                {
                    UnityEngine.Debug.LogError("磁体表面积S输入有误");
                    return false;
                }
                // The default -1 is let through as a special value. Any other negative, such as
                // -0.5, is rejected, while 0 and positive radii pass.
                if (radius != -1.0f && radius<0)
                {
                    UnityEngine.Debug.LogError("磁体可吸附半径距离输入有误");
                    return false;
                }
                if (action != null)
                {
                    return action.SetMagnet(b, k, s,radius);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 获取磁系统产生的作用力
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public Vector3 GetMagnetForce()
        {
            try
            {               
                if (action != null)
                {
                    return action.GetMagnetForce();
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            // A zero vector comes back both when no action exists and when the action threw, so
            // callers cannot tell those cases apart from a real zero force.
            return Vector3.zero;
        }

        /// <summary>
        /// 获取磁系统作用范围
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public float GetOuterRadius()
        {
            try
            {                
                if (action != null)
                {
                    return action.GetOuterRadius();
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            // As with the force getter, 0f covers a missing action, an exception and a genuine
            // zero radius alike.
            return 0f;
        }

        /// <summary>
        /// 设置磁体属性
        /// </summary>
        /// <param name="attract"> true-吸附；false-斥力</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public void SetAttract(bool attract)
        {
            try
            {
                // bool always passes this check, and a failure would only be logged without
                // stopping the call below.
                if (!CheckType(attract, 1)) UnityEngine.Debug.LogError("输入参数有误");

                if (action != null)
                {
                    action.SetAttract(attract);
                }
            }
            catch (System.Exception ex)
            {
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
