// The host's part: the objects that the game's scene holds, made in code with the components of src/, their
// serialized references and values, and the prefabs (tile, word line, completion particles).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using ZalviZo;

namespace Host
{
    /// <summary>The scene's two roots and the tile colours the screen reads back.</summary>
    public class Scene
    {
        public GameObject Managers;
        public GameObject Canvas;
        /// <summary>
        /// Session reads a tile's letter material colour back and compares it with Found and Swiped
        /// to mark the board. These three colours must stay more than 0.01 apart, summed over r, g
        /// and b, or the marks get mixed up.
        /// </summary>
        public static readonly Color Letter = new Color(0.1f, 0.1f, 0.1f, 1f);
        public static readonly Color Swiped = new Color(1f, 1f, 1f, 1f);
        public static readonly Color Found = new Color(0.2f, 0.6f, 0.3f, 1f);

        /// <summary>Awake and OnEnable of everything, managers first, as the scene loads.</summary>
        public void Activate()
        {
            Managers.SetActive(true);
            // Swapping these two lines changes whose Awake and OnEnable run first.
            Canvas.SetActive(true);
        }
    }

    public static class SceneBuilder
    {
        public static Scene Build()
        {
            // Both roots start inactive, so no component wakes while its serialized fields are
            // still being set. Activate wakes them afterwards.
            var scene = new Scene { Managers = Node("Managers", null, false), Canvas = Node("Canvas", null, false) };
            Transform canvas = scene.Canvas.transform;
            GameObject m = scene.Managers;

            // Background blur behind the screens.
            GameObject blur = Node("Blur", Node("Background", canvas).transform, false);
            // The BackgroundBlurer sits on Background, the blur's parent, and refers to the Blur
            // child and its Image.
            Add<BackgroundBlurer>(blur.transform.parent.gameObject, "m_backgroundBlurParent", blur, "m_backgroundBlurImage", Add<Image>(blur));

            // Start screen: play, settings and support buttons, the level selector.
            GameObject start = Screen(canvas, "StartScreen", ScreenTypes.StartScreen, true);
            Label("Title", start.transform, "WORD SEARCH");
            Button play = Btn("Play", start.transform);
            // The sprites are blank; only their names matter, and the screen shows them as
            // icon=muted or icon=unmuted.
            Sprite muted = Icon("muted"), unmuted = Icon("unmuted");
            Button mute = Btn("Mute", start.transform);
            Add<MuteButton>(mute.gameObject, "m_muteButton", mute, "m_muteImage", mute.GetComponent<Image>(), "m_mutedIcon", muted, "m_unMutedIcon", unmuted);
            Button notifications = Btn("Notifications", start.transform);
            Add<NotificationButton>(notifications.gameObject, "m_notificationButton", notifications, "m_notificationImage", notifications.GetComponent<Image>(),
                "m_enabledIcon", Icon("notifications_on"), "m_disabledIcon", Icon("notifications_off"));
            Button support = Btn("Support", start.transform);
            Add<CustomerServiceEmailButton>(support.gameObject, "m_button", support);
            GameObject links = Node("Links", start.transform);
            Add<MAGServices>(links, "m_termsOfServiceButton", Btn("Terms", links.transform), "m_dataManagementButton", Btn("DataManagement", links.transform));
            GameObject selector = Node("LevelSelector", start.transform);
            // Session's "type" action finds this label by the name LevelField, so renaming it
            // breaks that action.
            Add<LevelSelector>(selector, "m_levelNumberText", Label("LevelField", selector.transform, ""), "m_updateLevel", Btn("LoadLevel", selector.transform));

            // Game screen: top bar, picture, clue area, hints and the board. The board sits five levels below the canvas,
            // where BoardManager puts its completion particles.
            GameObject game = Screen(canvas, "GameScreen", ScreenTypes.GameScreen, false);
            // The four numbers are anchor fractions of the parent, x0 y0 x1 y1. Home takes the
            // left fifth of the top 7% of the game screen.
            Button home = Btn("Home", game.transform, 0f, 0.93f, 0.2f, 1f);
            Add<HomeButton>(home.gameObject, "m_homeButton", home);
            Button coins = Btn("Coins", game.transform, 0.8f, 0.93f, 1f, 1f);
            Add<CoinsButton>(coins.gameObject, "m_shopButton", coins);
            Text coinCount = Label("CoinCount", coins.transform, "");
            Animation coinAnim = Anim(coins.gameObject, Clip("CoinReward", 0.5f));

            GameObject imageArea = Node("ImageArea", game.transform, 0f, 0.65f, 1f, 0.93f);
            RectTransform landscape = Rect(Node("Landscape", imageArea.transform, 0.1f, 0f, 0.9f, 1f));
            // A y0 below zero stretches the portrait box down past the image area. The area spans
            // 0.65 to 0.93 of the screen, a height of 0.28, so this box runs from 0.65 − 2.2 ×
            // 0.28 = 0.034 up to 0.93.
            RectTransform portrait = Rect(Node("Portrait", imageArea.transform, 0f, -2.2f, 1f, 1f));
            GameObject pictureHolder = Node("PictureHolder", imageArea.transform);
            Button picture = Btn("Picture", pictureHolder.transform, 0.1f, 0f, 0.9f, 1f);

            GameObject gameArea = Node("GameArea", game.transform, 0f, 0f, 1f, 0.65f);
            // GameArea and ImageArea are given the same picture rect.
            Add<GameArea>(gameArea, "m_ImageRect", Rect(picture.gameObject), "m_Group", Add<CanvasGroup>(gameArea));
            Add<ImageArea>(imageArea, "m_Portrait", portrait, "m_Landscape", landscape, "m_ImageRect", Rect(picture.gameObject),
                "m_GameArea", gameArea.GetComponent<GameArea>(), "m_Button", picture, "m_Duration", 0.5f, "m_Ease", Ease.QuadInOut);

            GameObject clueArea = Node("ClueArea", gameArea.transform, 0f, 0.85f, 1f, 1f);
            Button previous = Btn("PreviousClue", clueArea.transform, 0f, 0f, 0.15f, 1f);
            Text clue = Label("Clue", clueArea.transform, "");
            Button next = Btn("NextClue", clueArea.transform, 0.85f, 0f, 1f, 1f);
            Text found = Label("CluesFound", clueArea.transform, "0");
            Text toFind = Label("CluesToFind", clueArea.transform, "/0");
            // ClueHandler gets each clip by looking it up by name. The names passed there must
            // match the Clip names here.
            Animation clueSwap = Anim(clueArea, Clip("ClueLeftIn", 0.15f), Clip("ClueRightIn", 0.15f), Clip("ClueLeftOut", 0.15f), Clip("ClueRightOut", 0.15f));
            Animation clueFound = Anim(clue.gameObject, Clip("ClueFound", 0.6f));
            Add<ClueHandler>(clueArea, "m_cluesFoundText", found, "m_cluesToFindText", toFind, "m_nextButton", next, "m_previousButton", previous,
                "m_clueText", clue, "m_clueAnimation", clueSwap, "m_clueLeftInAnimClip", clueSwap["ClueLeftIn"].clip,
                "m_clueRightInAnimClip", clueSwap["ClueRightIn"].clip, "m_clueLeftOutAnimClip", clueSwap["ClueLeftOut"].clip,
                "m_clueRightOutAnimClip", clueSwap["ClueRightOut"].clip, "m_clueFoundAnimation", clueFound, "m_clueFoundAnimClip", clueFound.clip);

            GameObject hintBar = Node("HintBar", gameArea.transform, 0f, 0f, 1f, 0.1f);
            Button hint = Btn("Hint", hintBar.transform, 0f, 0f, 0.5f, 1f);
            Animation hintAnim = Anim(hint.gameObject, Clip("HintShrink", 0.2f), Clip("HintParticles", 0.8f), Clip("HintExpand", 0.2f));
            // The hint cost of 10 is repeated in the UseHint tutorial text, so a change to one
            // needs the other.
            Add<HintManager>(hint.gameObject, "m_hintCost", 10, "m_hintButton", hint, "m_hintAnim", hintAnim, "m_hintAnimShrink", hintAnim["HintShrink"].clip,
                "m_hintParticles", hintAnim["HintParticles"].clip, "m_hintAnimExpand", hintAnim["HintExpand"].clip);
            GameObject watchAdHolder = Node("WatchAdHolder", hintBar.transform, 0.5f, 0f, 1f, 1f);
            WatchAdButton watchAd = Add<WatchAdButton>(watchAdHolder, "m_watchAdButton", Btn("WatchAd", watchAdHolder.transform));

            // The board's path is Canvas > GameScreen > GameArea > BoardArea > BoardFrame > Board.
            // Adding or removing a node on that path changes the depth BoardManager relies on.
            GameObject board = Node("Board", Node("BoardFrame", Node("BoardArea", gameArea.transform, 0f, 0.1f, 1f, 0.85f).transform, 0.05f, 0f, 0.95f, 1f).transform);
            LineRenderer swipeLine = Add<LineRenderer>(Node("SwipeLine", board.transform));
            swipeLine.sharedMaterial = Mat("SwipeLine", new Color(1f, 0.8f, 0.2f, 0.8f));
            // The particle prefab is inactive and has no parent, so it is never shown itself.
            GameObject particles = Node("CompleteParticles", null, false);
            particles.AddComponent<ParticleSystem>();
            // The swipe line is BoardManager's own LineRenderer. Session leaves it out when it
            // lists the word lines.
            BoardManager boardManager = Add<BoardManager>(board, "m_lineRenderer", swipeLine, "m_boardCompleteParticlesPrefab", particles);
            // Session prints the board when it reaches an object named BoardHolder, so renaming
            // that node hides the board.
            Add<BoardLoader>(board, "m_boardHolder", Node("BoardHolder", board.transform).transform, "m_boardImage", picture.GetComponent<Image>(),
                "m_boardImageHolder", pictureHolder, "m_boardManager", boardManager);

            // Tutorials over the game screen; the ones a popup close completes carry the generic popup.
            GameObject tutorials = Node("Tutorials", game.transform);
            Tutorial onboarding = Tut<Tutorial>(tutorials, "Onboarding", TutorialCompletionType.EnterWord, "Swipe across the letters to find the word of the clue");
            GameObject swipeHint = Node("SwipeHint", onboarding.transform);
            Add<LineRenderer>(swipeHint).sharedMaterial = Mat("SwipeHint", new Color(1f, 1f, 1f, 0.5f));
            Add<AnimateLineRenderer>(swipeHint, "m_linePos1", new Vector3(-200f, 0f, -1f), "m_linePos2", new Vector3(200f, 0f, -1f));
            // A ClosePopup completion makes Tut add the Close button and the GenericPopup.
            OverlappingWordsTutorial overlapping = Tut<OverlappingWordsTutorial>(tutorials, "OverlappingWords", TutorialCompletionType.ClosePopup, "Words can share their letters");
            AnimationClip bannerClip = Clip("OverlappingWordsBanner", 1f);
            // The banner clip joins the Animation that Tut made. The tutorial's own clip stays
            // that Animation's default.
            overlapping.GetComponent<Animation>().AddClip(bannerClip, bannerClip.name);
            Set(overlapping, "m_bannerAnimClip", bannerClip);
            Add<TutorialManager>(m,
                "m_initialOnboarding", onboarding,
                "m_clueOrder", Tut<Tutorial>(tutorials, "ClueOrder", TutorialCompletionType.OtherClue, "Tap the arrows to see the other clues"),
                "m_useHint", Tut<Tutorial>(tutorials, "UseHint", TutorialCompletionType.UseHint, "Stuck? Tap Hint to show a letter for 10 coins"),
                "m_videoHint", Tut<Tutorial>(tutorials, "VideoHint", TutorialCompletionType.ClosePopup, "Watch a video for a free hint"),
                "m_overlappingWords", overlapping,
                "m_diagonalWords", Tut<Tutorial>(tutorials, "DiagonalWords", TutorialCompletionType.EnterWord, "Words can run diagonally"),
                "m_backwardWords", Tut<Tutorial>(tutorials, "BackwardWords", TutorialCompletionType.EnterWord, "Words can run backwards"),
                "m_upwardWords", Tut<Tutorial>(tutorials, "UpwardWords", TutorialCompletionType.EnterWord, "Words can run upwards"),
                "m_swipeOtherWords", Tut<Tutorial>(tutorials, "SwipeOtherWords", TutorialCompletionType.EnterWord, "Find the words in any order"),
                "m_backwardDiagonalWords", Tut<Tutorial>(tutorials, "BackwardDiagonalWords", TutorialCompletionType.EnterWord, "Words can run diagonally backwards"),
                "m_upBackDiagonalWords", Tut<Tutorial>(tutorials, "UpBackDiagonalWords", TutorialCompletionType.EnterWord, "Words can run diagonally up and back"),
                "m_objectsToDisable", new List<GameObject> { hintBar, coins.gameObject }, "m_tutorialsEnabled", true);

            // Level complete screen.
            GameObject complete = Screen(canvas, "LevelCompleteScreen", ScreenTypes.LevelCompleteScreen, false);
            Text levelComplete = Label("LevelComplete", complete.transform, "");
            Text completeText = Label("Complete", complete.transform, "");
            GameObject coinObject = Node("CoinReward", complete.transform);
            Text reward = Label("Reward", coinObject.transform, "");
            Animation coinObjectAnim = Anim(coinObject, Clip("CoinSpin", 1f));
            LevelCompleteAnimator animator = Add<LevelCompleteAnimator>(coinObject, "m_coinAnimation", coinObjectAnim, "m_coinAnimationClip", coinObjectAnim.clip);
            Text feedbackText = Label("FeedbackText", Node("FeedbackPanel", complete.transform).transform, "");
            Button feedback = Btn("Feedback", complete.transform);
            Add<CustomerServiceEmailButton>(feedback.gameObject, "m_button", feedback);
            Add<LevelCompleteScreen>(complete, "m_continueButton", Btn("Continue", complete.transform), "m_levelCompleteText", levelComplete,
                "m_coinRewardText", reward, "m_completeText", completeText, "m_animator", animator, "m_feedbackButton", feedback,
                "m_feedbackText", feedbackText, "m_coinObject", coinObject);

            // Popups: rate the game with stars, allow notifications.
            GameObject popups = Screen(canvas, "PopupScreen", ScreenTypes.PopupScreen, false, typeof(PopupScreen));
            GameObject rate = Node("RatePopup", popups.transform, false);
            Label("RateText", rate.transform, "Enjoying Word Search? Rate us!");
            RateGamePopup ratePopup = rate.AddComponent<RateGamePopup>();
            var stars = new RateGameSelectorStar[5];
            for (int i = 0; i < 5; i++)
            {
                Button star = Btn("Star" + (i + 1), rate.transform);
                // Star indices run from 1 to 5, not 0 to 4.
                stars[i] = Add<RateGameSelectorStar>(star.gameObject, "m_UiItem", star, "m_starOn", Label("On", star.transform, "*").gameObject,
                    "m_starOff", Label("Off", star.transform, ".").gameObject, "m_starIndex", i + 1, "m_rateGamePopUp", ratePopup);
            }
            Set(ratePopup, "m_stars", stars, "m_confirmButton", Btn("Confirm", rate.transform), "m_dismissButton", Btn("Dismiss", rate.transform),
                "m_iosAppId", "1000000000", "m_androidReviewStoreURL", "https://play.google.com/store/apps/details?id=com.example.wordsearch", "m_badRatingThreshold", 2);
            GameObject notify = Node("NotificationPopup", popups.transform, false);
            Label("NotificationText", notify.transform, "Turn on notifications to hear about new puzzles?");
            Add<NotificationPopup>(notify, "m_confirmButton", Btn("Confirm", notify.transform), "m_dismissButton", Btn("Dismiss", notify.transform));
            // Each popup's own rect serves as its banner scale transform.
            Set(popups.GetComponent<PopupScreen>(), "m_rateGamePopup", rate, "m_notificationPopup", notify,
                "m_rateGameBannerScaleTransform", Rect(rate), "m_enableNotificationsBannerScaleTransform", Rect(notify));

            // Shop: the coin packs, each a store button wired to IAPManager.
            GameObject shop = Screen(canvas, "ShopScreen", ScreenTypes.ShopScreen, false);
            Label("ShopTitle", shop.transform, "SHOP");
            Text shopCoins = Label("ShopCoins", shop.transform, "");
            // Each pack's first string is both the button name and the IAP product id. The second
            // string is the price text.
            foreach (string[] pack in new[] { new[] { "coins_small", "100 coins for 0.99 USD" }, new[] { "coins_large", "600 coins for 4.99 USD" } })
            {
                Button button = Btn(pack[0], shop.transform);
                Label("Price", button.transform, pack[1]);
                button.gameObject.AddComponent<CoinPack>();
                IAPButton iap = button.gameObject.AddComponent<IAPButton>();
                iap.productId = pack[0];
                // IAPManager is looked up when a purchase event fires, not here. Its component is
                // only added further down, on the still-inactive managers.
                iap.onPurchaseComplete.AddListener(p => Singleton<IAPManager>.Instance.OnPurchaseComplete(p));
                iap.onPurchaseFailed.AddListener((p, reason) => Singleton<IAPManager>.Instance.OnPurchaseFailed(p, reason));
            }

            GameObject settings = Screen(canvas, "SettingsScreen", ScreenTypes.SettingsScreen, false);
            Label("SettingsTitle", settings.transform, "SETTINGS");
            // ConsoleTint is inactive and has no UIScreen, so Session's screen listing passes over
            // it.
            GameObject consoleTint = Node("ConsoleTint", canvas, false);
            consoleTint.AddComponent<Image>();

            // Managers. The console comes first, so that it starts before the others log.
            Add<ConsoleWindow>(m, "m_openOnError", false, "m_logSize", 256, "m_backgroundTint", consoleTint);
            Add<AudioManager>(m, "m_audio", m.AddComponent<AudioSource>());
            Add<SettingsManager>(m, "m_reviewSettings", new ReviewSettings { InitialLevel = 2, LevelsBetween = 2 },
                "m_notificationSettings", new NotificationSettings { InitialLevel = 5, LevelsBetween = 5 },
                "m_interstitialSettings", new InterstitialSettings { LevelsBetween = 2, TimeBetween = 3 },
                "m_forceDifficulty", false, "m_forcedDifficulty", DifficultyEnum.Normal);
            m.AddComponent<SaveGameManager>();
            // Resources.Load returns null when no asset has that name, which leaves the field
            // empty.
            Add<BoardProgressManager>(m, "m_normalLevels", Resources.Load<LevelOrder>("NormalLevels"), "m_easyLevels", Resources.Load<LevelOrder>("EasyLevels"));
            m.AddComponent<IAPManager>();
            m.AddComponent<NotificationManager>();
            var events = new List<AttributionEvent>();
            // Each event's code is its name in lower case on every platform, so "FirstIAP" becomes
            // "firstiap". IAPAttribution refers to FirstIAP and Purchase by these names.
            foreach (string name in new[] { "FirstLaunch", "FirstLevelComplete", "VideoWatch", "FirstIAP", "Purchase", "Rated4Or5Stars" })
            {
                string token = name.ToLowerInvariant();
                events.Add(new AttributionEvent { Name = name, EventCode_iOS = token, EventCode_GooglePlay = token, EventCode_Amazon = token, EventCode_Web = token });
            }
            Add<AttributionManager>(m, "m_appTokenIOS", "wordsearch_ios", "m_appTokenAndroid", "wordsearch_android", "m_enableFacebookAttribution", false, "m_events", events);
            Add<IAPAttribution>(m, "m_onFirstPurchaseReference", "FirstIAP", "m_onPurchaseReference", "Purchase");
            Add<AdManager>(m, "m_ironsourceIOSAppKey", "wordsearch_ironsource_ios", "m_ironsourceAndroidAppKey", "wordsearch_ironsource_android", "m_watchAdButton", watchAd);
            Add<CustomerServiceEmailManager>(m, "m_customerServiceEmail", "support@wordsearch.example", "m_subjectText", "Word Search support",
                "m_bodyText", "Please tell us what happened:", "m_feedbackSubjectText", "Word Search feedback", "m_feedbackBodyText", "Please tell us what you think:");
            m.AddComponent<FacebookController>();
            // Both coin counts, the top bar's and the shop's, are given to CoinManager as its coin
            // texts.
            Add<CoinManager>(m, "m_coinText", new List<Text> { coinCount, shopCoins }, "m_levelCompleteReward", 5,
                "m_wordCoinRewardAnimation", coinAnim, "m_wordCoinRewardAnimClip", coinAnim.clip);
            Add<LineRendererPool>(m, "m_lineRendererPrefab", LinePrefab());
            Add<TilePool>(m, "m_tilePrefab", TilePrefab());
            // This must come after every screen is built. The true argument includes the screens
            // that start inactive, which is all of them except the start screen.
            Add<ScreenManager>(m, "m_screens", new List<UIScreen>(canvas.GetComponentsInChildren<UIScreen>(true)), "m_playButton", play, "m_bannerHeight", 50f);
            return scene;
        }

