/*
 * Switches the iron behaviour of a bound force object on or off. Binding by id also registers the
 * object with ForceMagnetMgr together with its rigidbody's static flag, while the other bind
 * methods skip that registration.
 */
using Nd.VLab.ForceEngine;
using AgentAttributeInCSharp;
using ASETool;
using NLua;
using Autofac;
using AgentSystem;

namespace ASEVLabForceEngine
{
    [Autofac.Register(Singleton = false)]
    public class IronAction : ForceEngineBaseComponent<UnityIronComponent>, IIronAction
    {
        public void IsEnableIron(bool enable)
        {
            forceComponent.Enable = enable;
        }

        public override bool BindForceObject(string objectId)
        {
            if (base.BindForceObject(objectId))
            {
                var isStatic = forceComponent.forceObject.GetComponent<UnityRigidbodyComponent>().IsStatic;
                ForceMagnetMgr.Instance.AddIronObject(objectId, isStatic);

                return true;
            }
            return false;
        }
    }
}
