// The prefabs the main game loads by path: characters, stage objects, effects and its UI panels.
using System;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Registers with Engine one factory per resource path the main game loads: characters under
    /// Character/, stage pieces and triggers under GameField/, particle effects under Effects/, and
    /// two UI panels. Each factory builds a fresh object tree with Build's helpers and hands the
    /// project component the children it has just made. Every call creates its own meshes and
    /// materials, named after the prefab, so no two built objects share one. Register must run
    /// before any of these paths is loaded; Scenes.Register calls it along with the other scenes'
    /// prefab registrations. The factories keep no state between calls.
    /// </summary>
    public static class MainGamePrefabs
    {
        public const int BlockLayer = 8, PlayerLayer = 9, EnemyLayer = 12;

        public static void Register()
        {
            // One path per index below TitleGacha.Charas, with the index as two digits: i = 7
            // gives "PlayerCharacter07" and i = 12 gives "PlayerCharacter12".
            for (int i = 0; i < TitleGacha.Charas; i++)
            {
                // name is declared inside the loop body, so each lambda captures its own copy;
                // capturing i instead would share the single for-loop variable, and every factory
                // would see its final value.
                string name = "PlayerCharacter" + (i / 10) + (i % 10);
                Engine.RegisterPrefab("Character/" + name, () => Player(name));
            }
            Engine.RegisterPrefab("Character/ChaseCharacter", Chase);

            // A foreach variable is fresh on each iteration, so each lambda keeps its own block
            // name; all seven are built the same way and differ only in their mesh and material
            // names.
            foreach (string name in new[] { "block", "blockTop", "blockTopLeft", "blockTopRight", "blockCenter", "blockLeft", "blockRight" })
                Engine.RegisterPrefab("GameField/" + name, () => Block(name));
            // The set action runs last in Enemy's field setter, after life, gravityLimit and
            // jumpPow are given, so a variant can override any of them; BigBokan takes life 2 and
            // a 1.5 scale.
            Engine.RegisterPrefab("GameField/Bokan", () => Enemy("Bokan", 1));
            Engine.RegisterPrefab("GameField/BigBokan", () => Enemy("BigBokan", 2, e => e.transform.localScale = Vector3.one * 1.5f));
            Engine.RegisterPrefab("GameField/Toge", () => Enemy("Toge", 1, e => e.isInvincibleEnemy = true));
            Engine.RegisterPrefab("GameField/Pata", () => Enemy("Pata", 1, e => e.isSkyEnemy = true));
            Engine.RegisterPrefab("GameField/BBokan", () => Enemy("BBokan", 1, e => e.isBossBokan = true));
            Engine.RegisterPrefab("GameField/BEndBokan", () => Enemy("BEndBokan", 1, e => e.isBossEnd = true));
            Engine.RegisterPrefab("GameField/Coin", Coin);
            Engine.RegisterPrefab("GameField/GoalArea", Goal);
            Engine.RegisterPrefab("GameField/JumpPoint", JumpPoint);
            Engine.RegisterPrefab("GameField/StageSet00", StageSet);
            Engine.RegisterPrefab("GameField/BackFieldSet00", BackField);
            // Each tutorial trigger uses its string as both object name and tag, with a 1 × 200 ×
            // 4 box around its pivot.
            foreach (string tag in new[] { "TutorialJump", "TutorialJumpPow", "TutorialJumpPowClear", "TutorialFlyingJump", "TutorialFlyingEnd",
                "TutorialFlyingFall", "TutorialFirstJump", "TutorialDoubleJump", "TutorialEndMessage" })
                Engine.RegisterPrefab("GameField/" + tag, () => Trigger(tag, tag, new Vector3(1, 200, 4)));
            // Built like the tutorial triggers but with a shorter 1 × 40 × 6 box.
            Engine.RegisterPrefab("GameField/BossEndArea", () => Trigger("BossEndArea", "BossEndArea", new Vector3(1, 40, 6)));

            // Only these six get OneShotEffect; DashSmoke and FlyEffect below are the same
            // particle object without it.
            foreach (string name in new[] { "JumpEffect", "JumpEffect036", "Splash", "EatEffect", "BBokanClash", "BBokanEndClash" })
                Engine.RegisterPrefab("Effects/" + name, () => Effect(name, true));
            foreach (string name in new[] { "DashSmoke", "FlyEffect" })
                Engine.RegisterPrefab("Effects/" + name, () => Effect(name, false));

            Engine.RegisterPrefab("UI/UI_GameStartReadyPanel", ReadyPanel);
            Engine.RegisterPrefab("UI/UI_TrySelectBlackPanel", BlackPanel);
        }

        /// <summary>
        /// Rotate, Scale and Center nest, so the Body mesh turns and scales with the two inner
        /// transforms, while Shadow hangs straight off the root and takes neither.
        /// </summary>
        static GameObject Player(string name)
        {
            GameObject go = Obj(name);
            go.tag = "Player";
            go.layer = PlayerLayer;
            // A radius of 0.5 with a height of 1 makes the capsule a sphere; its centre at y 0.5
            // places it between y 0 and 1, resting on the pivot.
            CharacterController cc = Add<CharacterController>(go, c => { c.radius = 0.5f; c.height = 1f; c.center = new Vector3(0, 0.5f, 0); });
            Animator animator = Add<Animator>(go);
            Transform rotate = Obj("Rotate", go.transform).transform;
            Transform scale = Obj("Scale", rotate).transform;
            // Scale gets its own Animator, apart from the root one; only the root Animator is
            // passed to PlayerCharacter.
            Add<Animator>(scale.gameObject);
            // Raised 0.5 to sit at the middle of the controller's sphere.
            Transform center = Obj("Center", scale, 0, 0.5f).transform;
            Mesh("Body", center);
            Transform shadow = Mesh("Shadow", go.transform).transform;
            GameObject area = Obj("ActiveArea", go.transform);
            area.tag = "ActiveArea";
            // The trigger box is 40 wide and centred 10 ahead, so it spans x −10 to 30 around the
            // player, y −50 to 50 and z −5 to 5.
            Box(area, new Vector3(40, 100, 10), true, new Vector3(10, 0, 0));
            // Unity reports trigger contacts only when one of the pair has a Rigidbody; being
            // kinematic and without gravity, it leaves the area where its parent puts it.
            Add<Rigidbody>(area, r => { r.isKinematic = true; r.useGravity = false; });
            Add<PlayerCharacter>(go, p =>
            {
                p.cController = cc; p.rotate = rotate; p.scale = scale; p.center = center; p.animator = animator;
                // The placeholder has no rolling, propeller or swinging parts, so these lists are
                // given empty arrays.
                p.rollY_ObjList = new Transform[0]; p.properaEffectList = new GameObject[0]; p.swingY_ObjList = new Transform[0];
                p.material = new Material { name = name };
                p.shadow = shadow;
            });
            return go;
        }

        /// <summary>
        /// No tag is set here. The controller has the same shape as the player's, and the skinned
        /// Body gets the "Chick" mesh while endMesh holds a separate "ChickEnd" mesh.
        /// </summary>
        static GameObject Chase()
        {
            GameObject go = Obj("ChaseCharacter");
            go.layer = PlayerLayer;
            CharacterController cc = Add<CharacterController>(go, c => { c.radius = 0.5f; c.height = 1f; c.center = new Vector3(0, 0.5f, 0); });
            Animator animator = Add<Animator>(go);
            SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(Obj("Body", go.transform), s => s.sharedMesh = new UnityEngine.Mesh { name = "Chick" });
            ChaseCharacter chase = Add<ChaseCharacter>(go, c => { c.cController = cc; c.animator = animator; c.skinMesh = skin; c.endMesh = new UnityEngine.Mesh { name = "ChickEnd" }; });
            Add<ChaseEnabledCheck>(go, e => { e.mainScript = chase; e.animator = animator; });
            return go;
        }

        /// <summary>
        /// The solid 1 × 1 × 3 box and kinematic body are both handed to StageBlock, and the tag
        /// and block layer are set on the same object.
        /// </summary>
        static GameObject Block(string name)
        {
            GameObject go = Obj(name);
            go.tag = "StageBlock";
            go.layer = BlockLayer;
            Add<MeshFilter>(go, f => f.mesh = new UnityEngine.Mesh { name = name });
            Add<MeshRenderer>(go, r => r.material = new Material { name = name });
            BoxCollider box = Box(go, new Vector3(1, 1, 3));
            Rigidbody body = Add<Rigidbody>(go, r => { r.isKinematic = true; r.useGravity = false; });
            Add<StageBlock>(go, b => { b.blockCollider = box; b.rigidBody = body; });
            return go;
        }

        /// <summary>
        /// Unlike the player's, this controller keeps the default centre, and a solid 1 × 1 × 1 box
        /// sits alongside it.
        /// </summary>
        static GameObject Enemy(string name, int life, Action<Enemy> set = null)
        {
            GameObject go = Obj(name);
            go.tag = "Enemy";
            go.layer = EnemyLayer;
            CharacterController cc = Add<CharacterController>(go, c => { c.radius = 0.5f; c.height = 1f; });
            Box(go, new Vector3(1, 1, 1));
            Animator animator = Add<Animator>(go);
            Transform rotate = Obj("Rotate", go.transform).transform;
            Transform scale = Obj("Scale", rotate).transform;
            Mesh("Body", scale);
            Enemy enemy = Add<Enemy>(go, e =>
            {
                e.cController = cc; e.animator = animator; e.rotate = rotate; e.scale = scale;
                e.life = life; e.gravityLimit = -35; e.jumpPow = 10;
                if (set != null) set(e);
            });
            Add<EnabledCheck>(go, e => { e.mainScript = enemy; e.animator = animator; });
            return go;
        }

        /// <summary>
        /// The 1 × 1 × 3 box is a trigger, and the GetEffect particle child starts inactive.
        /// </summary>
        static GameObject Coin()
        {
            GameObject go = Obj("Coin");
            go.tag = "Coin";
            Mesh("CoinMesh", go.transform);
            BoxCollider box = Box(go, new Vector3(1, 1, 3), true);
            GameObject effect = Inactive(Obj("GetEffect", go.transform));
            Add<ParticleSystem>(effect);
            Add<Coin>(go, c => { c.collider = box; c.effect = effect; });
            return go;
        }

        /// <summary>
        /// The trigger box is centred 10 up with a height of 20, so it covers y 0 to 20 above the
        /// pivot; BonusBox and ClearCoinEffect both sit at y 2 and start inactive.
        /// </summary>
        static GameObject Goal()
        {
            GameObject go = Obj("GoalArea");
            go.tag = "Goal";
            Box(go, new Vector3(1, 20, 4), true, new Vector3(0, 10, 0));
            Mesh("GoalFlag", go.transform, 0, 1);
            GameObject box = Inactive(Obj("BonusBox", go.transform, 0, 2));
            Add<Animator>(box);
            AnimationEvent openEvent = Add<AnimationEvent>(box);
            GameObject particle = Inactive(Obj("ClearCoinEffect", go.transform, 0, 2));
            ParticleSystem ps = Add<ParticleSystem>(particle);
            Add<MeshRenderer>(particle);
            Add<ClearCoinEffect>(particle);
            Add<GoalArea>(go, g => { g.bonusBoxObj = box; g.particleObj = particle; g.particleSystem = ps; g.openBoxEvent = openEvent; g.eventStartTime = 1f; g.speed = 5f; });
            return go;
        }

        /// <summary>
        /// The trigger box is centred 0.5 up with a height of 2, so it spans y −0.5 to 1.5.
        /// </summary>
        static GameObject JumpPoint()
        {
            GameObject go = Obj("JumpPoint");
            go.tag = "JumpPoint";
            Box(go, new Vector3(0.5f, 2, 4), true, new Vector3(0, 0.5f, 0));
            Add<JumpPoint>(go);
            return go;
        }

        /// <summary>
        /// The 13 × 50 × 3 trigger box sits on the root, and StageSet receives the empty Set child
        /// as well as that box.
        /// </summary>
        static GameObject StageSet()
        {
            GameObject go = Obj("StageSet00");
            go.tag = "FieldSet";
            GameObject set = Obj("Set", go.transform);
            BoxCollider area = Box(go, new Vector3(13, 50, 3), true);
            Add<StageSet>(go, s => { s.set = set.transform; s.activeAreaCollider = area; });
            return go;
        }

        /// <summary>
        /// Scenery only: two meshes placed apart, with no colliders.
        /// </summary>
        static GameObject BackField()
        {
            GameObject go = Obj("BackFieldSet00");
            Mesh("Island", go.transform, 20, -1, 20);
            Mesh("Cloud", go.transform, 10, 20, 40);
            return go;
        }

        /// <summary>
        /// A tagged trigger box with no script of its own.
        /// </summary>
        static GameObject Trigger(string name, string tag, Vector3 size)
        {
            GameObject go = Obj(name);
            go.tag = tag;
            Box(go, size, true);
            return go;
        }

        static GameObject Effect(string name, bool oneShot)
        {
            GameObject go = Obj(name);
            Add<ParticleSystem>(go);
            Add<MeshRenderer>(go, r => r.material = new Material { name = name });
            if (oneShot) Add<OneShotEffect>(go);
            return go;
        }

        /// <summary>
        /// MaskHole starts at zero scale and ReadyGo starts inactive; GameStartReadyPanel gets
        /// both.
        /// </summary>
        static GameObject ReadyPanel()
        {
            GameObject go = Obj("UI_GameStartReadyPanel");
            GameObject hole = Sprite("MaskHole", go.transform).gameObject;
            hole.transform.localScale = Vector3.zero;
            GameObject readyGo = Inactive(Obj("ReadyGo", go.transform));
            Add<Animator>(readyGo);
            ReadyGo ready = Add<ReadyGo>(readyGo);
            Add<GameStartReadyPanel>(go, p => { p.maskHole = hole; p.readyGo = ready; });
            return go;
        }

        /// <summary>
        /// The tween runs from the hole's starting scale of 20 down to 0 over 0.6 s and is created
        /// disabled, so it does not start when the panel goes live.
        /// </summary>
        static GameObject BlackPanel()
        {
            GameObject go = Obj("UI_TrySelectBlackPanel");
            GameObject hole = Sprite("MaskHole", go.transform).gameObject;
            hole.transform.localScale = Vector3.one * 20;
            TweenScale tween = Add<TweenScale>(hole, t => { t.from = Vector3.one * 20; t.to = Vector3.zero; t.duration = 0.6f; t.enabled = false; });
            // The panel is built before the buttons because they bind to its gameRetry and
            // backStageSelect methods, which need the instance.
            TrySelectBlackPanel panel = Add<TrySelectBlackPanel>(go, p => { p.maskHole = hole; p.tweenMaskScale = tween; });
            GameObject retry = Inactive(Button("RetryButton", go.transform, panel.gameRetry, -120, -100));
            Label("Label", retry.transform, "Retry");
            GameObject back = Inactive(Button("BackButton", go.transform, panel.backStageSelect, 120, -100));
            Label("Label", back.transform, "Back");
            // Set after Add returns, since the two buttons exist only at this point; both start
            // inactive.
            panel.trySelectUIList = new[] { retry, back };
            return go;
        }
    }
}
