// Part of the stand-in for CodeStage Anti-Cheat Toolkit's obscured types: the random keys they
// hide their values with.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        private static readonly Random myRandom = new Random();

        internal static int Next()
        {
            lock (myRandom)
            {
                return myRandom.Next();
            }
        }
    }
}
