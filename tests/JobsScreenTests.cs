/*
 * Checks ads, the rate and notification popups, mute, the picture view, support links and the
 * in-game console by starting the game, driving it with text commands and reading the returned
 * screen text, sometimes beside scene components and singletons. Start can take a callback that
 * changes the scene before play, used here to set the interstitial and review settings. Level
 * plays a level through into the next, and Console cuts the console section out of a screen.
 */
using System;
using System.Linq;
using SpitfireApi;
using UnityEngine;
using Xunit;
using ZalviZo;

namespace Tests
{
    /// <summary>Jobs 9-12, 16, 17 and 19: ads, the rate and notification popups, mute, the picture, support links, the console.</summary>
    public class JobsScreenTests : JobsBase
    {
        public JobsScreenTests(GameFixture fixture) : base(fixture)
        {
        }

        /// <summary>Plays a level through and continues to the next; the screens of its swipes, joined.</summary>
        string Level(int index)
        {
            // The Continue screen is appended so callers can search both the level's screens and
            // the next level's opening, where popups and tutorials appear.
            string screens = DoAll(EasyLevels[index]);
            return screens + Do("tap Continue");
        }

        /// <summary>
        /// Returns the text from the console header up to the activity header, or to the end when
        /// no activity section follows; the screen is expected to contain the console header.
        /// </summary>
        static string Console(string screen)
        {
            int start = screen.IndexOf("== console ==");
            int end = screen.IndexOf("== activity ==");
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
        }

        [Fact]
        public void Job09_InterstitialsKeepTheirSpacingAndTheBannerItsSpace()
        {
            Start(scene =>
            {
                Asks(scene, 1000, 1000);
                // With these settings the asserts expect no interstitial during level 1, exactly
                // one during level 2 and none during level 3.
                Set<SettingsManager>(scene, "m_interstitialSettings", new InterstitialSettings { LevelsBetween = 1, TimeBetween = 60 });
            });
            Do("tap Play");
            string screens = DoAll(EasyLevels[0]);
            Assert.DoesNotContain("ad: interstitial shown", screens);
            Assert.Contains("banner: shown", Game.Screen());
            UIScreen complete = Game.Scene.Canvas.GetComponentsInChildren<UIScreen>(true).First(s => s.ScreenType == ScreenTypes.LevelCompleteScreen);
            // The level-complete screen keeps 50 units at its bottom for the banner, read from the
            // lower offset of its BannerScaleTransform.
            Assert.Equal(50f, complete.BannerScaleTransform.offsetMin.y);

            Do("tap Continue");
            // Exactly one line of the joined screens may equal the interstitial line.
            Assert.Single(DoAll(EasyLevels[1]).Split('\n'), l => l == "ad: interstitial shown");
            Do("tap Continue");
            Assert.DoesNotContain("ad: interstitial shown", DoAll(EasyLevels[2]));
        }

        [Fact]
        public void Job10_TheRatePopupSendsGoodRatingsToTheStoreAndBadOnesToSupport()
        {
            Start();
            // Loading level 5 directly brings up the rate popup.
            Assert.Contains("RateText", Do("type 5", "tap LoadLevel"));
            // Two stars lead to a support mail link, close the popup and leave the review
            // unrecorded.
            string screen = Do("tap Star2", "tap Confirm");
            Assert.Contains("open URL: mailto:support@wordsearch.example?subject=Word%20Search%20feedback", screen);
            Assert.DoesNotContain("== PopupScreen ==", screen);
            Assert.False(SaveGameManager.Instance.GetPlayerDidReviewGame());

            // Two levels pass before it asks again: level 6 asks for notifications, level 7 shows the video-hint tutorial.
            Assert.DoesNotContain("RateText", Level(4) + Do("tap Dismiss") + Level(5));
            // Close ends level 7's video tutorial; playing level 7 and continuing reaches level 8,
            // where the popup asks again.
            screen = Do("tap Close") + Level(6);
            Assert.Contains("RateText", screen);
            // The stars come back empty, and so does the choice: confirm waits for a star.
            Assert.DoesNotContain("[Confirm]", screen);
            // Four stars open the store page, send a rating event, close the popup and record the
            // review.
            screen = Do("tap Star4", "tap Confirm");
            Assert.Contains("open URL: https://play.google.com/store/apps/details?id=com.example.wordsearch", screen);
            Assert.Contains("adjust: event rated4or5stars", screen);
            Assert.DoesNotContain("== PopupScreen ==", screen);
            Assert.True(SaveGameManager.Instance.GetPlayerDidReviewGame());
        }