        /// <summary>The tile: a root that BoardLoader lays out, the BoardTile on its child with letter and background.</summary>
        static GameObject TilePrefab()
        {
            // The prefab root is inactive and has no parent, so copies are made from it without
            // showing it.
            GameObject root = Node("Tile", null, false);
            GameObject tile = Node("BoardTile", root.transform);
            Text letter = Label("Letter", tile.transform, "");
            letter.material = Mat("TileLetters", Scene.Letter);
            GameObject entered = Node("WordEntered", tile.transform);
            Node("Sparkle", entered.transform);
            Animation enteredAnim = Anim(entered, Clip("WordEntered", 0.5f));
            // Swiped and Found are the colours that Session.Board looks for on the letter
            // material.
            Add<BoardTile>(tile, "m_tileText", letter, "m_tileBackgroundImages", new List<Image> { Add<Image>(tile) }, "m_highlightedTextColour", Scene.Swiped,
                "m_enteredWordTextColour", Scene.Found, "m_wordEnteredAnimation", enteredAnim, "m_wordEnteredAnimClip", enteredAnim.clip);
            return root;
        }

        static GameObject LinePrefab()
        {
            GameObject line = Node("WordLine", null, false);
            line.AddComponent<LineRenderer>().sharedMaterial = Mat("WordLine", new Color(0.3f, 0.7f, 1f, 0.8f));
            return line;
        }

