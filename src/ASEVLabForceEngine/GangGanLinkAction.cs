/*
 * Sets up the link behaviour of the bound force object through its UnityGangGanLinkComponent.
 * InitGangGan finds a child transform by path under the bound object and hands it, with the
 * rotation settings, to the component. The other two methods attach or detach other force objects
 * looked up by id. A missing path or id is logged and gives false.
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
    public class GangGanLinkAction : ForceEngineBaseComponent<UnityGangGanLinkComponent>, IGangGanLinkAction
    {
        public bool InitGangGan(string gangGanChiObjectPath, string rotationDirect, float limitRotationAngleType1, float limitRotationAngleType2, float distance = 0.025f)
        {
            // Needs a prior bind, since forceObj is used without a null check.
            var link = forceObj.UnityObject.transform.Find(gangGanChiObjectPath);
            if (link != null)
            {
                this.forceComponent.InitGangGan(link, rotationDirect, limitRotationAngleType1, limitRotationAngleType2, distance);
                return true;
            }
            else
            {
                Debug.Log("gangGanChiObjectPath不存在");
                return false;
            }

        }
        public bool AddLinkForceObject(float distance, string linkForceObjectID, int ObjectType = 1)
        {
            var obj = engine.GetForceObject(linkForceObjectID);
            if (obj != null)
            {
                return this.forceComponent.AddLinkForceObject(distance, obj, ObjectType);
            }
            else
            {
                Debug.Log("linkForceObjectID不存在");
                return false;
            }
        }
        public bool RemoveLinkForceObject(string linkForceObjectID)
        {
            if (string.IsNullOrEmpty(linkForceObjectID))
            {
                Debug.LogError("linkForceObjectID为空");
                return false;
            }
            var obj = engine.GetForceObject(linkForceObjectID);
            if (obj == null)
            {
                Debug.LogError("找不到指定的力学对象");
                return false;
            }
            // The id taken from the found object is passed on, not the argument.
            return this.forceComponent.RemoveLinkForceObject(obj.ObjectId);
        }
    }
}