        [Fact]
        public void Job11_NotificationsAreAskedForToggledAndScheduledInTheBackground()
        {
            // A first review level of 1000 keeps the rate popup out, so the levels below meet only
            // the notification popup.
            Start(scene => Set<SettingsManager>(scene, "m_reviewSettings", new ReviewSettings { InitialLevel = 1000 }));
            // Each tap flips the setting and swaps the icon: on here, off again further down.
            Assert.Contains("[Notifications icon=notifications_on]", Do("tap Notifications"));
            // Before any board there is no word to remind of: pausing schedules nothing and throws nothing.
            var thrown = new System.Collections.Generic.List<string>();
            // Only exception logs are collected, and the callback is removed before asserting so
            // later logs are not counted.
            Application.LogCallback exceptions = (log, stack, type) => { if (type == LogType.Exception) thrown.Add(log); };
            Application.logMessageReceived += exceptions;
            Assert.DoesNotContain("notification scheduled", Do("pause", "resume"));
            Application.logMessageReceived -= exceptions;
            Assert.Empty(thrown);
            Assert.Contains("[Notifications icon=notifications_off]", Do("tap Notifications"));

            // Level 5 does not ask; Level(4) plays level 5 and continues to level 6, which does.
            Assert.DoesNotContain("NotificationText", Do("type 5", "tap LoadLevel"));
            Assert.Contains("NotificationText", Level(4));
            // Confirming turns notifications on, though the toggle was left off above.
            Assert.DoesNotContain("== PopupScreen ==", Do("tap Confirm"));
            Assert.True(NotificationManager.Instance.GetHasEnabledNotifications());
            Assert.DoesNotContain("NotificationText", Level(5));

            // One swipe on level 7, then pause: three reminders are scheduled.
            string[] scheduled = Do(EasyLevels[6][0], "pause").Split('\n').Where(l => l.StartsWith("notification scheduled")).ToArray();
            Assert.Equal(3, scheduled.Length);
            // The word is the text after " - " up to " is one of", so "... - LAMP is one of ..."
            // gives "LAMP"; all three reminders name that same word.
            string word = scheduled[0].Substring(scheduled[0].IndexOf(" - ") + 3).Split(" is one of")[0];
            Assert.Contains(word, new[] { "PILLOW", "LAMP", "CLOCK", "BLANKET" });
            Assert.All(scheduled, l => Assert.EndsWith(" - " + word + " is one of the words you’re searching for!", l));
            // Resuming cancels all three.
            Assert.Equal(3, Do("resume").Split('\n').Count(l => l.StartsWith("notification cancelled")));
            Assert.Contains("[Notifications icon=notifications_on]", Do("tap Home"));
        }

        [Fact]
        public void Job12_MuteTogglesKeepsTheChoiceAndSwapsTheIcon()
        {
            // A local function, so the AudioSource is looked up again after each Start.
            AudioSource audio() => Game.Scene.Managers.GetComponent<AudioSource>();
            // The icon is the opposite of the state: "muted" shows while sound plays, and one tap
            // mutes.
            Assert.Contains("[Mute icon=muted]", Start());
            Assert.False(audio().mute);
            Assert.Contains("[Mute icon=unmuted]", Do("tap Mute"));
            Assert.True(audio().mute);

            // A second Start keeps the choice made before it.
            Assert.Contains("[Mute icon=unmuted]", Start());
            Assert.True(audio().mute);
            Assert.Contains("[Mute icon=muted]", Do("tap Mute"));
            Assert.False(audio().mute);
            Assert.False(SaveGameManager.Instance.GetMuteSetting());
        }

        [Fact]
        public void Job16_ThePictureTurnsToPortraitOverTheHiddenGameAndBack()
        {
            Start();
            // Playing part of the level and coming back leaves a found word on the board for the
            // picture to hide and restore.
            Do("tap Play", IceCream, "tap Home", "tap Play");
            string screen = Do("tap Picture");
            Assert.Contains("[Picture (portrait)]", screen);
            Assert.Contains("GameArea: hidden", screen);
            Assert.Contains("banner: not shown", screen);
            BoardManager board = Singleton<BoardLoader>.Instance.GetBoardManager;
            // Single picks the one LineRenderer under the board that is not its swipe line; in the
            // picture it must be inactive and fully transparent.
            LineRenderer line = board.GetComponentsInChildren<LineRenderer>(true).Single(l => l != board.LineRenderer);
            Assert.False(line.gameObject.activeSelf);
            Assert.Equal(0f, line.sharedMaterial.color.a);

            screen = Do("tap Picture");
            Assert.Contains("[Picture]", screen);
            Assert.DoesNotContain("GameArea: hidden", screen);
            // Leaving the picture brings back the IceCream line across row 2 at alpha 0.80, with
            // the game area and banner.
            Assert.Equal("(0,2)-(7,2) alpha 0.80", Line(screen, "word lines"));
            Assert.Contains("banner: shown", screen);
        }

        [Fact]
        public void Job17_SupportTermsAndDataManagementOpenTheirAddresses()
        {
            Start();
            // The same user id goes into the support mail body and the data-management link.
            string id = Spitfire.Instance.QueueExecutor.UserId;
            string mail = Do("tap Support").Split('\n').Single(l => l.StartsWith("open URL: mailto:"));
            Assert.StartsWith("open URL: mailto:support@wordsearch.example?subject=Word%20Search%20support&body=", mail);
            // The body after "&body=", 6 characters, is URL-decoded and compared whole with the
            // expected id, coin count, device model and OS lines.
            string body = Uri.UnescapeDataString(mail.Substring(mail.IndexOf("&body=") + 6));
            Assert.Equal(string.Format("U: {0} | C: 50\n D: {1} | OS: {2}\n\nPlease tell us what happened:", id, SystemInfo.deviceModel, SystemInfo.operatingSystem), body);

            Assert.Contains("open URL: https://magcenter.invalid/terms", Do("tap Terms"));
            // The user id and the language code are passed in the data-management query.
            Assert.Contains("open URL: https://magcenter.invalid/data-management?user=" + id + "&language=EN_US", Do("tap DataManagement"));
        }

        [Fact]
        public void Job19_TheConsoleButtonOpensTheLogAndCloseClosesIt()
        {
            // Closed, the console shows only its open button; opened, it shows log lines such as
            // AdManager's start; closing hides them again.
            string console = Console(Start());
            Assert.Contains("CONSOLE", console);
            Assert.DoesNotContain("AdManager - Start", console);

            console = Console(Do("tap CONSOLE"));
            Assert.Contains("CLOSE", console);
            Assert.Contains("AdManager - Start", console);

            console = Console(Do("tap CLOSE"));
            Assert.Contains("CONSOLE", console);
            Assert.DoesNotContain("AdManager - Start", console);
        }
    }
}
