// Stand-in for the lab program's tool library: the coloured logger (colour ignored) and the
// entity binding that takes an agent's GameObject.
using UnityEngine;

namespace ASETool
{
    public static class ColoredLogger
    {
        public static void LogError(Color color, string message) => Debug.LogError(message);

        public static void LogDebug(Color color, string format, params object[] args) => Debug.Log(string.Format(format, args));
    }

    public interface ISRBindEntity
    {
        bool Bind(ulong entityID);
    }
}

namespace ASETool.SR
{
    public class SRBaseBindEntity
    {
        public GameObject GO;

        public virtual bool Bind(ulong entityID)
        {
            GO = AgentSystem.AgentSystem.singleton.manager.GetAgentById(entityID)?.agentObj;
            return GO != null;
        }
    }
}
