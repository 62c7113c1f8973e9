// The 00Title scene (title, stage select, menu, gacha, character select) and its prefabs.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class TitleScene
    {
        public static void Build()
        {
        }

        public static void RegisterPrefabs()
        {
        }
    }
}
