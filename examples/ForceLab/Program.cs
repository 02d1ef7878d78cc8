// The host's part of the lab program: runs a Lua script that builds its scene through the
// stand-ins and drives it through the AgentComponent_* classes.
using System;
using NLua;
using NLua.Exceptions;

namespace ForceLab
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ForceLab <script.lua>");
                return 2;
            }
            using (var lua = new Lua())
            {
                lua.LoadCLRPackage();
                try
                {
                    lua.DoFile(args[0]);
                }
                catch (LuaException e)
                {
                    Console.Error.WriteLine(e.Message);
                    return 1;
                }
            }
            return 0;
        }
    }
}
