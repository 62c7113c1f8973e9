// The 00Title scene (title, stage select, menu, gacha, character select) and its prefabs,
// built from the project's components as the scene would hold them. Art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds the title scene's world objects and UI, handing the same arrays and objects to
    /// several components so they share references.
    /// </summary>
    public static class TitleScene
    {
        /// <summary>
        /// Each area has fifteen stage boxes laid out five per row in three rows, and ten gem
        /// slots.
        /// </summary>
        public const int Areas = 5, Stages = 15, Gems = 10;
        /// <summary>
        /// Area a sits at x = 12a, so area 3 is at 36. The UI root is scaled so 480 UI units equal
        /// 2 world units.
        /// </summary>
        public const float AreaSpan = 12f, UiScale = 2f / 480f;

        /// <summary>
        /// The world is built first, then the UI. SelectUI_Master is added last so every field it
        /// receives points at an object that is already built.
        /// </summary>
        public static void Build()
        {
            // ---- world: camera, areas, menu ----
            GameObject cam = Obj("MainCamera");
            // The MainCamera tag is what Camera.main finds, and the shell's point command uses it.
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            // A gravity-free rigidbody with drag 3 slows to a stop after any push.
            Add<Rigidbody>(cam, r => { r.useGravity = false; r.drag = 3f; });
            Add<LockCameraAspect_Custom>(cam, l => { l.ON = true; l.isLandscape = true; });

            // Every area symbol and every stage box receives these same four materials.
            Material symbolOpen = new Material { name = "SymbolOpen" }, symbolLock = new Material { name = "SymbolLock" };
            Material boxOpen = new Material { name = "BoxOpen" }, boxLock = new Material { name = "BoxLock" };
            Transform[] areaTargets = new Transform[Areas];
            AreaSymbolObj[] symbols = new AreaSymbolObj[Areas];
            BossCoin[] coins = new BossCoin[Areas];
            for (int a = 0; a < Areas; a++)
            {
                float x = a * AreaSpan;
                areaTargets[a] = Obj("AreaTarget" + a, null, x, 0, 0).transform;
                GameObject area = Obj("Area" + a, null, x, 0, 2);
                GameObject symbolBase = Obj("SymbolBase", area.transform);
                GameObject[] gems = new GameObject[Gems];
                // The gems run from x -2.25 to 2.25 in steps of 0.5 at height 2.5, all hidden.
                for (int g = 0; g < Gems; g++) gems[g] = Inactive(Obj("Gem" + g, area.transform, -2.25f + g * 0.5f, 2.5f, 0));
                StageSelectBox[] boxes = new StageSelectBox[Stages];
                // Columns are 1.5 apart starting 5 left of the area, and rows step back 1.3 in z.
                // For example, area 1 stage 7 lands at x = 12 - 5 + 2 × 1.5 = 10 and z = -1.3.
                for (int s = 0; s < Stages; s++) boxes[s] = StageBox(a, s, x - 5f + (s % 5) * 1.5f, -(s / 5) * 1.3f, boxOpen, boxLock);
                coins[a] = Coin(a, x + 2.5f);
                // Add runs the setup lambda immediately within this iteration, so capturing the
                // loop variable a reads its current value.
                symbols[a] = Add<AreaSymbolObj>(area, o =>
                {
                    o.areaIndex = a;
                    o.areaTagTarget = Obj("AreaTagTarget", area.transform, 0, 3, 0).transform;
                    o.stageSelectBoxList = boxes;
                    o.bossCoin = coins[a];
                    o.bossCoinObj = coins[a].gameObject;
                    o.openEffect = Inactive(Obj("OpenEffect", area.transform));
                    o.symbolOpenMaterial = symbolOpen; o.symbolLockMaterial = symbolLock;
                    o.openMaterial = boxOpen; o.lockMaterial = boxLock;
                    o.meshRenderer = Mesh("Symbol", symbolBase.transform);
                    // The clear marker sits one unit to the right of the area's centre.
                    o.clearHiyokoObj = Mesh("ClearHiyoko", area.transform, 1, 0, 0);
                    o.numNomalColor = new Color(1f, 0.7f, 0.2f); o.clearColor = Color.yellow;
                    o.bossGemList = gems;
                    o.getGemEffect = Inactive(Obj("GetGemEffect", area.transform));
                    o.getGemLineEffect = Inactive(Obj("GetGemLineEffect", area.transform)).transform;
                    o.gemRollTarget = Inactive(Obj("GemRollTarget", area.transform)).transform;
                    // GemPosTarget is a child of the hidden roll target, so it is inactive in the
                    // hierarchy even though its own flag is on.
                    o.gemPosTarget = Obj("GemPosTarget", o.gemRollTarget).transform;
                });
            }
            Transform startCamPos = Obj("StartCamPos", null, 0, 2.5f, -9).transform;
            Transform startCamLook = Obj("StartCamLookTarget", null, 0, 1, 0).transform;
            Transform stageCamPos = Obj("StageCamPos", null, 0, 4.5f, -6.5f).transform;
            // The pad variant of the stage camera position sits one unit higher and one unit
            // farther back than the normal one.
            Transform stageCamPosPad = Obj("StageCamPos_Pad", null, 0, 5.5f, -7.5f).transform;
            Transform stageCamLook = Obj("StageCamLookTarget", null, 0, 0, -0.5f).transform;
            GameObject menu = Obj("Menu", null, 0, 0, 40);
            string[] menuNames = { "Help", "Gacha", "Present", "Ranking", "ParkApp", "StageCreate" };
            Transform[] menuTargets = new Transform[menuNames.Length];
            // The six targets are spaced one unit apart from -2.5 to 2.5. MenuPanel derives each
            // button's name from its target's name.
            for (int i = 0; i < menuNames.Length; i++) menuTargets[i] = Obj(menuNames[i] + "Target", menu.transform, -2.5f + i, 0, 0).transform;

            // ---- UI: root, camera, panels ----
            GameObject ui = Obj("UIRoot", null, 0, -100, 0);
            // Obj copies the parent's layer, so every UI object built under UIRoot after this line
            // is on layer 5 as well.
            ui.layer = 5;
            ui.transform.localScale = Vector3.one * UiScale;
            // The UI camera is orthographic with size 1, placed 500 local units in front of the
            // root.
            GameObject uiCam = Obj("Camera", ui.transform, 0, 0, -500);
            Add<Camera>(uiCam, c => { c.orthographic = true; c.orthographicSize = 1f; });
            Add<UICamera>(uiCam);

            GameObject select = Obj("SelectUI", ui.transform);
            GameObject stagePanel = Obj("StageSelectPanel", ui.transform);
            BoxCollider dragArea = Box(stagePanel, new Vector3(800, 480, 1));
            // The character select and gacha panels are built first because MenuPanel needs the
            // gacha panel and its camera.
            GameObject charaSelect = TitleGacha.CharacterSelectPanel(ui.transform);
            GameObject gachaCamera, gachaPanel = TitleGacha.GachaPanel(ui.transform, out gachaCamera);
            GameObject menuPanel = MenuPanel(ui.transform, menu, menuTargets, gachaPanel, gachaCamera);

            GameObject left = Obj("LeftIcon", stagePanel.transform, -360, 0), right = Obj("RightIcon", stagePanel.transform, 360, 0);
            Add<StageSelectPanel>(stagePanel, p =>
            {
                p.areaSymbolObjList = symbols;
                p.bossCoinList = coins;
                p.characterSelectObj = charaSelect;
                // The full-panel drag box is the only collider in this list.
                p.stageSelectColliderList = new Collider[] { dragArea };
                p.characterSelectDragObj = charaSelect;
                // The lambda runs after the StageSelectPanel is added, so its methods can be bound
                // to the tutorial buttons built here.
                p.stageTutorialObj = Inactive(Button("StageTutorial", stagePanel.transform, p.stageTutorialOpenWindow));
                // The tutorial window and mask are children of the tutorial button, so they are
                // hidden with it.
                p.stageTutorialWindowObj = Inactive(Obj("StageTutorialWindow", p.stageTutorialObj.transform));
                p.stageTutorialMaskObj = Inactive(Obj("StageTutorialMask", p.stageTutorialObj.transform));
                p.charaTutorialObj = Inactive(Button("CharaTutorial", stagePanel.transform, p.charaTutorialOpenEvent));
                p.charaTutorialWindowObj = Inactive(Button("CharaTutorialWindow", p.charaTutorialObj.transform, p.charatutorialCloseEvent));
                p.stageModeLabel = Label("StageModeLabel", stagePanel.transform);
                // The mode button is not stored in any field.
                Button("StageModeButton", stagePanel.transform, p.changeStageMode, 300, 200);
            });
            DebugButton debug = Add<DebugButton>(Obj("DebugAreaOpenButton", stagePanel.transform, -300, 200));
            // This button is wired by hand: it has a trigger whose onClick calls areaOpen, but no
            // box.
            EventDelegate.Set(Add<UIEventTrigger>(debug.gameObject).onClick, debug.areaOpen);
            // Tags are made only for area 0's boxes, each paired with a target placed under its
            // box.
            for (int s = 0; s < Stages; s++) StageTag(stagePanel.transform, symbols[0].stageSelectBoxList[s].transform, s);
            stagePanel.AddComponent<ComingSoonMessage>().textMesh = Add<TextMesh>(Obj("ComingSoon", stagePanel.transform));

            Add<SelectUI_Master>(select, m =>
            {
                m.stageSelectPanelObj = stagePanel;
                m.startCamPosObj = startCamPos; m.startCamLookTargetObj = startCamLook;
                m.stageCamPosObj = stageCamPos; m.stageCamPosObj_Pad = stageCamPosPad; m.stageCamLookTargetObj = stageCamLook;
                m.areaPosTargetList = areaTargets;
                m.menuObj = menu.transform;
                m.leftIconObj = left; m.rightIconObj = right;
            });
        }

        static StageSelectBox StageBox(int a, int s, float x, float z, Material open, Material locked)
        {
            // Area and stage are each written as two digits, so area 2 stage 13 is named
            // StageBox02-13.
            GameObject go = Obj("StageBox" + a / 10 + a % 10 + "-" + s / 10 + s % 10, null, x, 0, z);
            go.tag = "StageSelectBox";
            Box(go, Vector3.one);
            // The AnimationEvent component is created before StageSelectBox so the setup lambda
            // can store it.
            AnimationEvent clipEvents = Add<AnimationEvent>(go);
            return Add<StageSelectBox>(go, b =>
            {
                // The stage number is a TextMesh at font size 40, half a unit above the box.
                b.numTxt = Add<TextMesh>(Obj("Num", go.transform, 0, 0.5f, 0), t => t.fontSize = 40);
                b.lockIcon = Obj("LockIcon", go.transform, 0, 0.5f, 0);
                b.normalBase = Mesh("NormalBase", go.transform);
                b.hardBase = Mesh("HardBase", go.transform);
                // The clear marker starts hidden.
                b.clearClownObj = Inactive(Obj("Clown", go.transform, 0, 0.8f, 0));
                b.animator = Add<Animator>(go);
                b.animationEvent = clipEvents;
            });
        }

        // A tag over a first-area box: its state and comment, shown when the camera comes near its target.
        static void StageTag(Transform panel, Transform box, int s)
        {
            // Named like the boxes, e.g. StageTag00-07 for stage 7.
            GameObject go = Obj("StageTag00-" + s / 10 + s % 10, panel);
            Box(go, new Vector3(60, 60, 1));
            // The tag's target sits 2.5 up and 2.5 toward the camera side of its box.
            Transform target = Obj("TagTarget", box, 0, 2.5f, -2.5f).transform;
            Add<StageTag>(go, t =>
            {
                // The area index is fixed at 0, matching the boxes these tags follow.
                t.areaIndex = 0; t.stageIndex = s;
                t.numTxt = Label("Num", go.transform);
                t.tagBase = Sprite("TagBase", go.transform);
                t.lockIcon = Obj("LockIcon", go.transform);
                t.newIcon = Obj("NewIcon", go.transform);
                t.commentIcon = Obj("CommentIcon", go.transform);
                t.commentTxt = Label("Comment", t.commentIcon.transform);
                t.tagPosTarget = target;
            });
        }

        static BossCoin Coin(int a, float x)
        {
            // Each area's coin sits 2.5 right of the area centre and is tagged Boss.
            GameObject go = Obj("BossCoin" + a, null, x, 0.5f, 1);
            go.tag = "Boss";
            BoxCollider box = Box(go, Vector3.one);
            return Add<BossCoin>(go, c =>
            {
                c.collider = box;
                // The tween grows the coin from full size to 1.2 times in 0.3 seconds and is added
                // disabled.
                c.tweenScale = Add<TweenScale>(go, t => { t.enabled = false; t.from = Vector3.one; t.to = Vector3.one * 1.2f; t.duration = 0.3f; });
                c.openEffect = Inactive(Obj("OpenEffect", go.transform));
                c.openEffectParticle = Add<ParticleSystem>(Obj("OpenParticle", go.transform));
                c.tapLock();   // the scene's start state: AreaSymbolObj or the open event unlocks it
            });
        }

        /// <summary>
        /// Builds the menu panel and its six hidden menu buttons, then links the help, present and
        /// gacha windows to closeMenuWindow.
        /// </summary>
        static GameObject MenuPanel(Transform ui, GameObject menu, Transform[] targets, GameObject gachaPanel, GameObject gachaCamera)
        {
            GameObject go = Obj("MenuPanel", ui);
            MenuPanel panel = go.AddComponent<MenuPanel>();
            // The menu toggle button sits at (330, -190) with a label localized from
            // MenuButtonMenu.
            GameObject menuButton = Button("MenuButton", go.transform, panel.menuButtonEvent, 330, -190);
            panel.menuButtonObj = menuButton;
            panel.menuButtonLabel = Label("MenuButtonLabel", menuButton.transform, "", "MenuButtonMenu");
            panel.menuObj = menu;
            // This array is indexed in parallel with targets. The sixth entry is null because the
            // StageCreate button gets its handler from GoStageCreate below.
            EventDelegate.Callback[] events = { panel.helpButtonEvent, panel.gachaButtonEvent, panel.presentButtonEvent, panel.rankingButtonEvent, panel.parkAppButtonEvent, null };
            List<MenuButton> buttons = new List<MenuButton>();
            for (int i = 0; i < targets.Length; i++)
            {
                // "HelpTarget" becomes "HelpButton", and so on for each target.
                string name = targets[i].name.Replace("Target", "") + "Button";
                // Every menu button starts hidden at zero scale.
                GameObject b = Inactive(Button(name, go.transform, events[i]));
                b.transform.localScale = Vector3.zero;
                // The lambda runs inside Add during this iteration, so it reads the current i.
                buttons.Add(Add<MenuButton>(b, m => m.targetTransform = targets[i]));
                // Button binds nothing for a null callback, so the only click handler here is
                // GoStageCreate's event.
                if (events[i] == null) EventDelegate.Set(b.GetComponent<UIEventTrigger>().onClick, Add<GoStageCreate>(b).goStageCreateEvent);
            }
            // The last button is renamed from StageCreateButton to GoStageCreate.
            buttons[buttons.Count - 1].gameObject.name = "GoStageCreate";
            panel.menuButtonList = buttons.ToArray();
            panel.playHelpPanelObj = Inactive(Obj("PlayHelpPanel", go.transform));
            Button("CloseButton", panel.playHelpPanelObj.transform, panel.closeMenuWindow);
            panel.presentPanelObj = Inactive(Obj("PresentPanel", go.transform));
            Button("CloseButton", panel.presentPanelObj.transform, panel.closeMenuWindow);
            panel.gachaPanelObj = gachaPanel;
            panel.gachaCamera = gachaCamera;
            // The gacha close button is added to the gacha panel at (330, 190) and closes the menu
            // window.
            panel.gachaCloseButtonObj = Button("GachaCloseButton", gachaPanel.transform, panel.closeMenuWindow, 330, 190);
            // Transform.Find with a plain name looks only at direct children, so the gacha camera
            // needs a child named Gacha carrying a Gacha component.
            Gacha gacha = gachaCamera.transform.Find("Gacha").GetComponent<Gacha>();
            gacha.closeButton = panel.gachaCloseButtonObj;
            // Add appends rather than replaces, so one click runs closeMenuWindow and then
            // closeGachaWindow.
            EventDelegate.Add(panel.gachaCloseButtonObj.GetComponent<UIEventTrigger>().onClick, gacha.closeGachaWindow);
            panel.gachaTutorialObj = Inactive(Button("GachaTutorial", gachaPanel.transform, panel.gachaTutorialOpenEvent));
            panel.gachaTutorialWindowObj = Inactive(Button("GachaTutorialWindow", panel.gachaTutorialObj.transform, panel.gachaTutorialCloseEvent));
            // The GachaTutorialOpenEnd button lives inside the tutorial window, so it is only
            // reachable while that window is shown.
            Button("GachaTutorialOpenEnd", panel.gachaTutorialWindowObj.transform, panel.activeGachaTutorialButton);
            return go;
        }

        /// <summary>
        /// Registers a builder for each prefab path; each builder makes a fresh object tree every
        /// time it is called.
        /// </summary>
        public static void RegisterPrefabs()
        {
            Engine.RegisterPrefab("System/System", () =>
            {
                GameObject go = Obj("System");
                // The system object gets three audio children named BGM, SE and SE_Loop.
                Audio("BGM", go.transform); Audio("SE", go.transform); Audio("SE_Loop", go.transform);
                Add<Sound>(go); Add<AdController>(go); Add<AndroidMenu>(go); Add<AppBilling>(go);
                Add<GoogleIABEventListener>(go); Add<SystemEvent>(go);
                return go;
            });
            Engine.RegisterPrefab("UI/UI_TitlePanel", () =>
            {
                GameObject go = Obj("UI_TitlePanel");
                TitlePanel t = go.AddComponent<TitlePanel>();
                // The logo object is the one that also receives the language checker and the title
                // label below.
                t.titleLogoObj = Obj("TitleLogo", go.transform, 0, 120);
                t.gameStartButtonObj = Button("GameStartButton", go.transform, t.gameStartButtonEvent, 0, -60);
                Label("Label", t.gameStartButtonObj.transform, "", "TitleStart");
                t.languageButtonObj = Button("LanguageButton", go.transform, t.languageButtonEvent, -300, -190);
                Label("Label", t.languageButtonObj.transform, "", "TitleLanguage");
                t.languageWindowObj = Inactive(Obj("LanguageWindow", go.transform));
                Transform lw = t.languageWindowObj.transform;
                Button("JapaneseButton", lw, t.changeLanguageJapanEvent, -100, 0);
                Button("EnglishButton", lw, t.changeLanguageEnglishEvent, 100, 0);
                Button("LanguageCloseButton", lw, t.closeLanguageButtonEvent, 0, -150);
                t.japaneseOpneBase = Obj("JapaneseOpenBase", lw); t.japaneseCloseBase = Obj("JapaneseCloseBase", lw);
                t.englishOpenBase = Obj("EnglishOpenBase", lw); t.englishCloseBase = Obj("EnglishCloseBase", lw);
                t.creditButtonObj = Button("CreditButton", go.transform, t.creditButtonEvent, 300, -190);
                Label("Label", t.creditButtonObj.transform, "", "TitleCredit");
                t.creditWindowObj = Inactive(Obj("CreditWindow", go.transform));
                Button("WebButton", t.creditWindowObj.transform, t.amitaroWebButtonEvent);
                Button("CreditCloseButton", t.creditWindowObj.transform, t.closeCreditButtonEvent, 0, -150);
                // The three debug buttons form a column at x -330, at heights 200, 150 and 100.
                t.debugDataResetButtonObj = Button("DebugDataResetButton", go.transform, t.debugDataReset, -330, 200);
                Button("DebugStageAllOpenButton", go.transform, t.debugStageAllOpen, -330, 150);
                Button("DebugCharaAllOpenButton", go.transform, t.debugCharaAllOpen, -330, 100);
                Add<LocalizeLabelCheker>(t.titleLogoObj, l => { l.Japanese = 2; l.English = 0; });
                Add<UILabel>(t.titleLogoObj, l => l.text = "Hiyoko Dash");
                return go;
            });
            Engine.RegisterPrefab("UI/UI_LoadingGamePanel", () =>
            {
                GameObject go = Obj("UI_LoadingGamePanel");
                // The loading panel gets its MaskHole as a child object.
                Add<LoadingGamePanel>(go, p => p.maskHole = Obj("MaskHole", go.transform));
                return go;
            });
            Engine.RegisterPrefab("UI/UI_OpenAreaMessage", () =>
            {
                GameObject go = Obj("UI_OpenAreaMessage");
                Add<OpenAreaMessage>(go, m =>
                {
                    m.messageObj = Obj("MessageObj", go.transform);
                    m.message = Label("Message", m.messageObj.transform);
                    m.messageBase = Sprite("MessageBase", m.messageObj.transform);
                    // The full-area tap box starts disabled.
                    m.lastTapCollider = Box(go, new Vector3(800, 480, 1));
                    m.lastTapCollider.enabled = false;
                    m.lastEffect = Inactive(Obj("LastEffect", go.transform));
                    // A tap anywhere on the message calls messageOut.
                    EventDelegate.Set(Add<UIEventTrigger>(go).onClick, m.messageOut);
                });
                return go;
            });
            // The gem line effect is an empty object with no components.
            Engine.RegisterPrefab("Effects/GemLineEffect", () => Obj("GemLineEffect"));
        }
    }
}
