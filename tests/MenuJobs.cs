/*
 * Runs the example program's menu as a player would, through Menu and text commands such as tap,
 * drag and wait. It reads back what is printed to check the main menu, language-dependent texts
 * and fonts, settings and restoring purchases, the stage list's pages, the armory's locks and
 * choices, the leaderboard score and dialog answers. Screen returns only the output of the show
 * command, while Log holds everything printed since the test began, including manager messages.
 * Restart resets the engine and runs setup again on the same data folder, which shows whether a
 * choice or purchase was saved.
 */
using System.Linq;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Manager;
using TeltaNix.Shooting.Manager;
using TeltaNix.UI;
using TeltaNix.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The menu's jobs, as a player does them through the example's scene and commands.
    /// </summary>
    public class MenuJobs : Host
    {
        [Fact]
        public void StartUpOpensTheMainMenu()
        {
            Menu();
            var screen = Screen();
            Assert.StartsWith("[MainCanvas]", screen);
            Assert.Contains("[PLAY] \"Play\"", screen);
            Assert.Contains("tap: PLAY, ARMORY, SETTINGS", screen);
            // Each of the three service managers must report its initialization during start-up.
            foreach (var service in new[] { "Ads", "Store", "Services" })
            {
                Assert.Contains("[" + service + "Manager] Initialized", Log);
            }
            // The first category holds twelve stages, which the stage-list test pages as three
            // pages of four.
            Assert.Equal(12, Library.instance.categorySet.set[0].itemCount);
            NoErrors();
        }

        /// <summary>
        /// Both Chinese cultures share the CN texts, fonts and logo, and their sizes are two
        /// larger: 34 instead of 32 for content, and 50 instead of 48 for titles.
        /// </summary>
        [Theory]
        [InlineData("en-US", "Play", "Stage {0}", "LogoEN", "EN", 0)]
        [InlineData("zh-CN", "開始", "第 {0} 關", "LogoCN", "CN", 2)]
        [InlineData("zh-TW", "開始", "第 {0} 關", "LogoCN", "CN", 2)]
        public void TextsFontsAndObjectsFollowTheLanguage(string culture, string play, string stage, string logo, string fonts, int extra)
        {
            Menu(culture);
            var label = All<Button>().First(b => b.name == "PLAY").GetComponentInChildren<Text>();
            Assert.Equal(play, label.text);
            Assert.Equal("Content-" + fonts, label.font.name);
            Assert.Equal(32 + extra, label.fontSize);
            Assert.Equal(stage, LocalizationManager.instance.GetLocalizedValue("STAGE"));
            // Only the logo for the current language may remain among the objects named Logo.
            Assert.Equal(new[] { logo }, All<Text>().Where(t => t.name.StartsWith("Logo")).Select(t => t.name));
            // The 1.2 s wait lets the settings canvas finish its transition before its title is
            // read.
            Cmd("tap SETTINGS", "wait 1.2");
            var title = One<TeltaNix.BeachDefense.UI.UIManager>().settingCanvas.GetComponentInChildren<Text>();
            Assert.Equal("Title-" + fonts, title.font.name);
            Assert.Equal(48 + extra, title.fontSize);
        }

        [Fact]
        public void SettingsOpenCloseAndRestorePurchases()
        {
            Menu();
            Cmd("tap SETTINGS", "wait 1.2");
            var screen = Screen();
            Assert.StartsWith("[SettingCanvas]\n  Title \"Settings\"", screen);
            Assert.DoesNotContain("[MainCanvas]", screen);

            // With no paid answer, restoring only logs that there was no purchase; once answerPaid
            // is set, the no-ads flag turns on.
            Cmd("tap RESTORE_PURCHASE");
            Assert.Contains("[StoreManager] Restore no_ads: no purchase", Log);
            Assert.False(PlayerDataManager.instance.GetNoAds());
            StoreManager.instance.answerPaid = true;
            Cmd("tap RESTORE_PURCHASE");
            Assert.True(PlayerDataManager.instance.GetNoAds());

            Cmd("tap BACK", "wait 1.2");
            Assert.StartsWith("[MainCanvas]", Screen());
            // The flag must survive a restart, so restoring has to save it and not only set it in
            // memory.
            Restart();
            Assert.True(PlayerDataManager.instance.GetNoAds());
        }

        [Fact]
        public void StageListShowsFlagsStarsAndSwipesPages()
        {
            Menu();
            // Each digit is one cleared stage's stars, so "31" marks stage 1 with three stars and
            // stage 2 with one, makes stage 3 next and locks stage 4.
            PlayerDataManager.instance.SaveProgress("31");
            Cmd("tap PLAY", "wait 2.5");
            var screen = Screen();
            Assert.Contains("PageText \"1/3\"", screen);
            Assert.Contains("[1] \"1\" <done> <3 stars>", screen);
            Assert.Contains("[2] \"2\" <done> <1 star>", screen);
            Assert.Contains("[3] \"3\" <next> <0 stars>", screen);
            Assert.Contains("[4] \"4\" <locked> <0 stars> (can't tap)", screen);
            Assert.DoesNotContain("PrevPage", screen);
            Assert.True(AdsManager.instance.isBannerShown);

            // Dragging from x 900 to 300 moves one page forward, while the 100-pixel drag from 600
            // to 500 is too short and stays on page 2. Extra forward drags stop at 3/3, and three
            // back drags stop at 1/3 with the content back at x 0.
            Cmd("drag StageList 900 300", "wait 1");
            screen = Screen();
            Assert.Contains("PageText \"2/3\"", screen);
            Assert.Contains("[5] \"5\" <locked>", screen);
            Assert.DoesNotContain("[1]", screen);
            Assert.Contains("PrevPage", screen);
            Cmd("drag StageList 600 500", "wait 1");
            Assert.Contains("PageText \"2/3\"", Screen());
            Cmd("drag StageList 900 300", "drag StageList 900 300", "wait 1");
            Assert.Contains("PageText \"3/3\"", Screen());
            Cmd("drag StageList 300 900", "drag StageList 300 900", "drag StageList 300 900", "wait 1");
            Assert.Contains("PageText \"1/3\"", Screen());
            Assert.Equal(0f, One<ListController>().content.localPosition.x, 1);

            // A locked stage refuses the tap with a log line instead of opening.
            Cmd("tap 4");
            Assert.Contains("'4' can't be tapped now", Log);
            // The banner shows only while the stage list is open.
            Cmd("tap BACK", "wait 2.5");
            Assert.StartsWith("[MainCanvas]", Screen());
            Assert.False(AdsManager.instance.isBannerShown);
        }

        [Fact]
        public void ArmoryListsLocksChoosesKeepsAndTurnsThePreview()
        {
            Menu();
            // Each row shows whether an item is current (can't tap) or locked with its unlock
            // text. Tapping the locked Shotgun must leave the Rifle selected.
            Cmd("tap ARMORY", "wait 2.5");
            var screen = Screen();
            Assert.Contains("[CHARACTER] \"Character\" (can't tap)", screen);
            Assert.Contains("[Soldier] \"Soldier\" <soldier> (can't tap)", screen);
            Assert.Contains("[Marine] \"Marine\" <marine> \"Clear stage 2\"", screen);
            Cmd("tap WEAPON");
            screen = Screen();
            Assert.Contains("[Shotgun] \"Shotgun\" <shotgun> \"Clear stage 1\"", screen);
            Assert.DoesNotContain("[Soldier]", screen);
            Cmd("tap Shotgun");
            Assert.Equal("WEAPON_RIFLE", WeaponLibrary.instance.currentWeapon.id);

            Library.instance.SelectCategory(0);
            // Clearing one stage keeps Marine locked, and clearing a second unlocks it, matching
            // its "Clear stage 2" text. After that the Shotgun's row shows no unlock text and can
            // be chosen.
            Library.instance.current.UpdateProgress(0, 2);
            Assert.True(CharacterLibrary.instance.characters[1].IsLocked());
            Library.instance.current.UpdateProgress(1, 1);
            Assert.False(CharacterLibrary.instance.characters[1].IsLocked());
            screen = Screen();
            Assert.Contains("[Shotgun] \"Shotgun\" <shotgun>\n", screen);
            Cmd("tap Shotgun");
            Assert.Equal("WEAPON_SHOTGUN", WeaponLibrary.instance.currentWeapon.id);
            Assert.Contains("[Rifle] \"Rifle\" <rifle>\n", Screen());
            Assert.Contains("weapon Shotgun", Screen());

            var avatar = One<AvatarManager>().transform;
            // A 200-pixel drag left ends at 280 degrees, and a 100-pixel drag right then turns the
            // preview back 50 degrees, half a degree per pixel against the drag.
            Cmd("drag AvatarRotator 600 400");
            Assert.Equal(280f, avatar.eulerAngles.y, 1);
            Cmd("drag AvatarRotator 400 500");
            Assert.Equal(230f, avatar.eulerAngles.y, 1);

            // The chosen weapon, the unchanged character and Marine's unlock must all come back
            // from the saved data.
            Restart();
            Assert.Equal("WEAPON_SHOTGUN", WeaponLibrary.instance.currentWeapon.id);
            Assert.Equal("CHARACTER_SOLDIER", CharacterLibrary.instance.currentCharacter.id);
            Assert.False(CharacterLibrary.instance.characters[1].IsLocked());
            NoErrors();
        }

        [Fact]
        public void LeaderboardGetsTheTotalOfStars()
        {
            Menu();
            // The saved digits 3, 1 and 2 sum to six stars, which is the score sent to board 0.
            PlayerDataManager.instance.SaveProgress("312");
            Library.instance.SelectCategory(0);
            Library.instance.UpdateLeaderboard();
            Assert.Contains("[ServicesManager] Score 6 on board 0", Log);
        }

        /// <summary>
        /// Appends each response as "id:code ", so the order and codes of several answers can be
        /// checked as one string.
        /// </summary>
        private class Answer : IWindowResponse
        {
            public string got = "";
            public void OnWindowResponse(int windowId, ResponseCode responseCode) => got += windowId + ":" + responseCode + " ";
        }

        [Fact]
        public void DialogsAnswerConfirmAndCancel()
        {
            Menu();
            var answer = new Answer();
            // A CustomWindow localizes its keys, so "SETTINGS_TITLE" shows as "Settings" with OK
            // and Cancel. Tapping OK answers YES for window 7.
            var window = new CustomWindow { textKey = "SETTINGS_TITLE", confirmKey = "OK", cancelKey = "CANCEL" };
            WindowManager.instance.Initialize(7, answer, window);
            var screen = Screen();
            Assert.Contains("[WindowManager]\n  Message \"Settings\"\n  [OK] \"OK\"\n  [CANCEL] \"Cancel\"\n", screen);
            Assert.DoesNotContain("[TAP]", screen);
            Cmd("tap OK");
            Assert.DoesNotContain("[WindowManager]", Screen());
            // This overload shows its strings unlocalized, and tapping No answers NO for window 8.
            WindowManager.instance.Initialize(8, answer, "SETTINGS_TITLE", "Yes", "No");
            Assert.Contains("Message \"SETTINGS_TITLE\"", Screen());
            Cmd("tap No");
            Assert.Equal("7:YES 8:NO ", answer.got);

            // A message-only window shows just a TAP button, and closing it sends no response.
            WindowManager.instance.Initialize("Saved");
            screen = Screen();
            Assert.Contains("[TAP]", screen);
            Assert.DoesNotContain("[OK]", screen);
            Cmd("tap TAP");
            Assert.DoesNotContain("[WindowManager]", Screen());
            Assert.Equal("7:YES 8:NO ", answer.got);

            var dialog = One<WindowManager>().GetComponentInChildren<CustomWindowController>(true);
            // With the localization manager gone, initializing the dialog must leave it hidden.
            UnityEngine.Object.Destroy(LocalizationManager.instance.gameObject);
            EngineHost.Frame();
            dialog.Initialize(9, answer, window);
            Assert.False(dialog.gameObject.activeSelf);
        }
    }
}
