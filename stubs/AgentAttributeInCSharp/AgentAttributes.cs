// Stand-in for the lab program's attributes that mark what Lua may call.
using System;

namespace AgentAttributeInCSharp
{
    public enum LUAACCESSTYPE
    {
        LUAACCESSTYPE_TRUE,
        ALL,
        EnableAccess
    }

    public enum FUNCNETPRO
    {
        LOCAL
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class AgentAttriInFunctionAttribute : Attribute
    {
        public LUAACCESSTYPE LuaAccess { get; set; }
        public FUNCNETPRO FuncNetPro { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AgentAttriInPropertyAttribute : Attribute
    {
        public bool isreplicate { get; set; }
    }
}
