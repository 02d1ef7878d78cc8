// Stand-in for the lab program's agent system: the agents (models in the scene, by entity id),
// their manager and the base of the Lua components.
using System.Collections.Generic;
using NLua;
using UnityEngine;

namespace AgentSystem
{
    public class AgentSystem
    {
        public static AgentSystem singleton { get; } = new AgentSystem();

        public AgentManager manager { get; } = new AgentManager();
    }

    public class AgentManager
    {
        private readonly Dictionary<ulong, Agent> _agents = new Dictionary<ulong, Agent>();

        public Agent GetAgentById(ulong entityId)
        {
            _agents.TryGetValue(entityId, out var agent);
            return agent;
        }

        /// <summary>
        /// Puts a model into the scene as an agent; the host calls it, the lab program does it itself.
        /// </summary>
        public Agent AddAgent(ulong entityId, GameObject agentObj)
        {
            var agent = new Agent { agentObj = agentObj };
            _agents[entityId] = agent;
            return agent;
        }
    }

    public class Agent
    {
        public GameObject agentObj;
        public LuaTable insTable;
    }

    public class AgentComponentBase
    {
        public Agent Owner { get; set; }
    }
}
