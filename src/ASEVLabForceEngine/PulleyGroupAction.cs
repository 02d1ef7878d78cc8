/*
 * Forwards pulley-group setup and control to the PulleyGroupComponent added when this action is
 * bound. That covers creating and deleting pulleys by id, moving them into or out of a static or
 * dynamic group, and binding the handle, tray, dynamic group and pulley transforms to axes. It
 * also covers linking the handle and tray to pulleys, ropes, tray mass, dragging and movement
 * limits, and reading the handle force. Every member first checks that a bind produced a
 * component; without one, bool methods return false, void ones do nothing and GetHandleForceValue
 * returns -1. The class also implements IPulleyGroupComponent, so it can be used where that
 * interface is expected.
 */
using Nd.VLab.ForceEngine;
using AgentAttributeInCSharp;
using ASETool;
using NLua;
using Autofac;
using UnityEngine;

namespace ASEVLabForceEngine
{
    /// <summary>
    /// Each resolution is its own instance, so each bound force object gets its own pulley group.
    /// </summary>
    [Autofac.Register(Singleton = false)]
    public class PulleyGroupAction : ForceEngineBaseComponent<PulleyGroupComponent>, IPulleyGroupAction, IPulleyGroupComponent
    {
        /// <summary>
        /// transformPath and the int axis are passed on unchanged; how they are read is up to the
        /// component.
        /// </summary>
        public bool BindDynamicGroupTransform(string transformPath, int moveAxis)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.BindDynamicGroupTransform(transformPath, moveAxis);
        }

        public bool BindHandleTransform(string transformPath, int moveAxis)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.BindHandleTransform(transformPath, moveAxis);
        }

        public bool BindPulleyTransform(string pulleyId, string transformPath, int rotateAxis)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.BindPulleyTransform(pulleyId, transformPath, rotateAxis);
        }

        public bool BindTrayTransform(string transformPath, int moveAxis)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.BindTrayTransform(transformPath, moveAxis);
        }

        public bool CreatePulley(string pulleyId, string transformPath, int rotateAxis)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.CreatePulley(pulleyId, transformPath, rotateAxis);
        }

        public bool DeletePulley(string pulleyId)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.DeletePulley(pulleyId);
        }

        public bool PutPulleyIntoDynamicGroup(string pulleyId)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.PutPulleyIntoDynamicGroup(pulleyId);
        }

        public bool PutPulleyIntoStaticGroup(string pulleyId)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.PutPulleyIntoStaticGroup(pulleyId);
        }

        public bool RemovePulleyFromDynamicGroup(string pulleyId)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.RemovePulleyFromDynamicGroup(pulleyId);
        }

        public bool RemovePulleyFromStaticGroup(string pulleyId)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.RemovePulleyFromStaticGroup(pulleyId);
        }

        /// <summary>
        /// With no component the call does nothing, so the caller gets no sign that it was dropped.
        /// </summary>
        public void SetEffectiveLineNumber(int effectiveLineNumber)
        {
            if (forceComponent != null)
            {
                forceComponent.SetEffectiveLineNumber(effectiveLineNumber);
            }
        }

        /// <summary>
        /// The group type is a plain int handed on unchanged.
        /// </summary>
        public void ChangePulleyGroupType(int _type)
        {
            if (forceComponent != null)
            {
                forceComponent.ChangePulleyGroupType(_type);
            }
        }

        public bool SetHandleConnectPulley(string pulleyId, int dir)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.SetHandleConnectPulley(pulleyId, dir);
        }

        /// <summary>
        /// -1 stands for no bound component; a caller can't tell it apart from a reading of -1 by
        /// the component.
        /// </summary>
        public float GetHandleForceValue()
        {
            if (forceComponent == null)
            {
                return -1;
            }
            return this.forceComponent.GetHandleForceValue();
        }

        /// <summary>
        /// Like the other void members, this returns quietly when nothing is bound.
        /// </summary>
        public void SetTrayMass(float value)
        {
            if (forceComponent == null)
            {
                return;
            }
            this.forceComponent.SetTrayMass(value);
        }


        /// <summary>
        /// All paths, the pulley id and _type go to the component as given; only the component's
        /// presence is checked here.
        /// </summary>
        public bool InitLineRope(string pulleyId, string _startpath, string _endpath, string _body, string _pulleypath, int _type)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.InitLineRope(pulleyId, _startpath, _endpath, _body, _pulleypath, _type);
        }
        public bool RopeDefaultSetting(string _matpath, float _radius)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.RopeDefaultSetting(_matpath, _radius);
        }
        public bool DeleteRope(string ropeId)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.DeleteRope(ropeId);
        }

        /// <summary>
        /// dir is an int passed on unchanged, as in SetHandleConnectPulley.
        /// </summary>
        public bool SetTrayConnectPulley(string pulleyId, int dir)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.SetTrayConnectPulley(pulleyId, dir);
        }

        public void SetDragObject(bool input)
        {
            if (forceComponent == null)
            {
                return;
            }
            forceComponent.SetDragObject(input);
        }

        public bool SetMaxMoveDis(float dis)
        {
            if (forceComponent == null)
            {
                return false;
            }
            return forceComponent.SetMaxMoveDis(dis);
        }
    }
}