        /// <summary>A UIScreen with fade clips; its own rect keeps the banner's space.</summary>
        static GameObject Screen(Transform canvas, string name, ScreenTypes type, bool active, Type screenType = null)
        {
            GameObject go = Node(name, canvas, active);
            Animation fade = Anim(go, Clip(name + "FadeIn", 0.25f), Clip(name + "FadeOut", 0.25f));
            // Fade in and fade out share one Animation and differ only in clip. The screen's own
            // rect is its banner scale transform.
            Set(go.AddComponent(screenType ?? typeof(UIScreen)), "m_screen", type, "m_fadeInAnim", fade, "m_fadeInAnimClip", fade[name + "FadeIn"].clip,
                "m_fadeOutAnim", fade, "m_fadeOutAnimClip", fade[name + "FadeOut"].clip, "m_bannerScaleTransform", Rect(go));
            return go;
        }

        /// <summary>
        /// Tutorials start inactive. Each one's default clip is named after the tutorial.
        /// </summary>
        static T Tut<T>(GameObject parent, string name, TutorialCompletionType completion, string text) where T : Tutorial
        {
            GameObject go = Node(name, parent.transform, false);
            Label("TutorialText", go.transform, text);
            Animation anim = Anim(go, Clip(name, 1f));
            if (completion == TutorialCompletionType.ClosePopup)
            {
                Button close = Btn("Close", go.transform);
                Add<GenericPopup>(go, "m_closeButton", close);
            }
            return Add<T>(go, "m_completionType", completion, "m_tutorialAnim", anim, "m_tutorialAnimClip", anim.clip);
        }

