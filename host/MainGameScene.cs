// The MainGame scene and its prefabs, built from the project's components.
using System;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds the MainGame scene's objects each time the scene loads.
    /// </summary>
    public static class MainGameScene
    {
        /// <summary>
        /// Static, so it outlives reloads and GAME_STAGE is applied on the first Build only.
        /// </summary>
        static bool stageSet;

        public static void Build()
        {
            // GAME_STAGE=area,stage[,mode]: the first load plays that stage, as if the stage select had set it
            string[] given = (Environment.GetEnvironmentVariable("GAME_STAGE") ?? "").Split(',');
            // An unset or empty variable splits into one item and is skipped. A non-numeric part
            // makes int.Parse throw.
            if (!stageSet && given.Length >= 2)
            {
                // The mode is reached by stepping changeModeType until modeType equals the third
                // value, so that value must be one the cycle reaches.
                MainGame_Master.setStageIndex(int.Parse(given[0]), int.Parse(given[1]));
                while (given.Length > 2 && MainGame_Master.modeType != int.Parse(given[2])) MainGame_Master.changeModeType();
            }
            // Set even without GAME_STAGE, so a later load never reads it.
            stageSet = true;

            GameObject cam = Obj("MainCamera", null, 4, 37, -18);
            cam.tag = "MainCamera";
            Add<Camera>(cam, c => c.fieldOfView = 40);

            // the title's System is kept across loads; only a start straight into this scene makes one
            if (UnityEngine.Object.FindObjectOfType<Sound>() == null) UnityEngine.Object.Instantiate(Resources.Load("System/System"));

            // sky and sea follow the camera's x; the sea is the trigger a fall ends in
            GameObject skySea = Obj("SkySea");
            Mesh("Sky", skySea.transform, 0, 20, 60);
            GameObject sea = Obj("Sea", skySea.transform, 0, -6);
            sea.tag = "Sea";
            Box(sea, new Vector3(400, 10, 40), true);
            Mesh("SeaSurface", sea.transform, 0, 5);

            // the UI root sits far above the field so that its button boxes never meet the stage
            GameObject uiRoot = Obj("UIRoot", null, 0, 1000);
            // Unity's built-in UI layer.
            uiRoot.layer = 5;
            GameObject uiCam = Obj("Camera", uiRoot.transform);
            Add<Camera>(uiCam, c => { c.orthographic = true; c.orthographicSize = 1; });
            Add<UICamera>(uiCam);
            // The master comes before the UI because MainGameUI.Build takes it. touchAreaObj can
            // only be filled in afterwards.
            MainGame_Master master = Add<MainGame_Master>(uiRoot);
            GameMainUIPanel ui = MainGameUI.Build(uiRoot.transform, master);
            master.touchAreaObj = ui.touchAreaObj;
            uiRoot.transform.localScale = Vector3.one * TitleScene.UiScale;    // NGUI's root: 480 pixels high are 2 units

            GameObject stage = Obj("StageGroup");
            Add<StageGroup>(stage, g =>
            {
                g.skySeaObj = skySea.transform;
                g.blockMaterial = new Material { name = "Block" };
                g.fieldMaterial = new Material { name = "Field" };
                g.areaBlockTextureList = Textures("BlockTexture");
                g.areaFieldTextureList = Textures("FieldTexture");
                g.goalEndBlockMesh = new UnityEngine.Mesh { name = "GoalEndBlock" };
                // Needs a child named DebugDataID with a UILabel under debugButtonSetObj,
                // otherwise this throws.
                g.debugDataID = ui.debugButtonSetObj.transform.Find("DebugDataID").GetComponent<UILabel>();
            });

            master.bossObjTEST = Boss();
        }

        static Texture[] Textures(string name)
        {
            // Six per list, named name0 to name5.
            Texture[] list = new Texture[6];
            for (int i = 0; i < list.Length; i++) list[i] = new Texture { name = name + i };
            return list;
        }

        // The boss stage's objects: the event area, the boss that rises from the sea and chases, the eating boss.
        static GameObject Boss()
        {
            // Everything starts inactive under one root, which is handed to the master.
            GameObject root = Inactive(Obj("BossObj"));
            GameObject chara = Inactive(Obj("BossCharacter", root.transform, -4, -3));
            chara.tag = "Boss";
            // Not kinematic but without gravity, so the boss doesn't fall on its own.
            Add<Rigidbody>(chara, r => r.useGravity = false);
            BoxCollider body = Box(chara, new Vector3(4, 4, 4), true);
            Mesh("Body", chara.transform);
            GameObject eat = Inactive(Obj("EatMouth", chara.transform, 2.5f, 1));
            eat.tag = "Boss";
            Box(eat, new Vector3(2, 3, 4), true);
            Add<BossEatMouth>(eat);
            GameObject eye = Obj("Eye", chara.transform, 1, 1.5f);
            GameObject damageEye = Inactive(Obj("DamageEye", chara.transform, 1, 1.5f));
            GameObject[] marks = new GameObject[6];
            // Six marks along x at -1, -0.6, -0.2, 0.2, 0.6 and 1.0, all hidden.
            for (int i = 0; i < marks.Length; i++) marks[i] = Inactive(Obj("DamageMark" + i, chara.transform, -1 + i * 0.4f, 2));
            Animator animator = Add<Animator>(chara);
            BossCharacter bossChara = Add<BossCharacter>(chara, b =>
            {
                b.animator = animator; b.colliderList = new Collider[] { body }; b.eatObj = eat;
                b.eye = eye; b.damageEye = damageEye; b.damageObjList = marks;
            });

            GameObject eater = Inactive(Obj("Boss", root.transform, -8, -5));
            eater.tag = "Boss";
            Add<Rigidbody>(eater, r => r.useGravity = false);
            Box(eater, new Vector3(3, 3, 4), true);
            Mesh("Body", eater.transform);
            GameObject mouth = Obj("Mouth", eater.transform, 1.5f, 0);
            Box(mouth, new Vector3(1, 2, 4), true);
            Add<BossEatMouth>(mouth);
            Transform target = Obj("MessageTarget", eater.transform, 0, 2).transform;
            Boss boss = Add<Boss>(eater, b => { b.mouthObj = mouth; b.messageTarget = target; });

            GameObject area = Obj("BossEventArea", root.transform, 6, 10);
            area.tag = "BossEvent";
            Box(area, new Vector3(1, 40, 6), true);
            Add<BossEventArea>(area, a => { a.boss = boss; a.bossCharacter = bossChara; });
            return root;
        }
    }
}
