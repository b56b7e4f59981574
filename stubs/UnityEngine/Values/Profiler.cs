// Stand-in for Unity's UnityEngine.Profiler (engine not available here): heap size read from the .NET garbage collector.
using System;

namespace UnityEngine
{
    public static class Profiler
    {
        public static uint usedHeapSize => (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);
    }
}
