// The stage creator (09StageCreate) through the host, then its rules.
// The main camera shows 48 pixels a unit: touch 48*x, 48*y is world x, y (a cell's row y is y..y+1).
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Most tests here start a host process. Only VertexColorColoursItsMeshVertices builds engine
    /// objects inside this test process.
    /// </summary>
    [Collection("in-process engine")] // shares the engine statics with GachaTests
    public class StageCreateTests
    {
        // Runs the commands in 09StageCreate; returns what was printed from there on.
        static string Run(HostRun host, params string[] commands)
        {
            // System.Linq is not imported in this file, so Concat here is StageCreateSeq's
            // string[] overload.
            string output = host.Run(new[] { "load 09StageCreate" }.Concat(commands));
            // Output from before the scene load is cut off. If the scene never loads, IndexOf
            // gives -1 and Substring throws, which fails the test.
            return output.Substring(output.IndexOf("loaded 09StageCreate"));
        }
        /// <summary>
        /// Each call gets a new HostRun, so it starts on an empty save folder.
        /// </summary>
        static string Run(params string[] commands) { return Run(new HostRun(), commands); }

        // A tap on cell (x, y): the create area's OnPress with the finger there.
        static string[] Tap(int x, int y) { return new[] { "touch " + x * 48 + " " + y * 48, "send StageCreateUI OnPress true", "untouch" }; }

        /// <summary>
        /// WithCsv writes CSV/&lt;name&gt;.csv. The name is area then stage, two digits each, so
        /// "0213" holds area 02, stage 13.
        /// </summary>
        static HostRun WithCsv(string name, string text)
        {
            HostRun host = new HostRun();
            Directory.CreateDirectory(Path.Combine(host.DataPath, "CSV"));
            File.WriteAllText(Path.Combine(host.DataPath, "CSV", name + ".csv"), text);
            return host;
        }

        [Fact]
        public void EnteringHidesTheBannerAndBackReturnsToTitle()
        {
            // "frames 1" lets the title scene run first. The regex then requires "hidden" to be
            // followed only by whitespace before the load line.
            string output = new HostRun().Run("frames 1", "load 09StageCreate", "send BackButton OnClick", "frames 1", "show StageCreateUI");
            Assert.Matches("banner .* hidden\\s+loaded 09StageCreate", output);
            Assert.Contains("no object StageCreateUI", output);
            // The placed block is what makes Back ask before leaving. OK discards the stage, and
            // the scene is left.
            output = Run(Tap(5, 2).Concat("send BackButton OnClick", "show TitleLabel", "send OKButton OnClick", "frames 1", "show StageCreateUI"));
            Assert.Contains("text \"破棄して戻りますか？\"", output);
            Assert.Contains("no object StageCreateUI", output);
        }

        [Fact]
        public void PlacingTakesTheCellAndNeighbourMeshes()
        {
            // The second tap on cell (5, 2) adds nothing, because the cell is taken. Touch 480,96
            // is world (10, 2). The Bokan, dragged toward 500,200 (about 10.4, 4.2), is expected
            // to end at (10, 5).
            string output = Run(Tap(5, 2).Concat(Tap(5, 2), Tap(6, 2),
                new[] { "send SelectObjButton OnClick", "send Select_Bokan OnClick", "touch 480 96", "send StageCreateUI OnPress true",
                    "touch 500 200", "send StageCreateUI OnDrag 20,104", "untouch", "tree StageGroup", "show Bokan" }));
            // Only two blocks appear. Once the block at x 6 exists, the one at x 5 is left of a
            // neighbour and takes the top-left mesh.
            Assert.Contains("StageGroup\n  blockTopLeft\n    Check\n  blockTopRight\n    Check\n  Bokan\n", output.Replace("\r", ""));
            Assert.Contains("Bokan active position (10.0, 5.0, 0.0)", output);
        }

        [Fact]
        public void DeletingRemovesAndUpdatesNeighboursAndClearAllAsksFirst()
        {
            // Blocks go in at x 5, 6 and 7. Delete mode then removes the middle one, so both outer
            // blocks lose their side neighbour.
            string output = Run(Tap(5, 2).Concat(Tap(6, 2), Tap(7, 2), new[] { "send DeleteButton OnClick" }, Tap(6, 2),
                new[] { "frames 1", "tree StageGroup", "send ClearButton OnClick", "show TitleLabel", "send OKButton OnClick", "frames 1", "tree StageGroup", "show Window" }));
            Assert.Contains("StageGroup\n  blockTop\n    Check\n  blockTop\n    Check\n", output.Replace("\r", ""));
            Assert.Contains("text \"全て破棄しますか？\"", output);
            // The Window line follows StageGroup directly, so no child is left after clearing all.
            Assert.Contains("StageGroup\nWindow inactive", output.Replace("\r", ""));
        }

        [Fact]
        public void SavingWritesTheFileAsksToOverwriteAndTestPlays()
        {
            HostRun host = new HostRun();
            // With nothing placed, saving only shows a message, and 1.6 seconds later the window
            // has closed by itself.
            string output = Run(host, "send SaveButton OnClick", "show TitleLabel", "wait 1.6", "show Window");
            Assert.Contains("text \"オブジェクトがありません。\"", output);
            Assert.Contains("Window inactive", output);
            // Touch 240,96 is world (5, 2). The coin is saved at y 2.5, the middle of row 2 to 3.
            string[] place = { "send SelectObjButton OnClick", "send Select_Coin OnClick", "touch 240 96", "send StageCreateUI OnPress true", "untouch" };
            string[] save = { "send SaveButton OnClick", "send SaveArea02 OnClick", "send SaveStage13 OnClick", "send OKButton OnClick", "show TitleLabel" };
            // The first save writes 0213.csv. After the cancel, saving to the same slot asks to
            // overwrite. OK saves again, and the final OK test-plays the saved stage in
            // 01MainGame.
            output = Run(host, place.Concat(save, new[] { "wait 1.6", "send CancelButton OnClick" }, save, new[] { "send OKButton OnClick", "wait 1.6", "show TitleLabel", "send OKButton OnClick", "frames 2", "show Coin" }));
            Assert.Contains("text \"保存しました(02-13)\"", output);
            Assert.Contains("text \"上書きしていいですか？\"", output);
            Assert.Contains("text \"プレイしますか？(02-13)\"", output);
            // The file holds one line with no final newline.
            Assert.Equal("Coin,5,2.5,0,0", File.ReadAllText(Path.Combine(host.DataPath, "CSV", "0213.csv")));
            Assert.Matches("Coin\\(Clone\\) \\w+ position \\(5\\.0, 2\\.5, 0\\.0\\)", output);    // 01MainGame built the saved stage
            // asked to overwrite 02-13, then another saved slot chosen: it asks again
            File.WriteAllText(Path.Combine(host.DataPath, "CSV", "0305.csv"), "Bokan,7,2,0,0");
            // This run uses the same folder, so 0213.csv already exists and an overwrite question
            // comes first. Choosing 03-05, which also exists, asks again.
            output = Run(host, place.Concat(save, new[] { "send SaveArea03 OnClick", "send SaveStage05 OnClick", "send OKButton OnClick", "show TitleLabel" }));
            // The question is the last thing printed, and since no OK follows, 0305.csv keeps its
            // old content.
            Assert.EndsWith("text \"上書きしていいですか？\"", output.Trim());
            Assert.Equal("Bokan,7,2,0,0", File.ReadAllText(Path.Combine(host.DataPath, "CSV", "0305.csv")));
        }

        [Fact]
        public void LoadingListsSavedStagesAndRestoresThem()
        {
            // A fresh folder has no CSV files, so the load list is empty.
            string output = Run("send LoadButton OnClick", "show TitleLabel");
            Assert.Contains("text \"セーブデータがありません。\"", output);
            HostRun two = WithCsv("0213", "Coin,5,2.5,0,0");      // the second saved stage, 03-05, is the one loaded
            File.WriteAllText(Path.Combine(two.DataPath, "CSV", "0305.csv"), "blockLeft,5,1.5,0,0\nBokan,7,2,0,0");
            two.Env["LANG"] = "de_DE.UTF-8";     // read the same in a comma-decimal locale
            // The block tapped at (9, 2) is the current work that loading warns about discarding.
            output = Run(two, Tap(9, 2).Concat("send LoadButton OnClick", "show LoadListStageButton[2]", "send CancelButton OnClick",
                "send LoadButton OnClick", "frames 1", "show LoadListStageButton[2]", "tree StageList",
                "send LoadListStageButton[2] OnClick", "show TitleLabel", "send OKButton OnClick", "frames 1", "show TitleLabel", "tree StageGroup", "show blockLeft"));
            Assert.Contains("LoadListStageButton(Clone)\n      Label \"02-13\"", output.Replace("\r", ""));
            // Both shows of the button, before and after reopening the list, expect the same x of
            // -880.
            Assert.Equal(2, Regex.Matches(output, @"LoadListStageButton\(Clone\) active position \(-880\.0,").Count);   // reopened: no gap for the old buttons
            Assert.Contains("text \"現在の作成は破棄します。\"", output);
            Assert.Contains("text \"3-5 をロードしました。\"", output);
            Assert.Contains("StageGroup\n  blockLeft\n    Check\n  Bokan\n    Check", output.Replace("\r", ""));
            Assert.Contains("blockLeft active position (5.0, 1.5, 0.0)", output);
            output = Run("send LoadRegularButton OnClick", "send RegularArea02 OnClick", "send RegularStage03 OnClick", "send OKButton OnClick", "show TitleLabel", "tree StageGroup");
            Assert.Contains("text \"2-3 をロードしました。\"", output);
            Assert.Contains("  block\n    Check\n  block\n", output.Replace("\r", ""));    // StageData/0000
        }

        [Fact]
        public void CameraDragsGlidesAndZoomsWithinLimits()
        {
            // The sequence is a small drag, then a drag far beyond the stage's edge, then a
            // double-click glide that is read after a one-second wait, then zoom out once and zoom
            // in four times.
            string output = Run("touch 400 432", "send LayoutTouchArea OnPress true", "touch 480 432", "send LayoutTouchArea OnDrag 80,0", "show MainCamera",
                "touch 0 300", "send LayoutTouchArea OnDrag -480,-132", "show MainCamera", "untouch",
                "touch 600 432", "send LayoutTouchArea OnPress true", "send LayoutTouchArea OnDoubleClick", "untouch", "wait 1", "show MainCamera",
                "send ZoomOutButton OnClick", "show LayoutCheckFlame", "send ZoomUpButton OnClick", "send ZoomUpButton OnClick", "send ZoomUpButton OnClick", "send ZoomUpButton OnClick", "show LayoutCheckFlame");
            Assert.Contains("MainCamera active position (30.0, 5.0, -10.0)", output);
            Assert.Contains("MainCamera active position (5.0, 2.8, -10.0)", output);
            Assert.Contains("MainCamera active position (162.2, 10.0, -10.0)", output);
            // After one zoom-out the check frame's scale is 6. After four zoom-ups it is expected
            // at 3.
            Assert.Contains("scale (6.0, 6.0, 6.0)", output);
            Assert.Contains("scale (3.0, 3.0, 3.0)", output);
        }

        [Fact]
        public void VertexColorColoursItsMeshVertices()
        {
            // This test runs in-process without a scene loop, so Start is called by reflection
            // because it is non-public.
            GameObject go = new GameObject("VertexColorTest");
            // The mesh has three vertices and no colours, so every colour seen afterwards comes
            // from Start.
            Mesh mesh = new Mesh { vertices = new Vector3[3] };    // no colours stored yet
            go.AddComponent<MeshFilter>().mesh = mesh;
            VertexColor v = go.AddComponent<VertexColor>();
            v.vertexColor = Color.red;
            typeof(VertexColor).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
            Assert.Equal(new[] { Color.red, Color.red, Color.red }, mesh.colors);
            // Object is UnityEngine.Object here, since System is not imported.
            Object.Destroy(go);
        }

        [Fact]
        public void SaveRangeIsAreaOneToFiveAndStageOneToThirty()
        {
            // LoadListStageButton is unindexed because only one saved stage, 06-31, exists. Saving
            // it back to its own slot is expected to be refused as out of range, while 05-30, the
            // top of both ranges, saves.
            string output = Run(WithCsv("0631", "Coin,5,2.5,0,0"), "send LoadButton OnClick", "send LoadListStageButton OnClick", "wait 1.6",
                "send SaveButton OnClick", "send OKButton OnClick", "show TitleLabel", "send SaveArea05 OnClick", "send SaveStage30 OnClick", "send OKButton OnClick", "show TitleLabel");
            Assert.Contains("text \"指定範囲で入力してください\"", output);
            Assert.Contains("text \"保存しました(05-30)\"", output);
        }

        [Fact]
        public void SavedLinesAreNameXYZRotationOnePerObject()
        {
            HostRun host = new HostRun();
            host.Env["LANG"] = "de_DE.UTF-8";    // a comma-decimal locale writes the same file
            // Saving and confirming without choosing a slot writes 0101.csv. A block in row 1 is
            // stored at y 1.5, and the HToge tapped in row 3 at y 3.
            Run(host, Tap(3, 1).Concat(Tap(4, 1), new[] { "send SelectObjButton OnClick", "send Select_HToge OnClick" }, Tap(8, 3),
                new[] { "send SaveButton OnClick", "send OKButton OnClick" }));
            Assert.Equal("blockTopLeft,3,1.5,0,0\nblockTopRight,4,1.5,0,0\nHToge,8,3,0,0",
                File.ReadAllText(Path.Combine(host.DataPath, "CSV", "0101.csv")).Replace("\r", ""));
        }

        [Fact]
        public void BlockMeshFollowsItsNeighbours()
        {
            // two rows of three, then a column of two: the top takes a top mesh, a block under another a centre, left or right one
            string output = Run(Tap(4, 1).Concat(Tap(5, 1), Tap(6, 1), Tap(4, 2), Tap(5, 2), Tap(6, 2), Tap(9, 1), Tap(9, 2), new[] { "tree StageGroup" }));
            // The "Check" children are removed and the listing follows placement order. The bottom
            // row (x 4, 5, 6) becomes Left, Center and Right under the upper row's TopLeft, Top
            // and TopRight. In the column at x 9, the lower block is Center and the upper one is
            // Top.
            Assert.Contains("StageGroup\n  blockLeft\n  blockCenter\n  blockRight\n  blockTopLeft\n  blockTop\n  blockTopRight\n  blockCenter\n  blockTop\n",
                output.Replace("\r", "").Replace("    Check\n", ""));
        }
    }

    /// <summary>
    /// These extension overloads let a command list be built from string[] pieces, with or without
    /// loose strings.
    /// </summary>
    static class StageCreateSeq
    {
        /// <summary>
        /// The loose strings are appended after a, in order. The result is a new array, and a is
        /// left unchanged.
        /// </summary>
        public static string[] Concat(this string[] a, params string[] b) { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(a, b)); }
        /// <summary>
        /// This overload is chosen when every extra argument is a string[], as in Tap(5,
        /// 2).Concat(Tap(6, 2), new[] { ... }).
        /// </summary>
        public static string[] Concat(this string[] a, params string[][] more)
        {
            // Each step goes through the string[] overload with b as its params array, so the
            // pieces are joined in argument order.
            foreach (string[] b in more) a = a.Concat(b);
            return a;
        }
    }
}
