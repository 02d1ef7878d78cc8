/*
 * Serves as one shared entry point to the ForceEngineMgr singleton, and building it initializes
 * the engine from the MechanicEngine folder under the streaming assets path. Its methods register
 * an agent's GameObject, or a child of it, as a force object; remove and toggle force objects; set
 * whether two objects ignore each other's collisions; and start or stop the simulation.
 * AddForceObject finds the entity through the AgentSystem agent manager and returns the new
 * object's id, or "" when any step fails. That id is what the other methods and the action
 * classes' BindForceObject take.
 */
using Nd.VLab.ForceEngine;
using UnityEngine;
using AgentAttributeInCSharp;
using ASETool;
using NLua;
using Autofac;
using AgentSystem;

namespace ASEVLabForceEngine
{
    /// <summary>
    /// One shared instance, so the engine initialization in the constructor runs once per
    /// container.
    /// </summary>
    [Autofac.Register(Singleton = true)]
    public class ForceEngineAction : IForceEngineAction
    {
        ForceEngineMgr engine = ForceEngineMgr.Instance;
        public ForceEngineAction()
        {
            engine.Init(Application.streamingAssetsPath + "/MechanicEngine");

        }
        public string AddForceObject(ulong entityID, string childPath, float mass, bool isStatic)
        {
            if (engine == null)
            {
                return "";
            }
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentById(entityID);

            if (agent == null)
            {
                return "";
            }
            var root = agent.agentObj;
            // childPath is relative to the agent's root transform; a missing child makes Find
            // return null, which ?. carries through to the empty-id return.
            GameObject obj = root.transform.Find(childPath)?.gameObject;
            if (obj == null)
            {
                return "";
            }
            // The agent root goes in as the last argument; the overload below, which registers the
            // root itself, passes null there.
            var forceObject = engine.AddForceObject(entityID, obj, mass, isStatic, root);
            if (forceObject == null)
            {
                return "";
            }
            return forceObject.ObjectId;
        }
        public string AddForceObject(ulong entityID, float mass, bool isStatic)
        {
            if (engine == null)
            {
                return "";
            }
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentById(entityID);
            if (agent == null)
            {
                return "";
            }
            var root = agent.agentObj;
            var forceObject = engine.AddForceObject(entityID, root, mass, isStatic, null);
            if (forceObject == null)
            {
                return "";
            }
            return forceObject.ObjectId;
        }
        public void IgnoreObjectCollision(string obj1, string obj2, bool ignore)
        {
            var tObj1 = engine.GetForceObject(obj1);
            var tObj2 = engine.GetForceObject(obj2);
            engine.IgnoreObjectCollision(tObj1, tObj2, ignore);
        }
        public void RemoveForceObject(string objectId)
        {
            engine.RemoveForceObject(objectId);
        }

        public void SetEnable(string objectId, bool enable)
        {
            // An unknown objectId is ignored.
            engine.GetForceObject(objectId)?.SetEnable(enable);
        }

        public void StartSimulation()
        {
            engine.StartSimulation();
        }
        public void StopSimulation()
        {
            engine.StopSimulation();
        }
    }
}
