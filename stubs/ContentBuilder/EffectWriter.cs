// Placeholder until the game's effects are packed: writes no effect yet.
using System;

namespace ContentBuilder
{
    public static class EffectWriter
    {
        public static void Write(string assetName, string xnbPath)
        {
            throw new NotImplementedException();
        }
    }
}
