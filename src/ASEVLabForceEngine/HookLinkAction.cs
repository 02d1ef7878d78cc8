/*
 * Connects the bound force object to another force object through UnityHookLinkComponent, breaks
 * that connection, and exposes a LockRotation switch. The target is found by id in ForceEngineMgr
 * and narrowed by an optional child path. The Vector3 overload of ConnectTarget takes both
 * attachment positions as given and connects from the bound component, checking selfChildPath only
 * for existence. The path overload resolves the self side to that child's own component and
 * derives both positions from anchor transforms found by path.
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
    public class HookLinkAction : ForceEngineBaseComponent<UnityHookLinkComponent>, IHookLinkAction
    {
        public bool BreakConnection(string selfChildPath)
        {
            // The path is only checked for existence; the connection broken is the bound
            // component's, whichever child was named.
            if (selfChildPath != "")
            {
                var go = this.forceObj.UnityObject;
                if (go == null || go.transform.Find(selfChildPath) == null)
                {
                    Debug.Log("selfChildPath路径不存在");
                    return false;
                }
            }
            this.forceComponent.BreakConnection();
            return true;
        }

        public bool ConnectTarget(string targetObjectId, string targetChildPath, Vector3 targetPosition, string selfChildPath, Vector3 selfPosition)
        {
            // ToString returns the same string, so a null id throws here rather than failing the
            // lookup.
            var _targetForceObj = engine.GetForceObject(targetObjectId.ToString());
            if (_targetForceObj == null)
            {
                Debug.Log("targetObjectId不存在");
                return false;
            }
            Transform _child = null;
            if (targetChildPath == "")
            {
                _child = _targetForceObj.UnityObject.transform;
            }
            else
            {
                _child = _targetForceObj.UnityObject.transform.Find(targetChildPath);
            }
            if (selfChildPath != "")
            {
                var go = forceObj.UnityObject;
                if (go.transform.Find(selfChildPath) == null)
                {
                    Debug.Log("selfChildPath不存在");
                    return false;
                }
            }
            if (_child != null)
            {
                // The linked object is the force object registered for the found child transform,
                // not the target's root.
                var _childLinkObj = this.engine.GetForceObjectByGameObject(_child.gameObject);
                return this.forceComponent.ConnectTarget(_childLinkObj, targetPosition, selfPosition);
            }
            else
            {
                Debug.Log("targetChildPath不存在");
                return false;
            }
        }
        public bool ConnectTarget(string targetObjectId, string targetChildPath, string targetAnchorPath, string selfChildPath, string selfAnchorPath)
        {
            var targetObj = engine.GetForceObject(targetObjectId);
            if (targetObj == null || targetObj.UnityObject == null)
            {
                return false;
            }

            Transform targetRoot = targetObj.UnityObject.transform;
            // Null and empty paths are treated alike here and leave the target's root in place;
            // the anchor paths below work the same way.
            if (!string.IsNullOrEmpty(targetChildPath))
            {
                targetRoot = targetRoot.Find(targetChildPath);
            }
            if (targetRoot == null)
            {
                return false;
            }

            Transform targetAnchor = targetRoot;
            if (!string.IsNullOrEmpty(targetAnchorPath))
            {
                targetAnchor = targetRoot.Find(targetAnchorPath);
            }
            if (targetAnchor == null)
            {
                return false;
            }


            // selfChildPath goes through the path lookup even when empty, so the self side is
            // whatever component that lookup finds.
            var selfForceComp = GetForceComponentByPath(selfChildPath);
            if (selfForceComp == null || selfForceComp.forceObject.UnityObject == null)
            {
                return false;
            }

            Transform selfRoot = selfForceComp.forceObject.UnityObject.transform;
            Transform selfAnchor = selfRoot;
            if (!string.IsNullOrEmpty(selfAnchorPath))
            {
                selfAnchor = selfRoot.Find(selfAnchorPath);
            }
            if (selfAnchor == null)
            {
                return false;
            }

            // Positions are in the local space of the object each side attaches to, so the
            // connection stays correct if they later move.
            var targetPosition = targetObj.UnityObject.transform.InverseTransformPoint(targetAnchor.position);
            // Example: with selfRoot at (0,1,0), unrotated and unscaled, and the anchor at
            // (0,1.5,0) in world space, selfPosition is (0,0.5,0).
            var selfPosition = selfRoot.InverseTransformPoint(selfAnchor.position);

            // targetObj is the root force object even when targetChildPath named a child; the
            // child only narrows where the anchor is searched.
            return selfForceComp.ConnectTarget(targetObj, targetPosition, selfPosition);
        }
        /// <summary>
        /// Reads false and ignores writes until a bind has set forceComponent.
        /// </summary>
        public bool LockRotation
        {
            get
            {
                if (this.forceComponent == null)
                {
                    return false;
                }
                return this.forceComponent.LockRotation;
            }
            set
            {
                if (this.forceComponent == null)
                {
                    return;
                }
                this.forceComponent.LockRotation = value;
            }
        }
    }
}
