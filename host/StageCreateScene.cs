// The StageCreate scene and its prefabs, built from the project's components.
// Screen (800x480): the main camera shows the stage at 48 pixels a unit (touch 48*x, 48*y is world x, y);
// the layout camera shows the whole stage in the top strip (y 384 to 480).
using System;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds the stage editor scene: an orthographic main camera over the stage, a layout camera
    /// showing the full stage width in the top strip, a grid behind it, and an NGUI tree whose
    /// buttons call StageCreateUI. Buttons bind either to method groups on ui or, through Call, to
    /// methods found by name, so ui has to exist before any button is made; all of ui's fields are
    /// filled at the end. Each createObjList kind is a template from Engine.BuildTemplate over
    /// Placed, and its CreateObj flags are worked out from the kind's name. RegisterPrefabs adds a
    /// placed Block and the load list button under their paths.
    /// </summary>
    public static class StageCreateScene
    {
        // createObjList: the 12 kinds, named as the main game loads them from GameField/.
        public static readonly string[] Kinds = { "block", "Bokan", "HBokan", "BigBokan", "HBigBokan", "Toge", "HToge", "Pata", "HPata", "Coin", "BossEndArea", "GoalArea" };
        /// <summary>
        /// Matches Kinds index for index: Kinds[2] "HBokan" pairs with "H_Enemy_Bokan", which gives
        /// the method name "selectListButtonEvent_H_Enemy_Bokan". Both arrays must keep the same
        /// length and order.
        /// </summary>
        static readonly string[] KindEvents = { "Block", "Enemy_Bokan", "H_Enemy_Bokan", "Enemy_BigBokan", "H_Enemy_BigBokan", "Enemy_Toge", "H_Enemy_Toge", "Enemy_Pata", "H_Enemy_Pata", "Item_Coin", "Area_Boss", "Area_Goal" };
        // The block meshes by neighbours, one of each; every name is in blockNameList.
        public static readonly string[] BlockNames = { "blockTop", "blockTopLeft", "blockTopRight", "blockCenter", "blockLeft", "blockRight" };

        public static void Build()
        {
            // ConvertAll keeps order, so blockMeshes[k] is the mesh named BlockNames[k]; the six
            // lists below depend on that pairing.
            Mesh[] blockMeshes = Array.ConvertAll(BlockNames, Quad);

            // At 48 pixels a unit, 800 pixels are 16.67 units wide and 480 are 10 units tall. x
            // 25/3 (8.33) and y 5, with orthographicSize 5, therefore put the view's lower-left
            // corner at world 0, 0.
            GameObject cam = Obj("MainCamera", null, 25f / 3f, 5, -10);
            cam.tag = "MainCamera";
            Add<Camera>(cam, c => { c.orthographic = true; c.orthographicSize = 5; });
            Add<Rigidbody>(cam, r => r.useGravity = false);
            // A child of the camera 10 ahead, so it moves with it; the unit quad scaled by 5
            // becomes 5 × 5.
            Transform flame = Obj("LayoutCheckFlame", cam.transform, 0, 0, 10).transform;
            flame.localScale = Vector3.one * 5;
            QuadMesh(flame.gameObject, "LayoutCheckFlame");
            Add<VertexColor>(flame.gameObject, v => v.vertexColor = Color.red);

            GameObject layoutCam = Obj("LayoutCheckCamera", null, 108, 10, -10);
            // The viewport starts at 0.8 of the height, which is 384 to 480 pixels.
            // orthographicSize 13 shows 26 units of height, and the strip's 800 / 96 aspect widens
            // that to about 216.7 units, so centred on x 108 it covers about −0.3 to 216.3.
            Camera layout = Add<Camera>(layoutCam, c => { c.orthographic = true; c.orthographicSize = 13; c.rect = new Rect(0, 0.8f, 1, 0.2f); });

            // The unit quad scaled 216 × 20 and centred at 108, 10 covers x 0 to 216 and y 0 to
            // 20; at z 1 it lies farther from the z −10 cameras than the stage at z 0.
            GameObject grid = Obj("Grid", null, 108, 10, 1);
            grid.transform.localScale = new Vector3(216, 20, 1);
            QuadMesh(grid, "Grid");
            Add<VertexColor>(grid, v => v.vertexColor = new Color(0.8f, 0.8f, 0.8f, 1));

            Transform stageGroup = Obj("StageGroup").transform;

            // NGUI: far from the stage, so the stage's raycasts never meet a button.
            GameObject root = Obj("UIRoot", null, -1000, -1000, 0);
            // Layer 5 is Unity's built-in UI layer.
            root.layer = 5;
            Transform uiRoot = root.transform;
            GameObject uiCam = Obj("Camera", uiRoot);
            Add<Camera>(uiCam, c => { c.orthographic = true; c.orthographicSize = 1; });
            Add<UICamera>(uiCam);

            // the create touch area: StageCreateUI takes OnPress/OnDrag here
            GameObject area = Obj("StageCreateUI", uiRoot, 0, 0, 10);
            // 800 × 480 matches the screen in pixels. At z 10 it lies behind the buttons at z 0
            // and the window at −10 as seen from the UI camera.
            Box(area, new Vector3(800, 480, 1));
            UIEventTrigger areaTrigger = Add<UIEventTrigger>(area);
            StageCreateUI ui = Add<StageCreateUI>(area);
            // Only press and release are bound through the trigger.
            EventDelegate.Set(areaTrigger.onPress, ui.createPressEvent);
            EventDelegate.Set(areaTrigger.onRelease, ui.createReleaseEvent);

            // camera mode: the layout touch area (drag, double tap) and the zoom buttons
            GameObject camSet = Obj("CameraModeUI", uiRoot);
            // Centred at y 192 with a height of 96, the box spans y 144 to 240, the top fifth of a
            // 480-high screen centred on 0, which is the layout camera's strip.
            GameObject layoutArea = Obj("LayoutTouchArea", camSet.transform, 0, 192);
            Box(layoutArea, new Vector3(800, 96, 1));
            StageCreateCameraMove move = Add<StageCreateCameraMove>(layoutArea, m => { m.layoutCam = layout; m.layoutCheckFlame = flame; });
            Button("ZoomUpButton", camSet.transform, move.zoomUp, 350, 100);
            Button("ZoomOutButton", camSet.transform, move.zoomOut, 350, 40);

            // create mode: back, make/delete, the kind select, the data buttons
            GameObject createSet = Obj("CreateModeUI", uiRoot);
            Transform cs = createSet.transform;
            Button("BackButton", cs, ui.backStageButtonEvent, -350, 120);
            // Make starts red and Delete black; ui receives both labels below.
            UILabel makeTxt = Label("Label", Button("MakeButton", cs, ui.changeMakeMode, -350, 40).transform, "Make");
            makeTxt.color = Color.red;
            UILabel deleteTxt = Label("Label", Button("DeleteButton", cs, ui.changeDeleteMode, -350, -20).transform, "Delete");
            deleteTxt.color = Color.black;
            GameObject selectButton = Button("SelectObjButton", cs, ui.selectObjButtonEvent, -350, -80);
            GameObject[] icons = new GameObject[Kinds.Length];
            GameObject selectList = Inactive(Obj("SelectObjList", cs, 0, -180));
            for (int i = 0; i < Kinds.Length; i++)
            {
                // The icons hang under the select button, and only index 0, the block, starts
                // active.
                icons[i] = Sprite("Icon_" + Kinds[i], selectButton.transform).gameObject;
                icons[i].SetActive(i == 0);
                // Select buttons step 60 across: i = 0 sits at x −330 and i = 11 at x 330.
                Button("Select_" + Kinds[i], selectList.transform, Call(ui, "selectListButtonEvent_" + KindEvents[i]), -330 + i * 60);
            }
            GameObject dataList = Obj("DataButtonList", cs, 0, -200);
            Button("SaveButton", dataList.transform, ui.saveButtonEvent, 100);
            Button("LoadButton", dataList.transform, ui.loadStageDataButtonEvent, 200);
            Button("LoadRegularButton", dataList.transform, ui.loadRegularStageDataButtonEvent, 300);
            Button("ClearButton", dataList.transform, ui.objCrearButtonEvent, 0);

            // the window
            GameObject window = Inactive(Obj("Window", uiRoot, 0, 0, -10));
            Transform w = window.transform;
            Box(window, new Vector3(800, 480, 1));
            UILabel title = Label("TitleLabel", w, "", null);
            GameObject ok = Button("OKButton", w, null, 100, -180);
            GameObject cancel = Button("CancelButton", w, null, -100, -180);
            GameObject saveInput = Obj("SaveNameInput", w);
            // Numbering starts at 1, so the first area button is "SaveArea01" and it calls
            // setAreaButton01.
            UISprite[] saveAreas = Buttons(saveInput.transform, "SaveArea", TitleScene.Areas, i => Call(ui, "setAreaButton" + i.ToString("00")), 100);
            UISprite[] saveStages = Buttons(saveInput.transform, "SaveStage", 30, i => Call(ui, "setStageButton" + i.ToString("00")), 0);
            GameObject stageList = Obj("StageList", w);
            GameObject scroll = Obj("LoadListScrollView", stageList.transform);
            Add<UIPanel>(scroll);
            Add<UIScrollView>(scroll);
            Add<UIGrid>(scroll, g => g.cellWidth = 120);
            GameObject regular = Obj("RegularStageList", w);
            UISprite[] regularAreas = Buttons(regular.transform, "RegularArea", TitleScene.Areas, i => Call(ui, "setLoadRegularAreaButton" + i.ToString("00")), 100);
            // Index 16 is the boss: "RegularStage16" calls setLoadregularStageButtonBoss and is
            // renamed "RegularStageBoss" on the next line, while 1 to 15 call
            // setLoadregularStageButton01 to 15.
            UISprite[] regularStages = Buttons(regular.transform, "RegularStage", 16, i => Call(ui, i == 16 ? "setLoadregularStageButtonBoss" : "setLoadregularStageButton" + i.ToString("00")), 0);
            regularStages[15].name = "RegularStageBoss";

            GameObject[] kinds = Array.ConvertAll(Kinds, KindTemplate);
            Color on = new Color(1, 0.6f, 0, 1), off = Color.white;
            // The first button of each of the four lists starts in the on colour.
            saveAreas[0].color = saveStages[0].color = regularAreas[0].color = regularStages[0].color = on;

            ui.layoutCheckCamObj = layoutCam;
            ui.dataButtonListObj = dataList;
            ui.stageGroup = stageGroup;
            ui.layoutCheckFlame = flame;
            ui.blockTop_MeshList = new[] { blockMeshes[0] };
            ui.blockTopLeft_MeshList = new[] { blockMeshes[1] };
            ui.blockTopRight_MeshList = new[] { blockMeshes[2] };
            ui.blockCenter_MeshList = new[] { blockMeshes[3] };
            ui.blockLeft_MeshList = new[] { blockMeshes[4] };
            ui.blockRight_MeshList = new[] { blockMeshes[5] };
            ui.blockTop_NameList = new[] { BlockNames[0] };
            ui.blockTopLeft_NameList = new[] { BlockNames[1] };
            ui.blockTopRight_NameList = new[] { BlockNames[2] };
            ui.blockCenter_NameList = new[] { BlockNames[3] };
            ui.blockLeft_NameList = new[] { BlockNames[4] };
            ui.blockRight_NameList = new[] { BlockNames[5] };
            ui.bMeshList = blockMeshes;
            // Clone gives ui its own array, so changes to ui.blockNameList leave BlockNames as it
            // is.
            ui.blockNameList = (string[])BlockNames.Clone();
            ui.cameraModeUI_Set = camSet;
            ui.createModeUI_Set = createSet;
            ui.windowObj = window;
            ui.windowTitleLabel = title;
            ui.stageListObj = stageList;
            ui.loadListScrollViewObj = scroll;
            ui.saveNameInputObj = saveInput;
            ui.okButtonObj = ok;
            ui.chancelButtonObj = cancel;
            ui.regularStageListObj = regular;
            ui.saveAreaButtonBaseList = saveAreas;
            ui.saveStageButtonBaseList = saveStages;
            ui.selectOnColor = on;
            ui.selectOffColor = off;
            ui.loadRegularAreaButtonBaseList = regularAreas;
            ui.loadRegularStageButtonBaseList = regularStages;
            ui.makeTxt = makeTxt;
            ui.deleteTxt = deleteTxt;
            ui.selectObjButtonObj = selectButton;
            ui.selectObjList = selectList;
            ui.createObjList = kinds;
            ui.selectIconObjList = icons;
        }

        public static void RegisterPrefabs()
        {
            // Capitalised "Block", with only the block flag set and centre 0, so its box fills the
            // cell around the pivot.
            Engine.RegisterPrefab("CreateModeObj/Block", () => Placed("Block", true, false, false, false, false, false, 0));
            Engine.RegisterPrefab("UI/LoadListStageButton", () =>
            {
                GameObject go = Obj("LoadListStageButton");
                Add<UISprite>(go);
                Box(go, new Vector3(100, 100, 1));
                // UIDragScrollView hands drags on the button to the enclosing scroll view.
                Add<UIDragScrollView>(go);
                // Label builds the number label as a child while the setter runs.
                LoadListStageButton button = Add<LoadListStageButton>(go, b => b.numLabel = Label("Label", go.transform));
                EventDelegate.Set(Add<UIEventTrigger>(go).onClick, button.loadButtonCheckEvent);
                return go;
            });
        }

        // A kind of createObjList: a template, as a prefab the scene refers to.
        static GameObject KindTemplate(string name)
        {
            // "HBokan" starts with 'H' and so is hard, and it still ends in "Bokan", so it is an
            // enemy too; "BossEndArea" and "block" are neither.
            bool hard = name.Length > 1 && name[0] == 'H';
            bool enemy = name.EndsWith("Bokan") || name.EndsWith("Toge") || name.EndsWith("Pata");
            // enemies and areas stand on their cell (pivot at the bottom), a block or a coin fills it
            float centre = name == "block" || name == "Coin" ? 0 : 0.5f;
            // With centre 0.5 the unit box in Placed spans y 0 to 1, so the object stands on its
            // cell; with 0 it spans −0.5 to 0.5.
            return Engine.BuildTemplate(() => Placed(name, name == "block", enemy, name == "Coin", name == "BossEndArea", name == "GoalArea", hard, centre));
        }

        // A placed object: CreateObj with its check mesh (coloured per kind) and a unit box the raycasts find.
        static GameObject Placed(string name, bool block, bool enemy, bool item, bool events, bool goal, bool hard, float centre)
        {
            GameObject go = Obj(name);
            Add<MeshFilter>(go, f => f.mesh = Quad(name));
            Add<MeshRenderer>(go);
            // The box is solid, not a trigger, and sizes the object to one unit.
            Box(go, Vector3.one, false, new Vector3(0, centre, 0));
            // At z −0.1 the check quad sits nearer the main camera at z −10 than the object's own
            // quad at 0, and it is raised by the same centre as the box.
            GameObject check = Obj("Check", go.transform, 0, centre, -0.1f);
            QuadMesh(check, name + "Check");
            Add<CreateObj>(go, c => { c.checkObj = check; c.isBlock = block; c.isEnemy = enemy; c.isItem = item; c.isEvents = events; c.isGoal = goal; c.isHard = hard; });
            return go;
        }

        // A blank quad with white vertex colours (the art's vertex colours, which VertexColor and CreateObj set).
        static Mesh Quad(string name)
        {
            // The corners run from −0.5 to 0.5, a unit square on the pivot; scaling gives the
            // flame its 5 × 5 and the grid its 216 × 20.
            Vector3[] v = { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
            return new Mesh { name = name, vertices = v, colors = new[] { Color.white, Color.white, Color.white, Color.white } };
        }

        static void QuadMesh(GameObject go, string name)
        {
            Add<MeshFilter>(go, f => f.mesh = Quad(name));
            // Each call makes its own material named after the mesh.
            Add<MeshRenderer>(go, r => r.material = new Material { name = name });
        }

        // Numbered select buttons (name01...): a base sprite, onClick to the callback.
        static UISprite[] Buttons(Transform parent, string name, int count, Func<int, EventDelegate.Callback> call, float y)
        {
            UISprite[] list = new UISprite[count];
            for (int i = 1; i <= count; i++)
            {
                // Ten per row, 70 apart, with rows 60 lower: i = 13 lands in column 2 (x −210) of
                // row 1 (y − 60), and 30 buttons fill three rows.
                GameObject b = Button(name + i.ToString("00"), parent, call(i), -350 + (i - 1) % 10 * 70, y - (i - 1) / 10 * 60);
                list[i - 1] = Add<UISprite>(b);
            }
            return list;
        }

        static EventDelegate.Callback Call(StageCreateUI ui, string method)
        {
            // Binds ui's instance method by name; if ui has no method of that name matching
            // EventDelegate.Callback, CreateDelegate throws and the scene build stops.
            return (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), ui, method);
        }
    }
}
