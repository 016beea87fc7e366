// Placeholder until the ship models are written: writes no model yet.
using System;

namespace ContentBuilder
{
    public static class ModelWriter
    {
        public static void Write(string assetName, string xnbPath)
        {
            throw new NotImplementedException();
        }
    }
}
