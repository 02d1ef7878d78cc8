/*
 * Changes collider settings of a bound force object and registers a friction callback, by
 * forwarding to the UnityColliderComponent that a bind on the base class stores in forceComponent.
 * The settings are friction and bounce material, the trigger flag, the enabled state and whether
 * the built-in friction applies. Overloads without a child path act on that bound component
 * directly and let exceptions propagate. Overloads that take child_path first pick a component:
 * the bound one for an empty path, otherwise the one on the child found under the bound
 * GameObject. They report a missing component, or any exception, as false.
 */
using System;
using Nd.VLab.ForceEngine;
using AgentAttributeInCSharp;
using ASETool;
using NLua;
using Autofac;
using UnityEngine;

namespace ASEVLabForceEngine
{
    /// <summary>
    /// Singleton = false gives each resolution its own instance, so every instance holds its own
    /// bound forceComponent.
    /// </summary>
    [Autofac.Register(Singleton = false)]
    public class ColliderAction : ForceEngineBaseComponent<UnityColliderComponent>, IColliderAction
    {
        public bool SetFrictionMaterialType(string collider_path, int materialType)
        {
            // The int is cast straight to FrictionMaterialType, so callers pass the enum's numeric
            // value; the bounce and child-path overloads work the same way.
            return this.forceComponent.SetFrictionMaterialType(collider_path, (FrictionMaterialType)materialType);
        }

        public bool SetBounceMaterialType(string collider_path, int materialType)
        {
            return this.forceComponent.SetBounceMaterialType(collider_path, (BounceMaterialType)materialType);
        }

        public bool SetColliderIsTrigger(string collider_path, bool isTrigger)
        {
            return this.forceComponent.SetColliderIsTrigger(collider_path, isTrigger);
        }

        public bool SetColliderEnable(string colliderPath, bool enable, bool recursive)
        {
            return this.forceComponent.SetColliderEnable(colliderPath, enable, recursive);
        }

        public void RegisterFrictionCallBack(Action<int, Vector3> callback)
        {
            this.forceComponent.RegisterFrictionCallBack(callback);
        }


        public bool SetFrictionMaterialType(string child_path, string colliderPath, int frictionType)
        {
            try
            {
                // An empty child_path means the bound object; any other path goes through
                // GetForceComponentByPath, which yields null when the child or its component is
                // missing.
                var forceComponent = child_path == "" ? this.forceComponent : this.GetForceComponentByPath(child_path);
                if (forceComponent != null)
                {
                    return forceComponent.SetFrictionMaterialType(colliderPath, (FrictionMaterialType)frictionType);
                }
                else
                {
                    // Only this overload logs a missing child path; the other child-path overloads
                    // return false without a log.
                    Debug.LogError("child_path路径不存在");
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }
        public bool SetBounceMaterialType(string child_path, string colliderPath, int bounceType)
        {
            try
            {
                var forceComponent = child_path == "" ? this.forceComponent : this.GetForceComponentByPath(child_path);
                if (forceComponent != null)
                {
                    return forceComponent.SetBounceMaterialType(colliderPath, (BounceMaterialType)bounceType);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }
        public bool SetColliderIsTrigger(string child_path, string colliderPath, bool isTrigger)
        {
            try
            {
                var forceComponent = child_path == "" ? this.forceComponent : this.GetForceComponentByPath(child_path);
                if (forceComponent != null)
                {
                    return forceComponent.SetColliderIsTrigger(colliderPath, isTrigger);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }
        public bool EnableUnityFriction(string child_path, string collider_path, bool isEnableUnityFriction)
        {
            try
            {
                var forceComponent = child_path == "" ? this.forceComponent : this.GetForceComponentByPath(child_path);
                if (forceComponent != null)
                {
                    // The component call returns nothing, so true here only means a component was
                    // found and the call did not throw.
                    forceComponent.EnableUnityFriction(collider_path, isEnableUnityFriction);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error: " + ex.Message);
            }
            return false;
        }
    }
}
