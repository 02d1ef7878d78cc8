/*
 * Applies forces to a bound force object through its UnityForceComponent. These are lasting
 * forces, which are added, updated and removed by the string id AddConstantForce returns, plus
 * one-off forces and a starting velocity. Each overload with child_path works on the bound
 * component for an empty path and otherwise on the component of the child found under the bound
 * GameObject. It returns "" or false when none exists, and none of these calls catch exceptions.
 */
using Nd.VLab.ForceEngine;
using AgentAttributeInCSharp;
using ASETool;
using NLua;
using Autofac;
using UnityEngine;

namespace ASEVLabForceEngine
{
    [Autofac.Register(Singleton = false)]
    public class ForceAction : ForceEngineBaseComponent<UnityForceComponent>, IForceAction
    {
        public string AddConstantForce(Vector3 force, bool isGlobal)
        {
            return this.forceComponent.AddConstantForce(force, isGlobal);
        }
        public string AddConstantForce(string child_path, Vector3 force, bool isGlobal)
        {
            var forceComponent = child_path == "" ? this.forceComponent : this.GetForceComponentByPath(child_path);

            if (forceComponent != null)
            {
                return forceComponent.AddConstantForce(force, isGlobal);
            }
            // An empty id tells the caller that no component was found for child_path, so no force
            // was added.
            return "";
        }

        public bool AddInstantForce(Vector3 force, bool isGlobal)
        {
            return this.forceComponent.AddInstantForce(force, isGlobal);
        }

        public bool AddInstantForce(string child_path, Vector3 force, bool isGlobal)
        {
            var forceComponent = child_path == "" ? this.forceComponent : this.GetForceComponentByPath(child_path);
            if (forceComponent != null)
            {
                return forceComponent.AddInstantForce(force, isGlobal);
            }
            return false;
        }

        public bool RemoveConstantForce(string forceId)
        {
            return this.forceComponent.RemoveConstantForce(forceId);
        }

        public bool RemoveConstantForce(string child_path, string forceId)
        {
            var forceComponent = child_path == "" ? this.forceComponent : this.GetForceComponentByPath(child_path);
            if (forceComponent != null)
            {
                return forceComponent.RemoveConstantForce(forceId);
            }
            return false;
        }


        public bool SetInitVelocity(string child_path, Vector3 velocity, bool isGlobal)
        {
            var forceComponent = child_path == "" ? this.forceComponent : this.GetForceComponentByPath(child_path);
            if (forceComponent != null)
            {
                return forceComponent.SetInitVelocity(velocity, isGlobal);
            }
            return false;
        }

        public bool UpdateConstantForce(string child_path, string forceId, Vector3 force)
        {
            // Here an empty child_path is not mapped to the bound component; it is handed to the
            // path lookup as is.
            var forceComponent = this.GetForceComponentByPath(child_path);
            if (forceComponent != null)
            {
                return forceComponent.UpdateConstantForce(forceId, force);
            }
            return false;
        }
    }
}
