/*
 * Controls scripted motion of force-engine objects from Lua: starting, changing, setting and
 * stopping a velocity-and-acceleration motion, or moving to a target position. Each method
 * forwards directly to an IMotionAction, resolved from the Autofac container on first read, and
 * returns its result. No method here checks the action for null or catches exceptions. A failed
 * resolve therefore surfaces as a NullReferenceException to the caller rather than a false return.
 */
using AgentAttributeInCSharp;
using UnityEngine;
using AgentSystem;
using Autofac;
using ASEVLabForceEngine;
using ASETool;

namespace AgentSystemExtension
{
    /// <summary>
    /// 力引擎运动菜单Agent组件
    /// </summary>
    public class AgentComponent_KinematicMotion : AgentComponent_ForceEngineBaseComponent<IMotionAction>
    {
        /// <summary>
        /// Cache for the resolved action. Resolution is retried on each read while it is null.
        /// </summary>
        private IMotionAction _action;
        protected override IMotionAction action
        {
            get
            {
                if (_action == null)
                {
                    _action = Autofac.DependencyInjection.Container.Resolve<IMotionAction>();
                    // Assigned before the null check, so a failed resolve stores null in
                    // _baseAction as well.
                    _baseAction = _action;
                    if (_action == null)
                    {
                        ASETool.ColoredLogger.LogError(UnityEngine.Color.red, "IMotionAction Resolve Failed!!!");
                    }
                }
                return _action;
            }
        }

        #region API for Lua
        
        /// <summary>
        /// 运动物体建立运动
        /// </summary>
        /// <param name="childPath">要进行运动的子对象路径（为空时使用根节点）</param>
        /// <param name="vel">速度方向 x 和 z 轴坐标表示运动速度方向，作用于全局坐标系 单位m/s</param>
        /// <param name="acc">加速度</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool StartMotion(string childPath, Vector3 vel, Vector3 acc)
        {
            // vel and acc are passed as given, with no range or null checks.
            return action.StartMotion(childPath, vel, acc);
        }


        /// <summary>
        /// 运动物体改变运动状态
        /// </summary>
        /// <param name="childPath">要进行运动的子对象路径（为空时使用根节点）</param>
        /// <param name="vel">速度方向 x 和 z 轴坐标表示运动速度方向，作用于全局坐标系 单位m/s</param>
        /// <param name="acc">加速度</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool ChangeMotion(string childPath, Vector3 vel, Vector3 acc)
        {
            return action.ChangeMotion(childPath, vel, acc);
        }


        /// <summary>
        /// 停止响应力引擎运动
        /// </summary>
        /// <param name="childPath">要进行运动的子对象路径（为空时使用根节点）</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool StopMotion(string childPath)
        {
            // Takes only the child path; an empty path addresses the root as documented above.
            return action.StopMotion(childPath);
        }

        /// <summary>
        /// 运动物体运动到指定坐标
        /// </summary>
        /// <param name="childPath">要进行运动的子对象路径（为空时使用根节点）</param>
        /// <param name="position">目标点坐标</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool MoveToPosition(string childPath, Vector3 position)
        {
            return action.MoveToPosition(childPath, position);
        }

        /// <summary>
        /// 运动物体改变运动状态
        /// </summary>
        /// <param name="childPath">要进行运动的子对象路径（为空时使用根节点）</param>
        /// <param name="vel">速度方向 x 和 z 轴坐标表示运动速度方向 y轴表示旋转速度，作用于全局坐标系</param>
        /// <param name="acc">加速度</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LUAACCESSTYPE_TRUE)]
        public bool SetMotion(string childPath, Vector3 vel, Vector3 acc)
        {
            // Takes the same arguments as ChangeMotion but calls a separate action method; how vel
            // is interpreted is decided by the action.
            return action.SetMotion(childPath, vel, acc);
        }

        #endregion API for Lua
    }
}
