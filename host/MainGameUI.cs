// The main game's UI under the UI root: touch area, play UI, pause window, clear screen, tutorial window, debug tools.
using System.Collections.Generic;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Each helper below takes the parent transform and the GameMainUIPanel and stores the objects
    /// it creates in the panel's public fields, so the panel reaches its parts through those
    /// fields.
    /// </summary>
    public static class MainGameUI
    {
        /// <summary>
        /// Adds the panel's components first, then builds its parts in order: touch area, play UI,
        /// pause button and window, message, coin counter, and finally the clear screen and the
        /// tutorial window through Clear and Tutorial.
        /// </summary>
        public static GameMainUIPanel Build(Transform uiRoot, MainGame_Master master)
        {
            GameObject go = Obj("GameMainUIPanel", uiRoot);
            Add<UIPanel>(go);
            // The GameMainUIPanel must exist before any button is built, because its methods are
            // bound as the buttons' callbacks below.
            GameMainUIPanel ui = Add<GameMainUIPanel>(go);
            Transform t = go.transform;

            GameObject touch = Obj("TouchArea", t);
            // This one 800 by 480 box takes press, release and tap for the whole area it covers.
            Box(touch, new Vector3(800, 480, 1));
            UIEventTrigger trigger = Add<UIEventTrigger>(touch);
            // EventDelegate.Set replaces the list's contents, so each trigger list holds exactly
            // one master handler.
            EventDelegate.Set(trigger.onPress, master.pressEvent);
            EventDelegate.Set(trigger.onRelease, master.releaseEvent);
            EventDelegate.Set(trigger.onClick, master.tapEvent);
            ui.touchAreaObj = touch;

            // play UI
            GameObject main = Obj("MainUI", t);
            ui.mainUIObj = main;
            ui.stageNumLabel = Label("StageNum", main.transform);
            // The label starts empty and its UILocalize fills it from the MainGameStage key; the
            // number and mode labels around it have no key.
            ui.stageLabel = Label("StageLabel", main.transform, "", "MainGameStage");
            ui.stageModeLabel = Label("StageMode", main.transform);
            // The debug tools are parented under MainUI, so hiding MainUI hides them as well.
            GameObject debug = Obj("DebugButtonSet", main.transform, -300, -200);
            ui.debugButtonSetObj = debug;
            Button("DebugNextStageButton", debug.transform, ui.debugNextStageButtonEvent);
            ui.debugSeconds = Label("DebugSeconds", debug.transform);
            ui.debugRetryCountTxt = Label("DebugRetryCount", debug.transform);
            // This label is created but not stored in any panel field.
            Label("DebugDataID", debug.transform);
            DebugParam(debug.transform);

            // The pause button is a sibling of MainUI, not a child, so it stays visible when
            // MainUI is hidden.
            GameObject pause = Button("PauseButton", t, ui.pauseButtonEvent, 360, 200);
            ui.pauseButtonObj = pause;
            // The tween scales from zero to full size in 0.3 seconds but is added disabled, so it
            // does nothing until something enables it.
            ui.pauseButtonTween = Add<TweenScale>(pause, tw => { tw.from = Vector3.zero; tw.to = Vector3.one; tw.duration = 0.3f; tw.enabled = false; });

            GameObject window = Obj("PauseWindow", t);
            ui.pauseWindowObj = window;
            Transform w = window.transform;
            ui.playButtonObj = Button("PlayButton", w, ui.playButtonEvent, 0, 60);
            ui.retryButtonObj = Button("RetryButton", w, ui.retryButtonEvent, -120, -60);
            ui.backHomeButtonObj = Button("BackHomeButton", w, ui.backHomeButtonEvent, 120, -60);
            // Each on/off pair shares a position and a handler, so the two buttons overlap. Which
            // one shows has to be set by toggling them, and as built both are active.
            ui.soundBgmOnButtonObj = Button("BGMOnButton", w, ui.switchBgmButtonEvent, -60, -140);
            ui.soundBgmOffButtonObj = Button("BGMOffButton", w, ui.switchBgmButtonEvent, -60, -140);
            ui.soundSeOnButtonObj = Button("SEOnButton", w, ui.switchSeButtonEvent, 60, -140);
            ui.soundSeOffButtonObj = Button("SEOffButton", w, ui.switchSeButtonEvent, 60, -140);

            GameObject message = Inactive(Obj("Message", t));
            ui.message = message.transform;
            // messagePos is only a value stored on the panel; the Message object's own local
            // position stays at zero.
            ui.messagePos = new Vector3(0, 2.5f, 0);
            ui.messageBaseSprite = Sprite("MessageBase", message.transform);
            ui.messageLabel = Label("MessageLabel", message.transform);

            GameObject counter = Obj("CoinCounter", t, 300, 200);
            ui.coinCounterObj = counter;
            ui.coinCountTxt = Label("CoinCount", counter.transform);

            // Clear and Tutorial attach to the panel root rather than to MainUI, so they do not
            // hide along with the play UI.
            Clear(t, ui);
            Tutorial(t, ui);
            return ui;
        }

        /// <summary>
        /// Builds the hidden stage-clear screen. It has normal and tab title variants that share
        /// the MainGameStageClear key, a hidden bonus message, and four clear buttons.
        /// </summary>
        static void Clear(Transform t, GameMainUIPanel ui)
        {
            GameObject clear = Inactive(Obj("StageClear", t));
            ui.stageClearObj = clear;
            Transform c = clear.transform;
            GameObject title = Obj("StageClearTitle", c, 0, 150);
            ui.stageClearTitleObj = title;
            ui.clearTitle_Normal = Obj("ClearTitle_Normal", title.transform);
            ui.stageClearNumberTxt = Label("StageClearNumber", ui.clearTitle_Normal.transform);
            ui.stageClearTxt = Label("StageClearText", ui.clearTitle_Normal.transform, "", "MainGameStageClear");
            ui.clearTitle_Tab = Obj("ClearTitle_Tab", title.transform);
            ui.stageClearNumberTxt_Tab = Label("StageClearNumber_Tab", ui.clearTitle_Tab.transform);
            ui.stageClearTxt_Tab = Label("StageClearText_Tab", ui.clearTitle_Tab.transform, "", "MainGameStageClear");

            GameObject bonus = Inactive(Obj("BonusMessage", c, 0, 60));
            ui.bonusMessageObj = bonus;
            // The bonus text is a fixed string with no localize key.
            ui.bonusMessageTxt = Label("BonusMessageText", bonus.transform, "Clear bonus");
            ui.bonusCoinCountTxt = Label("BonusCoinCount", bonus.transform);

            // ClearButton adds each holder's collider here in creation order, so
            // clearTapColliderList[i] always belongs to clearButtonList[i].
            List<Collider> taps = new List<Collider>();
            // The holders stack at y -200, -100, 0 and 100, all at x 250.
            GameObject gacha = ClearButton("GachaButton", c, -200, taps);
            ui.gacha_OpenObj = Button("Gacha_Open", gacha.transform, ui.backHomeGachaButtonEvent);
            ui.gacha_CloseObj = Button("Gacha_Close", gacha.transform, ui.backHoeGachaButtonEvent_NotCoin);
            ui.nextGachaCountTxt = Label("NextGachaCount", ui.gacha_CloseObj.transform);
            GameObject movie = ClearButton("MovieButton", c, -100, taps);
            Button("MovieAd", movie.transform, ui.movieAdButtonEvent);
            GameObject time = ClearButton("TimeButton", c, 0, taps);
            ui.timePresent_OpenObj = Button("TimePresent_Open", time.transform, ui.timePlesentButtonEvent);
            ui.timePresent_CloseObj = Button("TimePresent_Close", time.transform, ui.timePlesentButtonEvent_NotCountDown);
            ui.nextPresentCoinTimeTxt = Label("NextPresentCoinTime", ui.timePresent_CloseObj.transform);
            GameObject next = ClearButton("NextButton", c, 100, taps);
            ui.clearNextOnButton = Button("NextOn", next.transform, ui.backHomeButtonEvent);
            // NextOff is a plain hidden sprite while NextOn is an active button, so the screen
            // starts in its "next available" state.
            ui.clearNextOffButton = Inactive(Sprite("NextOff", next.transform).gameObject);
            ui.clearButtonList = new[] { gacha, movie, time, next };
            ui.clearTapColliderList = taps.ToArray();
        }

        // A clear button's holder: hidden until it slides in, its tap box off until the clear event ends.
        static GameObject ClearButton(string name, Transform parent, float y, List<Collider> taps)
        {
            GameObject go = Inactive(Obj(name, parent, 250, y));
            // The tap box is 200 by 80 and is added disabled.
            taps.Add(Add<BoxCollider>(go, b => { b.size = new Vector3(200, 80, 1); b.enabled = false; }));
            return go;
        }

        /// <summary>
        /// Builds a hidden window whose half-black sprite fades to 0.6 alpha over 0.3 seconds, and
        /// a highlight mask that grows from zero scale. Both tweens are added disabled.
        /// </summary>
        static void Tutorial(Transform t, GameMainUIPanel ui)
        {
            GameObject window = Inactive(Obj("TutorialPauseWindow", t));
            ui.tutorialPauseWindow = window;
            ui.tutorialBlackHarf = Sprite("BlackHarf", window.transform);
            ui.tutorialBlackHarfTweenAlpha = Add<TweenAlpha>(ui.tutorialBlackHarf.gameObject, a => { a.from = 0; a.to = 0.6f; a.duration = 0.3f; a.enabled = false; });
            // When the fade-in tween finishes, it calls tutorialHighLightOpen, so the highlight
            // opens only after the darkening has completed.
            EventDelegate.Set(ui.tutorialBlackHarfTweenAlpha.onFinished, ui.tutorialHighLightOpen);
            ui.tutorialHighLightMask = Sprite("HighLightMask", window.transform).transform;
            ui.tutorialHighLightMaskTweenScale = Add<TweenScale>(ui.tutorialHighLightMask.gameObject, s => { s.from = Vector3.zero; s.duration = 0.3f; s.enabled = false; });
        }

        // Debug sliders for the player's dash speed and jump power.
        static void DebugParam(Transform parent)
        {
            GameObject go = Obj("DebugGameParam", parent, 0, 60);
            // The DebugGameParam component is added before the sliders so its update methods can
            // be bound as their callbacks.
            DebugGameParam param = Add<DebugGameParam>(go);
            param.dashSpeedSlider = Slider("DashSpeedSlider", go.transform, param.updateDashSpeed);
            param.jumpPowSlider = Slider("JumpPowSlider", go.transform, param.updateJumpPow);
            param.dashSpeedLabel = Label("DashSpeedLabel", go.transform);
            param.jumpPowLabel = Label("JumpPowLabel", go.transform);
        }

        /// <summary>
        /// Returns the UISlider. SliderDrag looks that slider up with GetComponent only when drag
        /// runs, so adding it after SliderDrag is not a problem.
        /// </summary>
        static UISlider Slider(string name, Transform parent, EventDelegate.Callback onChange)
        {
            GameObject go = Obj(name, parent);
            Box(go, new Vector3(200, 30, 1));
            Add<SliderDrag>(go, d => EventDelegate.Set(d.onChange, onChange));
            return Add<UISlider>(go);
        }
    }

    /// <summary>The host's hand on a UISlider: `send SLIDER drag 0.75` moves it there and runs its onChange.</summary>
    public class SliderDrag : MonoBehaviour
    {
        /// <summary>
        /// Callbacks run on every drag; the UISlider's own listeners are not involved.
        /// </summary>
        public List<EventDelegate> onChange = new List<EventDelegate>();

        /// <summary>
        /// Clamps first, so `drag 1.5` sets the slider to 1 and `drag -2` sets it to 0. The
        /// onChange callbacks then run even if the value is unchanged.
        /// </summary>
        public void drag(float value)
        {
            GetComponent<UISlider>().value = Mathf.Clamp01(value);
            // This runs after the assignment, so the callbacks read the slider's new value.
            EventDelegate.Execute(onChange);
        }
    }
}
