/*
 * Drives the title scene through HostRun from launch, as a player would, and checks the printed
 * trees, positions, logs and preference dumps. Most tests start a fresh run; the language and
 * debug tests reuse one run across Run calls so that written preferences carry into the next call.
 * Seeded preferences or environment values pick the starting state, such as the last played area
 * or the system language.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Launch, title, sound, back key, through the host as a player drives it.
    public class TitleTests
    {
        [Fact]
        public void LaunchMakesSystemOnceShowsTitleAndCirclesCamera()
        {
            // LastPlayAreaIndex 1 should centre the camera on area 1 at launch, and after 60
            // frames its x has moved as it circles.
            string output = new HostRun().Prefs(("LastPlayAreaIndex", 1)).Run(
                "show MainCamera", "frames 60", "show MainCamera", "tree UIRoot/SelectUI");
            Assert.Contains("GoogleIAB: init", output);
            Assert.Contains("UI_TitlePanel(Clone)", output);
            // Captures the x and z of each camera print; the first is taken at launch and the
            // second after 60 frames.
            MatchCollection cams = Regex.Matches(output, @"MainCamera active position \(([-0-9.]+), [-0-9.]+, ([-0-9.]+)\)");
            Assert.Equal("12.0", cams[0].Groups[1].Value);      // area 1 at x 12, circled around it
            Assert.NotEqual(cams[0].Groups[1].Value, cams[1].Groups[1].Value);
            // stage select, a stage, home from its pause window: still one System
            output = new HostRun().Prefs(("StageTutorial", 1), ("CharaTutorial", 1)).Run("send GameStartButton OnClick", "wait 3",
                "touch 212 232", "send StageSelectPanel OnPress true", "untouch", "send StageSelectPanel OnPress false", "wait 2.5",
                "frames 160", "send ReadyGo readyGoEvent", "send PauseButton OnClick", "send BackHomeButton OnClick", "wait 3", "tree");
            Assert.Contains("sent OnClick to BackHomeButton", output);
            // Multiline ^ counts only tree lines that start with System(Clone), so exactly one
            // root System must remain after the round trip.
            Assert.Single(Regex.Matches(output, "^System\\(Clone\\)", RegexOptions.Multiline));
        }

        [Fact]
        public void LanguageComesFromPrefsElseSystemAndSwitchSurvivesRestart()
        {
            HostRun run = new HostRun();
            // The language comes from this environment value only while no language is stored in
            // prefs.
            run.Env["GAME_LANGUAGE"] = "Japanese";
            Assert.Contains("text \"スタート\"", run.Run("frames 1", "show GameStartButton/Label"));
            // Switching to English in the language window writes the choice that the next Run on
            // the same object reads back.
            string output = run.Run("frames 1", "send LanguageButton OnClick", "show LanguageWindow", "send EnglishButton OnClick",
                "send LanguageCloseButton OnClick", "show LanguageWindow", "show GameStartButton/Label");
            Assert.Contains("LanguageWindow active", output);
            Assert.Contains("LanguageWindow inactive", output);
            Assert.Contains("text \"Start\"", output);
            Assert.Contains("text \"Start\"", run.Run("frames 1", "show GameStartButton/Label"));
        }

        [Fact]
        public void CreditWindowAndWebLink()
        {
            string output = new HostRun().Run("send CreditButton OnClick", "show CreditWindow", "send WebButton OnClick",
                "send CreditCloseButton OnClick", "show CreditWindow", "show GameStartButton");
            Assert.Contains("CreditWindow active", output);
            Assert.Contains("OpenURL: http://voice-archive.example/", output);
            Assert.Contains("CreditWindow inactive", output);
            Assert.Contains("GameStartButton active", output);
        }

        [Fact]
        public void StartMovesToStageSelectAndDestroysTitle()
        {
            string output = new HostRun().Run("send GameStartButton OnClick", "wait 2", "show StageSelectPanel", "show MainCamera", "tree UIRoot/SelectUI");
            Assert.Contains("StageSelectPanel active", output);
            Assert.Contains("MainCamera active position (-1.7, 4.2, -6.0)", output);
            Assert.DoesNotContain("UI_TitlePanel", output.Substring(output.LastIndexOf("SelectUI")));
        }

        [Fact]
        public void DebugButtonsWriteKeysAndReload()
        {
            // A coin value is seeded so that the data reset can be checked by its absence from the
            // dump.
            HostRun run = new HostRun().Prefs(("coin", 5));
            string stages = run.Run("send DebugStageAllOpenButton OnClick", "frames 2", "prefs");
            Assert.Contains("stage_00-15 = 4", stages);
            Assert.Contains("StageTutorial = 1", stages);
            Assert.Contains("stage_02-15 = 4", stages);
            Assert.Contains("stage_03-14 = 4", stages);
            Assert.Contains("chara50 = 2", run.Run("send DebugCharaAllOpenButton OnClick", "frames 2", "prefs"));
            // The reset removes stored keys and reloads the title, so the title panel is back
            // under SelectUI.
            string reset = run.Run("send DebugDataResetButton OnClick", "frames 2", "prefs");
            Assert.DoesNotContain("coin", reset);
            Assert.Contains("UI_TitlePanel", run.Run("tree UIRoot/SelectUI"));
        }

        [Fact]
        public void ButtonSoundRespectsSeSwitch()
        {
            Assert.Contains("Audio SE: plays SE_ButtonClick", new HostRun().Run("send CreditButton OnClick"));
            // With the SE preference at 0, the click sound is not played.
            Assert.DoesNotContain("SE_ButtonClick", new HostRun().Prefs(("SE", 0)).Run("send CreditButton OnClick"));
        }

        [Fact]
        public void BackKeyOpensExitMenu()
        {
            // The Escape key is given one frame to be read before the output shows the quit
            // dialog.
            string output = new HostRun().Run("key Escape", "frames 1");
            Assert.Contains("AndroidPlugin: menu dialog: Quit the game?", output);
        }
    }
}