        /// <summary>A UI object under the parent, stretched over the anchors' box.</summary>
        static GameObject Node(string name, Transform parent, float x0, float y0, float x1, float y1, bool active = true)
        {
            // The RectTransform is given at construction, so the cast in Rect holds for every node
            // made here.
            var go = new GameObject(name, typeof(RectTransform));
            if (!active)
            {
                go.SetActive(false);
            }
            if (parent != null)
            {
                // With false, the local layout is kept rather than the world position.
                go.transform.SetParent(parent, false);
            }
            RectTransform rect = Rect(go);
            rect.anchorMin = new Vector2(x0, y0);
            rect.anchorMax = new Vector2(x1, y1);
            // A zero sizeDelta makes the rect fill its anchor box exactly. With anchors 0.1 to 0.9
            // it spans 80% of the parent's width.
            rect.sizeDelta = Vector2.zero;
            return go;
        }

        static GameObject Node(string name, Transform parent, bool active = true)
        {
            return Node(name, parent, 0f, 0f, 1f, 1f, active);
        }

        static RectTransform Rect(GameObject go)
        {
            return (RectTransform)go.transform;
        }

        static Text Label(string name, Transform parent, string text)
        {
            Text label = Node(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Button Btn(string name, Transform parent, float x0 = 0f, float y0 = 0f, float x1 = 1f, float y1 = 1f)
        {
            GameObject go = Node(name, parent, x0, y0, x1, y1);
            go.AddComponent<Image>();
            return go.AddComponent<Button>();
        }

        static AnimationClip Clip(string name, float length)
        {
            return new AnimationClip { name = name, length = length };
        }

        static Animation Anim(GameObject go, params AnimationClip[] clips)
        {
            Animation anim = go.AddComponent<Animation>();
            foreach (AnimationClip clip in clips)
            {
                anim.AddClip(clip, clip.name);
            }
            // At least one clip is needed; with none, clips[0] throws.
            anim.clip = clips[0];
            return anim;
        }

        static Material Mat(string name, Color color)
        {
            // Each call makes its own material, so colouring one leaves the others and the default
            // UI material unchanged.
            return new Material(Graphic.defaultGraphicMaterial) { name = name, color = color };
        }

        static Sprite Icon(string name)
        {
            // The 4×4 texture is blank; only the sprite's name reaches the screen text.
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new UnityEngine.Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f), 100f);
            sprite.name = name;
            return sprite;
        }

        static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            Set(component, fields);
            return component;
        }

        /// <summary>Sets serialized fields as the scene file would: name, value, name, value, ...</summary>
        static void Set(object target, params object[] fields)
        {
            // Fields come in name-value pairs. An odd count throws on the last name, and a name
            // that is not a string throws on the cast.
            for (int i = 0; i < fields.Length; i += 2)
            {
                EngineHost.SetSerializedField(target, (string)fields[i], fields[i + 1]);
            }
        }
    }
}
