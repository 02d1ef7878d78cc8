using System;
using System.IO;
using AgentSystem;
using AgentSystemExtension;
using NLua;
using Nd.VLab.ForceEngine;
using UnityEngine;
using Xunit;

// The engine, the agent manager and the container are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ForceEngine.Tests
{
    /// <summary>
    /// Builds scenes as a lab script does: models as agents, put into the engine through the
    /// ForceEngine component, which registers the actions in the container on first use.
    /// </summary>
    public static class Lab
    {
        private static ulong _lastEntity = 1000;

        public static readonly AgentComponent_ForceEngine Engine = new AgentComponent_ForceEngine();

        /// <summary>
        /// A new model with children ("a", "a/b") at the given x, in the engine with grams of mass.
        /// </summary>
        public static Agent Model(out ulong entity, out string id, int grams, params (string path, float x)[] children)
        {
            var agent = Scene(out entity, children);
            id = Engine.AddForceObject(entity, "", grams, false);
            return agent;
        }

        /// <summary>
        /// The model as an agent of the scene, not yet in the engine.
        /// </summary>
        public static Agent Scene(out ulong entity, params (string path, float x)[] children)
        {
            entity = ++_lastEntity;
            var root = new GameObject("model" + entity);
            foreach (var (path, x) in children)
            {
                var slash = path.LastIndexOf('/');
                var child = new GameObject(path.Substring(slash + 1));
                child.transform.parent = root.transform.Find(slash < 0 ? "" : path.Substring(0, slash));
                child.transform.position = new Vector3(x, 0, 0);
            }
            return AgentSystem.AgentSystem.singleton.manager.AddAgent(entity, root);
        }

        /// <summary>
        /// A component of the agent bound to the engine object id.
        /// </summary>
        public static T Bound<T>(Agent owner, string id) where T : AgentComponentBase, new()
        {
            dynamic component = new T { Owner = owner };
            Assert.True(component.BindForceObject(id));
            return component;
        }

        /// <summary>
        /// The engine's component of the object, to see what a call reached.
        /// </summary>
        public static T EngineComponent<T>(string id) where T : BasePhysicsComponent
        {
            return ForceEngineMgr.Instance.GetForceObject(id).GetComponent<T>();
        }

        /// <summary>
        /// A Lua function that counts its calls in `calls` and keeps its last arguments in `last`;
        /// the agent's instance table is { name = 'lab' }.
        /// </summary>
        public static LuaFunction Recorder(Lua lua, Agent agent)
        {
            agent.insTable = (LuaTable)lua.DoString("return { name = 'lab' }")[0];
            return (LuaFunction)lua.DoString("calls = 0 return function(...) calls = calls + 1 last = {...} end")[0];
        }

        public static object[] Last(Lua lua)
        {
            return lua.DoString("return table.unpack(last)");
        }

        /// <summary>
        /// What act writes to the standard output and error.
        /// </summary>
        public static string Logged(Action act)
        {
            var (output, error, log) = (Console.Out, Console.Error, new StringWriter());
            Console.SetOut(log);
            Console.SetError(log);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
            }
            return log.ToString();
        }
    }
}
