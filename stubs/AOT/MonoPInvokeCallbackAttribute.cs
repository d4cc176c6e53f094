// Stand-in for the engine's AOT marker attribute for static methods that native code calls back.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public Type type;
        public MonoPInvokeCallbackAttribute(Type type) { this.type = type; }
    }
}
