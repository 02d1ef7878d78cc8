/*
 * Configures lever and gear style constraints in the force engine from Lua. InitGangGan sets the
 * constraint up with an axis, two limit angles and a centre distance. AddLinkForceObject and
 * RemoveLinkForceObject attach and detach force-engine objects by id. Each method validates its
 * arguments and logs and returns false on invalid input. It wraps its call to the lazily resolved
 * IGangGanLinkAction in a try/catch that logs the exception and returns false.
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
    /// 力引擎杠杆连接Agent组件
    /// </summary>
    public class AgentComponent_GangGanLink:AgentComponent_ForceEngineBaseComponent<IGangGanLinkAction>
    {
        /// <summary>
        /// Cache for the resolved action. Resolution is retried on each read while it is null.
        /// </summary>
        private IGangGanLinkAction _action;
        protected override IGangGanLinkAction action
        {
            get {
                if (_action == null)
                {
                    _action = Autofac.DependencyInjection.Container.Resolve<IGangGanLinkAction>();
                    if (_action==null)
                    {
                        ASETool.ColoredLogger.LogError(UnityEngine.Color.red, "IGangGanAction Resolve Failed!!!");
                    }
                    _baseAction = _action;
                }
                return _action;
            }
        }

        #region API for Lua

        
        /// <summary>
        /// 添加力引擎约束,对应LinkForceObject类型为杠杆或者齿轮时调用
        /// </summary>
        /// <param name="gangGanChiObjectPath">切换路径</param>
        /// <param name="rotationDirect">旋转轴</param>
        /// <param name="limitRotationAngleType1">限位旋转角度1</param>
        /// <param name="limitRotationAngleType2">限位旋转角度2</param>
        /// <param name="distance">旋转中心距离</param>
        /// <returns>返回是否成功建立杠杆约束</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool InitGangGan(string gangGanChiObjectPath, string rotationDirect, float limitRotationAngleType1, float limitRotationAngleType2, float distance = 0.025f)
        {
            try
            {
                // Only the two strings can fail these null checks. The three floats are value
                // types and always pass, so the range checks below are what validate them.
                if (!CheckType(gangGanChiObjectPath, 1)) return false;
                if (!CheckType(rotationDirect, 2)) return false;
                if (!CheckType(limitRotationAngleType1, 3)) return false;
                if (!CheckType(limitRotationAngleType2, 4)) return false;
                if (!CheckType(distance, 5)) return false;
                // The axis must be exactly "X", "Y" or "Z". The comparison is case-sensitive, so
                // "x" is rejected. The earlier null check keeps a null string from reaching here.
                if (rotationDirect != "X" && rotationDirect != "Y" && rotationDirect != "Z")
                {
                    UnityEngine.Debug.Log("rotationDirect不符合规范");
                    return false;
                }
                // Each limit angle must lie in 0 to 90 inclusive. For example, 0 and 90 pass,
                // while 90.5 or -1 is logged and rejected.
                if (limitRotationAngleType1 > 90 || limitRotationAngleType1 < 0f)
                {
                    UnityEngine.Debug.Log("limitRotationAngleType1不符合规范");
                    return false;
                }
                if (limitRotationAngleType2 > 90 || limitRotationAngleType2 < 0f)
                {
                    UnityEngine.Debug.Log("limitRotationAngleType2不符合规范");
                    return false;
                }
                // The distance must be strictly positive: 0 fails, and the default of 0.025
                // passes.
                if (distance <= 0f)
                {
                    UnityEngine.Debug.Log("distance不符合规范");
                    return false;
                }
                // If action is null, control leaves the try block and reaches the final false
                // return.
                if (action != null)
                {
                    return action.InitGangGan(gangGanChiObjectPath, rotationDirect, limitRotationAngleType1, limitRotationAngleType2, distance);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 添加力引擎对象到当前连接关系
        /// </summary>
        /// <param name="distance">力引擎连接点距离</param>
        /// <param name="linkForceObjectID">连接的力引擎物体</param>
        /// <param name="ObjectType">连接的力引擎类型</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool AddLinkForceObject(float distance, string linkForceObjectID, int ObjectType = 1)
        {
            try
            {
                if (!CheckType(distance, 1)) return false;
                if (!CheckType(linkForceObjectID, 2)) return false;
                if (!CheckType(ObjectType, 3)) return false;
                // Only object types 1 and 2 are accepted. The default is 1, so callers that omit
                // the argument pass this check.
                if (ObjectType != 1 && ObjectType != 2)
                {
                    UnityEngine.Debug.Log("ObjectType不符合规范");
                    return false;
                }
                if (action != null)
                {
                    return action.AddLinkForceObject(distance, linkForceObjectID, ObjectType);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 移除力引擎约束
        /// </summary>
        /// <param name="linkForceObjectID">连接的力引擎物体</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool RemoveLinkForceObject(string linkForceObjectID)
        {
            try
            {
                // The id is the only input and the only check; a null id is logged as position 1
                // and rejected.
                if (!CheckType(linkForceObjectID, 1)) return false;
                if (action != null)
                {
                    return action.RemoveLinkForceObject(linkForceObjectID);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }

        #endregion API for Lua

        #region Helper

        /// <summary>
        /// Logs the 1-based position of a null argument and returns false. Any other value,
        /// including every value type, returns true.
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
