// Registers the scenes by name and index, as the build settings would, and the prefabs the code loads by path.
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("00Title", 0, TitleScene.Build);
            Engine.RegisterScene("01MainGame", 1, MainGameScene.Build);
            Engine.RegisterScene("09StageCreate", 2, StageCreateScene.Build);
            Resources.RegisterArt("Sounds/", path => new AudioClip());
            TitleScene.RegisterPrefabs();
            MainGamePrefabs.Register();
            StageCreateScene.RegisterPrefabs();
        }
    }
}
