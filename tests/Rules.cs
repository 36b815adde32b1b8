/*
 * Checks smaller rules, mostly on components built by hand with Make rather than through the whole
 * menu: saved star progress, the library's config loading and star totals, item unlock texts and
 * saved state, the stage list's opening page, canvas fades, the loading canvas, and localized
 * fonts and texts. Several tests call EngineHost.Reset partway through and make a new
 * PlayerDataManager to show that a value was written to the data folder and not only kept in
 * memory. Some tests write their own json into the test's data folder and point
 * streamingAssetsPath at it, so the counts and pages come from the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Manager;
using TeltaNix.Shooting.GameSave;
using TeltaNix.UI;
using TeltaNix.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules of progress, items, pages, fades and loading.
    /// </summary>
    public class Rules : Host
    {
        /// <summary>
        /// Each call makes a new object named after the type; the tests then reach managers made
        /// this way through their instance fields.
        /// </summary>
        private static T Make<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

        /// <summary>
        /// The progress string holds one star digit per cleared stage. Raising stage 1 from 1 to 3
        /// stars turns "312" into "332", while fewer or equal stars keep the old digit. Stage 3
        /// equals the length, so it appends "2" and logs game_progress; from empty, stage 0 gives
        /// "1".
        /// </summary>
        [Theory]
        [InlineData("312", 1, 3, "332", false)]
        [InlineData("312", 1, 1, "312", false)]
        [InlineData("312", 0, 3, "312", false)]
        [InlineData("312", 2, 3, "313", false)]
        [InlineData("312", 3, 2, "3122", true)]
        [InlineData("", 0, 1, "1", true)]
        public void UpdateProgressKeepsTheBestStarsAndLogsNewStages(string progress, int stage, int stars, string expected, bool logged)
        {
            Make<PlayerDataManager>().SaveProgress(progress);
            Make<ServicesManager>();
            var category = new Category { categoryName = "Beach", itemCount = 12, itemPerPage = 4 };
            category.Initialize();
            Assert.Equal(progress, category.progress);
            for (int i = 0; i < 6; i++)
            {
                // Only the index equal to the string's length, the next stage to clear, counts as
                // new.
                Assert.Equal(i == progress.Length, category.IsNewProgress(i));
            }
            int updates = 0;
            System.Action heard = () => updates++;
            Category.ProgressUpdated += heard;
            try
            {
                category.UpdateProgress(stage, stars);
            }
            finally
            {
                Category.ProgressUpdated -= heard;
            }
            // ProgressUpdated fires once even when no digit changes.
            Assert.Equal(1, updates);
            Assert.Equal(expected, category.progress);
            Assert.Equal(logged, Log.Contains("Event game_progress Beach " + stage));
            // After a reset, a new PlayerDataManager must read the updated string back from the
            // saved data.
            EngineHost.Reset();
            Assert.Equal(expected, Make<PlayerDataManager>().GetProgress());
        }

        [Fact]
        public void LibraryLoadsCategoriesSumsStarsAndPages()
        {
            // Category A has 3 items and B has 5, both two per page.
            File.WriteAllText(Path.Combine(data, "set.json"),
                "{\"set\":[{\"categoryName\":\"A\",\"itemCount\":3,\"itemPerPage\":2},{\"categoryName\":\"B\",\"itemCount\":5,\"itemPerPage\":2}]}");
            Application.streamingAssetsPath = data;
            Make<FileReader>();
            Make<PlayerDataManager>().SaveProgress("312");
            Make<ServicesManager>();
            var library = Make<Library>();
            library.configFile = "set.json";
            EngineHost.Run(0.1f);
            Assert.True(library.isReady);
            Assert.False(library.HasMore(0));
            library.UpdateLeaderboard();
            library.SelectCategory(1);
            Assert.Equal("B", library.current.categoryName);
            // Selecting 2 with only two categories wraps back to A. The three leaderboard calls
            // must log 0, then 6, then 12, in that order.
            Assert.Equal((true, false), (library.HasMore(4), library.HasMore(5)));
            library.UpdateLeaderboard();
            library.SelectCategory(0);
            library.SelectCategory(2);
            Assert.Equal("A", library.current.categoryName);
            library.UpdateLeaderboard();
            Assert.Contains("Score 0 on board 0\nScore 6 on board 0\nScore 12 on board 0", Log.Replace("\r", "").Replace("[ServicesManager] ", ""));

            // Without a PlayerDataManager, a category still becomes ready but keeps a null
            // progress and logs a line tagged with its Initialize.
            Object.Destroy(PlayerDataManager.instance.gameObject);
            EngineHost.Frame();
            var category = new Category();
            category.Initialize();
            Assert.Equal((null, true), (category.progress, category.isReady));
            Assert.Contains("[Category.Initialize]", Log);
        }

        [Theory]
        [InlineData(ItemType.UnlockByCode, "Unlock by code")]
        [InlineData(ItemType.UnlockAfterLogin, "Log in 3 days")]
        [InlineData(ItemType.UnlockAfterStage, "Clear stage 2")]
        [InlineData(ItemType.UnlockByCoin, "500 coins")]
        [InlineData(ItemType.UnlockByIAP, "$1.99")]
        [InlineData(ItemType.Unknown, "")]
        public void UnlockTextsFollowTheItemType(ItemType type, string text)
        {
            var item = new ShootingItem { itemType = type, unlockLogin = 3, unlockStage = 2, unlockCoin = 500, iapKey = "no_ads" };
            // Before Menu runs there is no localization, so every unlock text is empty. Afterwards
            // each type fills its own field into the text, and an Unknown type stays empty.
            Assert.Equal("", item.GetUnlockInfo());
            Menu();
            Assert.Equal(text, item.GetUnlockInfo());
        }

        [Fact]
        public void StageItemsUnlockOnceEnoughStagesAreDone()
        {
            // S2 needs two cleared stages and S0 leaves unlockStage at its default, while C
            // unlocks by coins. Before any PlayerDataManager exists, loading keeps the lock.
            var stage2 = new ShootingItem { id = "S2", locked = true, itemType = ItemType.UnlockAfterStage, unlockStage = 2 };
            var stage0 = new ShootingItem { id = "S0", locked = true, itemType = ItemType.UnlockAfterStage };
            var coin = new ShootingItem { id = "C", locked = true, itemType = ItemType.UnlockByCoin, unlockStage = 0 };
            stage2.LoadSave();
            Assert.True(stage2.IsLocked());
            var save = Make<PlayerDataManager>();
            save.SaveProgress("3");
            foreach (var item in new[] { stage2, stage0, coin })
            {
                item.LoadSave();
            }
            // With one stage cleared, S2 stays locked, S0 unlocks and C ignores stage progress.
            Assert.Equal((true, false, true), (stage2.IsLocked(), stage0.IsLocked(), coin.IsLocked()));
            save.SaveProgress("31");
            stage2.LoadSave();
            Assert.False(stage2.IsLocked());
            stage2.SetActive(true, false);
            coin.SetActive();
            stage2.SetActive(false, false);

            // New items with the same ids load the saved state: S2 comes back unlocked and active,
            // C locked and active, and the unknown id X keeps its lock and is inactive.
            EngineHost.Reset();
            Make<PlayerDataManager>();
            var again = new[] { new ShootingItem { id = "S2", locked = true }, new ShootingItem { id = "C", locked = true }, new ShootingItem { id = "X", locked = true } };
            foreach (var item in again)
            {
                item.LoadSave();
            }
            Assert.Equal(new[] { (false, true), (true, true), (true, false) }, again.Select(i => (i.IsLocked(), i.IsActive())));
        }

        [Theory]
        [InlineData(12, 4, 0, "1/3", 4)]
        [InlineData(12, 4, 4, "2/3", 4)]
        [InlineData(12, 4, 5, "2/3", 4)]
        [InlineData(12, 4, 12, "3/3", 4)]
        [InlineData(10, 4, 8, "3/3", 2)]
        [InlineData(10, 4, 10, "3/3", 2)]
        [InlineData(4, 4, 4, "1/1", 4)]
        public void StageListOpensOnThePageOfTheFirstUnratedStage(int count, int perPage, int done, string page, int buttons)
        {
            // Pointing streamingAssetsPath at a new folder would lose the localization files, so
            // they are copied in beside the test's own categories.json.
            var assets = Path.Combine(data, "assets");
            Directory.CreateDirectory(Path.Combine(assets, "Localization"));
            foreach (var file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Localization")))
            {
                File.Copy(file, Path.Combine(assets, "Localization", Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(assets, "categories.json"),
                "{\"set\":[{\"categoryName\":\"BeachDefense\",\"itemCount\":" + count + ",\"itemPerPage\":" + perPage + "}]}");
            Application.streamingAssetsPath = assets;
            Menu();
            PlayerDataManager.instance.SaveProgress(new string('2', done));
            Cmd("tap PLAY", "wait 2.5");
            var screen = Screen();
            Assert.Contains("PageText \"" + page + "\"", screen);
            // Stage buttons are the indented bracketed lines other than BACK. NextPage must be
            // missing on the last page and PrevPage on the first.
            Assert.Equal(buttons, screen.Split("\n").Count(line => line.StartsWith("  [") && !line.Contains("BACK")));
            Assert.Equal(page[0] == page[2], !screen.Contains("NextPage"));
            Assert.Equal(page[0] == '1', !screen.Contains("PrevPage"));
        }

        [Fact]
        public void AFadeDuringAFadeIsIgnored()
        {
            var go = new GameObject("Canvas");
            var group = go.AddComponent<CanvasGroup>();
            group.alpha = 0.7f;
            var fader = go.AddComponent<CanvasFader>();
            // Adding the fader sets alpha to 0 at once.
            Assert.Equal(0f, group.alpha);
            var calls = new List<string>();
            fader.FadeIn(1, () => calls.Add("in"));
            EngineHost.Run(0.2f);
            // Both calls come while the first fade is running and must be ignored, so only "in" is
            // reported and alpha reaches 1 after the full second.
            fader.FadeIn(0.1f, () => calls.Add("in again"));
            fader.FadeOut(0.1f, () => calls.Add("out early"));
            EngineHost.Run(0.5f);
            Assert.True(group.alpha < 1);
            EngineHost.Run(0.4f);
            Assert.Equal(new[] { "in" }, calls);
            Assert.Equal(1f, group.alpha);

            // The object is already inactive when the fade-out callback runs, and a FadeIn started
            // from that callback must still run to alpha 1.
            fader.FadeOut(0.5f, () => { calls.Add("out " + go.activeSelf); fader.FadeIn(0.1f, () => calls.Add("in from out")); });
            EngineHost.Run(0.8f);
            Assert.Equal(new[] { "in", "out False", "in from out" }, calls);
            Assert.Equal(1f, group.alpha);
            // With the third argument false, the object stays active at alpha 0.
            fader.FadeOut(0.2f, null, false);
            EngineHost.Run(0.3f);
            Assert.True(go.activeSelf);
            Assert.Equal(0f, group.alpha);
        }

        [Fact]
        public void LoadingCanvasStepsFadesAndReportsOnce()
        {
            Menu();
            var loading = LoadingCanvas.instance;
            var canvas = loading.GetComponent<Canvas>();
            var content = loading.GetComponentInChildren<CanvasGroup>();
            Assert.False(canvas.enabled);
            int completed = 0, at = 0;
            System.Action done = () => { completed++; at = Time.frameCount; };
            LoadingCanvas.LoadingCompleted += done;
            var steps = new List<string>();
            float darkest = 0;
            try
            {
                loading.ShowLoadingCanvas("Tip");
                Assert.True(canvas.enabled);
                Assert.Equal("Tip", loading.tipsText.text);
                // Over 160 frames the progress text steps 0%, 33%, 66% and 99%, always matching
                // fillAmount times 100. The content stays fully visible only while the mask has
                // never reached full darkness and the canvas is enabled.
                for (int i = 0; i < 160; i++)
                {
                    EngineHost.Frame();
                    if (steps.LastOrDefault() != loading.progressText.text)
                    {
                        steps.Add(loading.progressText.text);
                        Assert.Equal(loading.progressText.text, loading.fillImage.fillAmount * 100 + "%");
                    }
                    darkest = Mathf.Max(darkest, loading.mask.color.a);
                    Assert.Equal(darkest < 1 && canvas.enabled, content.alpha == 1);
                }
            }
            finally
            {
                LoadingCanvas.LoadingCompleted -= done;
            }
            Assert.Equal(new[] { "0%", "33%", "66%", "99%" }, steps);
            Assert.Equal(1, completed);
            // The range means LoadingCompleted fired between 2 and 15 frames before the last of
            // the 160.
            Assert.InRange(at - Time.frameCount + 160, 145, 158);
            Assert.Equal(1f, darkest);
            Assert.Equal(0f, loading.mask.color.a);
            Assert.False(canvas.enabled);
        }

        [Fact]
        public void LocalizedFontsAndTextsTakeTheirBranches()
        {
            Menu();
            var parent = new GameObject("Panel");
            var hidden = new GameObject("Hidden", typeof(RectTransform));
            hidden.transform.SetParent(parent.transform);
            var inner = hidden.AddComponent<Text>();
            // The child and parent are made inactive before the components are added, so their
            // start-up runs only when the parent is activated.
            hidden.SetActive(false);
            parent.SetActive(false);
            var own = parent.AddComponent<Text>();
            var all = parent.AddComponent<LocalizedFont>();
            all.affectChildren = true;
            all.localizeFontType = LocalizedFont.LocalizedFontType.CN;
            all.textType = LocalizedFont.TextType.TITLE;
            all.fontSize = LocalizedFont.FontSize.TEXT_BIG;
            var lone = new GameObject("Lone").AddComponent<LocalizedFont>();
            var label = new GameObject("Label").AddComponent<Text>();
            label.text = "kept";
            label.gameObject.AddComponent<LocalizedText>().key = "";
            var missing = new GameObject("Missing").AddComponent<Text>();
            missing.gameObject.AddComponent<LocalizedText>().key = "NO_SUCH_KEY";
            // With affectChildren set, the inactive child's Text gets the title font and the size
            // too. A LocalizedFont with no Text must not log an error, an empty key keeps the
            // label's text, and an unknown key shows the key itself.
            parent.SetActive(true);
            EngineHost.Frame();
            Assert.Equal(new[] { "Title-CN", "Title-CN" }, new[] { own.font.name, inner.font.name });
            Assert.Equal(new[] { 32, 32 }, new[] { own.fontSize, inner.fontSize });
            Assert.Equal(("kept", "NO_SUCH_KEY"), (label.text, missing.text));
            NoErrors();
        }
    }
}
