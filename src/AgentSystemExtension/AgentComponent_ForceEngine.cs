/*
 * Drives the force-engine simulation as a whole from Lua: starting and stopping it, registering
 * and removing objects, toggling them and excluding pairs from collision. Every call goes through
 * an IForceEngineAction resolved on first use. Unlike the other force-engine components, this
 * getter first runs AutofacHelper.Build over the executing assembly when that interface is not yet
 * registered in the container. The string returned by AddForceObject is the object id taken by
 * RemoveForceObject, SetEnable, IgnoreObjectCollision and the components' BindForceObject.
 * Null-conditional calls make every method do nothing, or return null, when the action is missing.
 */
using System;
using System.Reflection;
using AgentAttributeInCSharp;
using Autofac;
using ASEVLabForceEngine;
using UnityEngine;
using AgentSystem;
using NLua;
namespace AgentSystemExtension
{
    /// <summary>
    /// 力引擎仿真Agent组件
    /// </summary>
    public class AgentComponent_ForceEngine : AgentSystem.AgentComponentBase
    {
        /// <summary>
        /// Cache of the resolved action. While it is null, each read repeats the registration check
        /// and the resolution.
        /// </summary>
        private IForceEngineAction _ForceEngineAction;
        private IForceEngineAction action
        {
            get
            {
                if (_ForceEngineAction == null)
                {
                    // The build runs only when the interface is missing, so registrations are not
                    // added on each read. Once _ForceEngineAction is cached, this whole branch is
                    // skipped.
                    if (!Autofac.DependencyInjection.Container.IsRegistered<IForceEngineAction>())
                    {
                        var helper = new Autofac.AutofacHelper();
                        helper.Build(Autofac.DependencyInjection.Container, Assembly.GetExecutingAssembly());
                    }
                    _ForceEngineAction = Autofac.DependencyInjection.Container.Resolve<IForceEngineAction>();
                    if (_ForceEngineAction == null)
                    {
                        ASETool.ColoredLogger.LogError(UnityEngine.Color.red, "IForceEngineAction Resolve Failed!!!");
                    }
                }
                return _ForceEngineAction;
            }
        }

        #region API for Lua

        /// <summary>
        /// 开启仿真
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public void StartSimulation()
        {
            // With no action, the null-conditional call makes this a silent no-op.
            action?.StartSimulation();
        }

        /// <summary>
        /// 停止仿真
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public void StopSimulation()
        {
            action?.StopSimulation();
        }

        /// <summary>
        /// 添加模型到力引擎系统
        /// </summary>
        /// <param name="entityID">模型ID</param>     
        /// <param name="child_path">子对象路径（为空使用根节点）</param>      
        /// <param name="mass">质量，单位：g（不大于0时按1kg处理）</param>
        /// <param name="isStatic">是否静态物体（true：静态；false：动态）</param>
        /// <returns>力引擎物体ID</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public string AddForceObject(ulong entityID, string child_path, int mass, bool isStatic)
        {
            // Converts grams to kilograms for the action. For example, 500 becomes 0.5f and 1500
            // becomes 1.5f, while 0 or any negative mass becomes 1.0f.
            float kilograms = mass > 0 ? mass / 1000.0f : 1.0f;
            // The null-conditional result is returned as is, so a missing action yields null
            // rather than an empty string.
            return action?.AddForceObject(entityID, child_path, kilograms, isStatic);
        }

        /// <summary>
        /// 添加模型到力引擎系统
        /// </summary>
        /// <param name="entityID">模型ID</param>
        /// <param name="mass">质量，单位：g</param>
        /// <param name="isStatic">是否静态物体（true：静态；false：动态）</param>
        /// <returns>力引擎物体ID</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        [Obsolete("使用AddForceObject(ulong entityID, string child_path, int mass, bool isStatic)")]
        public string AddForceObject(ulong entityID, int mass, bool isStatic)
        {
            // Delegates with an empty child path, so the grams-to-kilograms conversion and the
            // fallback mass apply exactly as in the main overload.
            return AddForceObject(entityID, "", mass, isStatic);
        }
        /// <summary>
        /// 添加模型到力引擎系统（物体以其子对象为根节点参与仿真）
        /// </summary>
        /// <param name="entityID">模型ID</param>  
        /// <param name="childPath">模型子路径</param>  
        /// <param name="mass">质量，单位：g</param>
        /// <param name="isStatic">是否静态物体（true：静态；false：动态）</param>
        /// <returns>力引擎物体ID</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        [Obsolete("使用AddForceObject(ulong entityID, string child_path, int mass, bool isStatic)")]
        public string AddChildForceObject(ulong entityID, string childPath, int mass, bool isStatic)
        {
            // Same call as the main overload under another name; it adds no behaviour of its own.
            return AddForceObject(entityID, childPath, mass, isStatic);
        }
        /// <summary>
        /// 把物体从力引擎系统中摘除
        /// </summary>        
        /// <param name="objectId">力引擎物体ID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public void RemoveForceObject(string objectId)
        {
            action?.RemoveForceObject(objectId);
        }
        /// <summary>
        /// 激活或者关闭力引擎物体（关闭之后物体不参与力引擎仿真）
        /// </summary>
        /// <param name="objectId">力引擎物体ID</param>
        /// <param name="enable">true-激活力引擎物体，false-关闭力引擎物体</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public void SetEnable(string objectId, bool enable)
        {
            action?.SetEnable(objectId, enable);
        }
        /// <summary>
        /// 设置两个力对象是否进行碰撞计算
        /// </summary>
        /// <param name="obj1">第一个物体力引擎ID</param>
        /// <param name="obj2">第二个物体力引擎ID</param>
        /// <param name="ignore">true-忽略碰撞，false-不予忽略</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public void IgnoreObjectCollision(string obj1, string obj2, bool ignore)
        {
            // Both ids are the ones AddForceObject returned, and they are passed to the action in
            // the order given.
            action?.IgnoreObjectCollision(obj1, obj2, ignore);
        }      

        #endregion API for Lua
    }
}
