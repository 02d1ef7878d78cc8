/*
 * Drives the motion of force objects under the bound one. Each method finds the
 * UnityMotionComponent of the force object at childPath under the bound GameObject and returns
 * false if there is none. Otherwise it forwards a velocity and acceleration, a stop, or a target
 * position to that component. Since the lookup never adds a component, the child must already
 * carry one, for example from binding a MotionAction to it.
 */
using Nd.VLab.ForceEngine;
using AgentAttributeInCSharp;
using ASETool;
using NLua;
using Autofac;
using AgentSystem;
using UnityEngine;

namespace ASEVLabForceEngine
{
    [Autofac.Register(Singleton = false)]
    public class MotionAction : ForceEngineBaseComponent<UnityMotionComponent>, IMotionAction
    {
        public bool SetMotion(string childPath, Vector3 vel, Vector3 acc)
        {
            // An empty childPath is still passed to the lookup rather than meaning the bound
            // object.
            var _forceComponent = GetForceComponentByPath(childPath);
            if (_forceComponent == null)
            {
                return false;
            }
            return _forceComponent.SetMotion(vel, acc);
        }
        public bool StopMotion(string childPath)
        {
            var _forceComponent = GetForceComponentByPath(childPath);
            if (_forceComponent == null)
            {
                return false;
            }
            return _forceComponent.StopMotion();
        }

        public bool MoveToPosition(string childPath, Vector3 position)
        {
            var _forceComponent = GetForceComponentByPath(childPath);
            if (_forceComponent == null)
            {
                return false;
            }
            return _forceComponent.MoveToPosition(position);
        }

        public bool StartMotion(string childPath, Vector3 vel, Vector3 acc)
        {
            var _forceComponent = GetForceComponentByPath(childPath);
            if (_forceComponent == null)
            {
                return false;
            }
            return _forceComponent.StartMotion(vel, acc);
        }

        public bool ChangeMotion(string childPath, Vector3 vel, Vector3 acc)
        {
            var _forceComponent = GetForceComponentByPath(childPath);
            if (_forceComponent == null)
            {
                return false;
            }
            return _forceComponent.ChangeMotion(vel, acc);
        }
    }
}
