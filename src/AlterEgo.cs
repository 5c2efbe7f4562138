/*
 * Runs the whole game shell on top of XNA: it loads textures, fonts, sounds and background
 * particles, builds every menu, and then drives a screen state machine held in currentScreen. Each
 * Update hands input to ProcessBackButton and ProcessMenu, which switch screens, load levels
 * through the shared Level instance and save progress; only the gameplay screen lets the level
 * react to input. Each Draw renders the world into an offscreen target, then combines it on the
 * back buffer with the current menu, a fade snapshot from InitFade and the bloom component.
 * Progress and settings go to isolated storage, and a flag written when a level starts lets the
 * next launch resume that level. LoadContent must build settingsMenu and the level before
 * LoadSettings runs, since that method reads and writes both.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO;
using System.IO.IsolatedStorage;

//xna
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;

using AlterEgoBradeRioWP7;

namespace AlterEgo
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class AlterEgo : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Created in the constructor; its preferred 800×480 size is read again later to size both
        /// render targets and the touch panel.
        /// </summary>
        GraphicsDeviceManager graphics;

        //common system vars
        int frameRate = 0;
        /// <summary>
        /// aeDraw adds one to frameCounter per draw, and aeUpdate copies it into frameRate and
        /// resets it each time elapsedTime passes one second, so frameRate holds the number of
        /// draws in the last full second.
        /// </summary>
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;

        //the one and the only
        SpriteBatch spriteBatch;

        //main game instance
        Level level;

        //global game preferences and properties
        bool firstStarted = true;
        /// <summary>
        /// Highest level the player may start from the level grid; a level is playable when its
        /// number is at most maxLevel. It becomes finished level + 1 on completion, drops back to 1
        /// on Reset Progress, and is persisted by SaveSettings.
        /// </summary>
        int maxLevel = 1; //1 for demo
        /// <summary>
        /// Volume passed to every SoundEffect.Play call here; only 0.0 or 1.0 are ever assigned,
        /// following the Sound checkbox.
        /// </summary>
        float soundVolume = 1.0f;

        //background scroll textures and variables
        Texture2D sky1;
        Texture2D sky2;
        Texture2D overlay;

        //system textures
        Texture2D nullTexture;
        Texture2D thumbstick;
        Texture2D pixel1x1;
        Texture2D rainTexture;
        Texture2D snowTexture;

        //randomness method
        Random random;

        //rendertagets: for fadeing and postprocessing, scene arrangement
        RenderTarget2D curScreen;
        RenderTarget2D preScreen;
        /// <summary>
        /// Frames left in the crossfade started by InitFade. It is set to 10 and lowered once per
        /// aeUpdate, and the snapshot in preScreen is drawn at alpha 0.1 × fadeCount, so it fades
        /// from 1.0 to 0.1 over ten updates. While it is above zero, ProcessBackButton ignores the
        /// back button.
        /// </summary>
        int fadeCount = 0;

        //inputs
        KeyboardState keyState, preKeyState;
        /// <summary>
        /// Current and previous snapshots used for edge detection: a press counts only when the
        /// button is down now and was up before, so holding it down does not repeat the action.
        /// </summary>
        MouseState mouseState, preMouseState;

        //menus
        Menu mainMenu;
        Menu settingsMenu;
        Menu creditsMenu;
        Menu deadMenu;
        Menu pauseMenu;
        Menu completeMenu;
        Menu buyNowMenu;
        Menu helpAndOptionsMenu;
        Menu howToPlayMenu;
        Menu selectLevelMenu;

        //text fonts
        SpriteFont menuFont;
        SpriteFont smallFont;

        //menu images
        Texture2D logo;
        Texture2D loadingScreen;

        //screen enum
        enum ScreenType
        {
            /// <summary>
            /// The value of currentScreen decides which menu receives clicks in ProcessMenu, which
            /// branch ProcessBackButton takes, whether the level gets input, and what aeDraw lays
            /// over the scene.
            /// </summary>
            MainMenuScreen,
            CreditsScreen,
            GameplayScreen,
            SettingsScreen,
            PauseScreen,
            DeadScreen,
            LevelCompleteScreen,
            OutroScreen,
            BuyNowScreen,
            HelpAndOptionsScreen,
            HowToPlayScreen,
            LoadingScreen,
            SelectLevelScreen
        }

        //current screen
        ScreenType currentScreen = ScreenType.MainMenuScreen;

        //controls vars
        GamePadState gpState, preGpState;

        //sound
        SoundEffect clickSound;
        SoundEffect backSound;

        //not 100% noted level exit
        bool badExit = false;

        //this one remembers exited/not finished level to run it on start
        int lastPlayedLevel = 0;

        //common timer for timed and looped backdround operations
        int mainCount = 0;
        int loadingCount = 0;
        int outroCount = 0;

        /// <summary>
        /// Overwritten by each touch reported this frame, so after the loop it holds the last
        /// location in the collection.
        /// </summary>
        Vector2 lastTouchPosition = Vector2.Zero;

        //bad wp7 thing: extract it, if possible
        void PhoneVibrate(TimeSpan time)
        { }

        void NextLevel()
        {
            level.NextLevel();
        }

        //for buynow screen ,scaled down screenshots
        Texture2D[] trialScreens = new Texture2D[3];

        //dynamic background items
        List<RainDrop> rainDrops = new List<RainDrop>();
        /// <summary>
        /// Each world has its own list of 100 particles filled in LoadContent; UpdateBackground and
        /// DrawBackground touch only the list matching level.world.
        /// </summary>
        List<RainDrop> snowDrops = new List<RainDrop>();
        List<RainDrop> magicDrops = new List<RainDrop>();
        List<RainDrop> magicMagicDrops = new List<RainDrop>();

        /// <summary>
        /// Short-lived click highlights: one is added per accepted menu button, and ProcessMenuFxs
        /// removes it once its count exceeds 10.
        /// </summary>
        List<MenuButtonFX> buttonsFXS = new List<MenuButtonFX>();

        /// <summary>
        /// Sets up the device and timing before content loads. 333333 ticks is 33.3333 ms per
        /// update, or about 30 updates per second. The touch display size equals the back buffer,
        /// so touch and gesture positions arrive in the same 800×480 pixel space as the menu button
        /// coordinates. Only taps are enabled, so ReadGesture in aeUpdate yields only tap samples.
        /// </summary>
        public AlterEgo()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            TargetElapsedTime = TimeSpan.FromTicks(333333);

            // These sizes match the 800×480 coordinates hardcoded for menus, backgrounds,
            // particles and text layout throughout the class.
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 480;

            IsMouseVisible = true;
            TouchPanel.EnabledGestures = GestureType.Tap;
            TouchPanel.DisplayWidth = graphics.PreferredBackBufferWidth;
            TouchPanel.DisplayHeight = graphics.PreferredBackBufferHeight;

            // The bloom component is added to Components so the base Game calls it during
            // base.Draw; aeDraw and Draw call bloom.BeginDraw before drawing the final image.
            bloom = new BloomComponent(this);
            Components.Add(bloom);
            bloom.Settings = BloomSettings.PresetSettings[8];
        }
        //bloom post processor level
        BloomComponent bloom;

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            //load global textures
            smallFont = Content.Load<SpriteFont>("gfx/font1");

            // nullTexture and pixel1x1 load the same asset; nullTexture is the one handed to the
            // level, the menus and DrawLine.
            nullTexture = Content.Load<Texture2D>("gfx/pixel_1x1");

            //load trial screenshots

            for (int i = 0; i < 3; i++)
            {
                // Asset names are built as gfx/ss0, gfx/ss1 and gfx/ss2; the array size of 3 must
                // match this loop and the three draws on the Buy Now screen.
                trialScreens[i] = Content.Load<Texture2D>("gfx/ss"+i);
            }

            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Offscreen target the size of the back buffer, with no depth buffer. aeDraw renders
            // the world into it each frame; it is then drawn to the back buffer, copied into the
            // preScreen snapshot, and saved by the S key screenshot.
            curScreen = new RenderTarget2D(GraphicsDevice,
                                          graphics.PreferredBackBufferWidth,
                                          graphics.PreferredBackBufferHeight,
                                          false,
                                          SurfaceFormat.Color,
                                          DepthFormat.None);

            // Holds the frozen frame captured by InitFade, drawn over the live image while
            // fadeCount counts down.
            preScreen = new RenderTarget2D(GraphicsDevice,
                                          graphics.PreferredBackBufferWidth,
                                          graphics.PreferredBackBufferHeight,
                                          false,
                                          SurfaceFormat.Color,
                                          DepthFormat.None);

            pixel1x1 = Content.Load<Texture2D>("gfx/pixel_1x1");
            
            sky1 = Content.Load<Texture2D>("gfx/sky1");
            sky2 = Content.Load<Texture2D>("gfx/sky2");
            rainTexture = Content.Load<Texture2D>("gfx/raindrop");
            loadingScreen = Content.Load<Texture2D>("gfx/loading");
            snowTexture = Content.Load<Texture2D>("gfx/snow");
            logo = Content.Load<Texture2D>("gfx/logo");

            thumbstick = Content.Load<Texture2D>("gfx/stick");

            menuFont = Content.Load<SpriteFont>("gfx/font2");

            clickSound = Content.Load<SoundEffect>("sound/select");
            backSound = Content.Load<SoundEffect>("sound/back");

            // One instance, created once, supplies every particle's start position and velocity.
            random = new Random();

            //prerollout background items
            for (int i=0;i<100;i++)
            {
                // Random.Next excludes its upper bound, so rain starts anywhere in x 0–799 and y
                // 0–479 and falls straight down at a speed of 10 to 14.
                rainDrops.Add(
                              new RainDrop(
                                          new Vector2(random.Next(0,800),random.Next(0,480)),
                                          new Vector2(0,random.Next(10,15))
                                          )
                              );
            }

            for (int i = 0; i < 100; i++)
            {
                // Snow drifts sideways at −2 to 1 and falls at 2 or 3.
                snowDrops.Add(
                              new RainDrop(
                                          new Vector2(random.Next(0, 800), random.Next(0, 480)),
                                          new Vector2(random.Next(-2, 2), random.Next(2, 4))
                                          )
                              );
            }

            for (int i = 0; i < 100; i++)
            {
                // Magic particles get x velocity −3 to 9 and y velocity always −2, since Next(−2,
                // −1) can only return −2, so they rise.
                magicDrops.Add(
                              new RainDrop(
                                          new Vector2(random.Next(0, 800), random.Next(0, 480)),
                                          new Vector2(random.Next(-3, 10), random.Next(-2, -1))
                                          )
                              );
            }

            for (int i = 0; i < 100; i++)
            {
                // x velocity is −1 or 0 and y velocity always −9, giving a fast, nearly vertical
                // rise; this list belongs to world 4.
                magicMagicDrops.Add(
                              new RainDrop(
                                          new Vector2(random.Next(0, 800), random.Next(0, 480)),
                                          new Vector2(random.Next(-1, 1), random.Next(-9, -8))
                                          )
                              );
            }

            //menus inits
            selectLevelMenu = new Menu();
            // BuildSelectLevelMenu clears and refills this menu, so the empty Menu must exist
            // first. The grid is rebuilt again whenever maxLevel may have changed before it is
            // shown.
            BuildSelectLevelMenu();

            //help and options menu
            helpAndOptionsMenu = new Menu();
            helpAndOptionsMenu.AddImage(new MenuImage(new Vector2(400, 80), logo));
            // Button captions double as identifiers: ProcessMenu compares the string returned by
            // GetButtonText with these exact texts, so renaming a caption requires changing the
            // matching comparison.
            helpAndOptionsMenu.AddButton(new MenuButton(new Vector2(400, 170), "How To Play", menuFont));
            helpAndOptionsMenu.AddButton(new MenuButton(new Vector2(400, 240), "Settings", menuFont));
            helpAndOptionsMenu.AddButton(new MenuButton(new Vector2(400, 310), "Credits", menuFont));
            helpAndOptionsMenu.AddButton(new MenuButton(new Vector2(400, 380), "Back", menuFont));

            //how to play menu
            howToPlayMenu = new Menu();
            howToPlayMenu.AddImage(new MenuImage(new Vector2(400, 80), logo));
            howToPlayMenu.AddText(new MenuText(new Vector2(5, 140), "Drag you finger around on the left side of the screen to move", Color.White));
            howToPlayMenu.AddText(new MenuText(new Vector2(115, 160), "Tap a button to swap hero and alter ego", Color.White));
            howToPlayMenu.AddText(new MenuText(new Vector2(195, 200), "Collect all pixels to finish a level", Color.White));
            howToPlayMenu.AddText(new MenuText(new Vector2(295, 240), "Avoid evil skulls", Color.White));
            howToPlayMenu.AddText(new MenuText(new Vector2(335, 280), "Have Fun", Color.White));
            howToPlayMenu.AddButton(new MenuButton(new Vector2(400, 380), "Back", menuFont));

            //buyNowMenu
            buyNowMenu = new Menu();            
            // This menu has only buttons; the Buy Now screen's text and screenshots are drawn
            // directly in aeDraw.
            buyNowMenu.AddButton(new MenuButton(new Vector2(400, 360), "Buy Now", menuFont));
            buyNowMenu.AddButton(new MenuButton(new Vector2(120, 360), "Maybe Later", menuFont));

            //main menu
            mainMenu = new Menu();
            mainMenu.AddButton(new MenuButton(new Vector2(400, 200), "Start Game", menuFont));            
            mainMenu.AddButton(new MenuButton(new Vector2(400, 270), "Help&Options", menuFont));
            // The spaces around Exit are part of the identifier matched in ProcessMenu.
            mainMenu.AddButton(new MenuButton(new Vector2(400, 340), " Exit ", menuFont));
            // The purchase button is added only in trial mode; after a purchase, Update rebuilds
            // the main menu without it.
            if (Guide.IsTrialMode)
                mainMenu.AddButton(new MenuButton(new Vector2(400, 410), "Purchase Full Game", menuFont));
            mainMenu.AddImage(new MenuImage(new Vector2(400, 80), logo));


            mainMenu.AddText(new MenuText(new Vector2(20,450), "(c)2011 BradeRio Team ",Color.Black));

            //options menu
            settingsMenu = new Menu();
            settingsMenu.AddImage(new MenuImage(new Vector2(400, 80), logo));
            settingsMenu.AddButton(new MenuButton(new Vector2(400, 400), "Back", menuFont));
            settingsMenu.AddText(new MenuText(new Vector2(20, 450),"(c)2011 BradeRio Team ", Color.Black));
            // Checkbox captions are the keys used by GetCheckBoxByName in SaveSettings and
            // LoadSettings; LoadSettings replaces the initial true here.
            settingsMenu.AddCheckBox(new CheckBox(new Vector2(360, 170), "Music", menuFont, true));
            settingsMenu.AddCheckBox(new CheckBox(new Vector2(365, 230), "Sound", menuFont, true));
            settingsMenu.AddButton(new MenuButton(new Vector2(400, 330), "Reset Progress", menuFont));

            //credits menu
            creditsMenu = new Menu();
            creditsMenu.AddImage(new MenuImage(new Vector2(400, 80), logo));
            creditsMenu.AddText(new MenuText(new Vector2(145, 140), "Credits:", Color.White));
            creditsMenu.AddText(new MenuText(new Vector2(145, 180), "Code,Levels: Oleg Volkov", Color.White));
            creditsMenu.AddText(new MenuText(new Vector2(145, 220), "Sprites: Pavel (Pixie) Orlov,Oleg Volkov", Color.White));
            creditsMenu.AddText(new MenuText(new Vector2(145, 260), "Music: Martin (Tuner) Novak", Color.White));
            creditsMenu.AddButton(new MenuButton(new Vector2(400, 380), "Back", menuFont));
            creditsMenu.AddText(new MenuText(new Vector2(20, 450), "(c)2011 BradeRio Team ", Color.Black));

            //dead menu
            deadMenu = new Menu();
            deadMenu.AddButton(new MenuButton(new Vector2(400, 240), "Restart Level", menuFont));
            deadMenu.AddButton(new MenuButton(new Vector2(400, 330), "Select Level", menuFont));

            //pause menu
            pauseMenu = new Menu();
            pauseMenu.AddButton(new MenuButton(new Vector2(400, 110), "Resume Game", menuFont));
            pauseMenu.AddButton(new MenuButton(new Vector2(400,250), "Restart Level", menuFont));
            pauseMenu.AddButton(new MenuButton(new Vector2(400,390), "Select Level", menuFont));
                        
            //complete menu
            completeMenu = new Menu();
            completeMenu.AddButton(new MenuButton(new Vector2(400,240), "Next Level", menuFont));
            completeMenu.AddButton(new MenuButton(new Vector2(400,330), "Select Level", menuFont));            
            
            //start level with main menu screen
            currentScreen = ScreenType.MainMenuScreen;

            // The assignment above is overwritten at once: the game starts on LoadingScreen, which
            // Update leaves after three seconds unless the resume branch below switches straight
            // to gameplay.
            currentScreen = ScreenType.LoadingScreen;
            // The level must exist before LoadSettings, which copies the checkbox states into it.
            level = new Level(Services);

            // Settings load only after settingsMenu is built, because LoadSettings reads and
            // writes its checkboxes by caption.
            LoadSettings();
            // When the user's own music owns the media player, the level is told so before any
            // level loads.
            if (!MediaPlayer.GameHasControl)
            {
                level.userMusicPlaying = true;
            }

            // Resume after an interrupted session. SaveSettings(true) is written when a level
            // starts and SaveSettings(false) when play is left through a menu, so a stored true
            // together with a saved level number means the app closed mid-level. Example: start
            // level 5 and close the app; the next launch loads level 5 and skips the loading
            // screen.
            if (badExit && lastPlayedLevel > 0)
            {
                // Clearing firstStarted here means MusicManagerPromptGameHasControl shows no
                // prompt on a resumed launch.
                firstStarted = false;
                level.LoadLevel(lastPlayedLevel);
                currentScreen = ScreenType.GameplayScreen;
            }

            //force guide freze fix
            guidePaused = false;

            //ask about the music when the user's music is playing
            if (!MediaPlayer.GameHasControl)
            {
                // The prompt is asynchronous, and guidePaused stops aeUpdate until the Guide
                // closes. Because guideTrial starts true, the first Update after that also fades
                // to the main menu, loads level 0 and saves settings.
                MusicManagerPromptGameHasControl(this, EventArgs.Empty); 
                guidePaused = true;
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// While true, Update skips aeUpdate entirely, so input, level, fade and particle updates
        /// all stop while a Guide dialog or the marketplace is open.
        /// </summary>
        bool guidePaused = false;
        /// <summary>
        /// Marks a Guide pause whose end should re-check trial mode and return to the main menu. It
        /// starts true and is cleared after the first such return.
        /// </summary>
        bool guideTrial = true;

        /// <summary>
        /// Handles the hardware Back button or Escape as a press edge. The gamepad state is
        /// refreshed here, but keyState and preKeyState are still the ones read in the previous
        /// aeUpdate, because aeUpdate calls this before reading the keyboard. The screen checks run
        /// one after another. Each transition calls InitFade, which sets fadeCount to 10, and the
        /// fadeCount &lt;= 0 guard on every later check is what keeps one press from cascading, for
        /// example Settings → HelpAndOptions → MainMenu → Exit.
        /// </summary>
        public void ProcessBackButton()
        {
            preGpState = gpState;
            gpState = GamePad.GetState(PlayerIndex.One);

            // && binds tighter than ||, so this reads as (pad Back newly pressed) or (Escape newly
            // pressed).
            if (preGpState.Buttons.Back == ButtonState.Released && gpState.Buttons.Back == ButtonState.Pressed
                ||
                keyState.IsKeyDown(Keys.Escape) && preKeyState.IsKeyUp(Keys.Escape)
                )
            {
                // Leaving the level grid, the outro or the Buy Now screen returns to the main
                // menu, loads level 0 for aeDraw to draw behind it, and saves with the resume flag
                // cleared.
                if (currentScreen == ScreenType.SelectLevelScreen && fadeCount <= 0)
                {
                    backSound.Play(soundVolume, 0, 0);

                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                    level.LoadLevel(0);
                    SaveSettings(false);
                }
                if (currentScreen == ScreenType.OutroScreen && fadeCount <= 0)
                {
                    backSound.Play(soundVolume, 0, 0);

                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                    level.LoadLevel(0);
                    SaveSettings(false);
                }
                if (currentScreen == ScreenType.BuyNowScreen && fadeCount <= 0)
                {
                    backSound.Play(soundVolume, 0, 0);

                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                    level.LoadLevel(0);
                    SaveSettings(false);
                }
                // Settings returns to the help screen and saves, so checkbox changes made there
                // are written to storage.
                if (currentScreen == ScreenType.SettingsScreen && fadeCount <= 0)
                {
                    InitFade();
                    currentScreen = ScreenType.HelpAndOptionsScreen;
                    backSound.Play(soundVolume, 0, 0);

                    SaveSettings(false);
                }
                if (currentScreen == ScreenType.HelpAndOptionsScreen && fadeCount <= 0)
                {
                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                    backSound.Play(soundVolume, 0, 0);

                    SaveSettings(false);
                }

                // Back from the death screen goes to the level grid, not the main menu; the grid
                // is rebuilt first so its lock markers reflect the current maxLevel.
                if (currentScreen == ScreenType.DeadScreen && fadeCount <= 0)
                {
                    BuildSelectLevelMenu();

                    InitFade();
                    currentScreen = ScreenType.SelectLevelScreen;
                    level.LoadLevel(0);

                    SaveSettings(false);
                }

                // Back from a completed level still unlocks the next one: with maxLevel 3 and
                // levelNumber 3, maxLevel becomes 4, while finishing level 2 with maxLevel 3
                // leaves it at 3.
                if (currentScreen == ScreenType.LevelCompleteScreen && fadeCount <= 0)
                {
                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                    if (maxLevel <= level.levelNumber)
                    {
                        maxLevel = level.levelNumber + 1; //one level shift
                    }
                    level.LoadLevel(0);
                    SaveSettings(false);
                }
                // Credits and How To Play return to the help screen without saving, because
                // neither changes persisted state.
                if (currentScreen == ScreenType.CreditsScreen && fadeCount <= 0)
                {
                    InitFade();
                    currentScreen = ScreenType.HelpAndOptionsScreen;
                    backSound.Play(soundVolume, 0, 0);

                }
                if (currentScreen == ScreenType.HowToPlayScreen && fadeCount <= 0)
                {
                    InitFade();
                    currentScreen = ScreenType.HelpAndOptionsScreen;
                    backSound.Play(soundVolume, 0, 0);
                }

                // Gameplay and Pause switch into each other. Checking Gameplay first does not undo
                // itself straight away, because InitFade has just set fadeCount to 10 and the
                // Pause check then fails.
                if (currentScreen == ScreenType.GameplayScreen && fadeCount <= 0)
                {
                    InitFade();
                    currentScreen = ScreenType.PauseScreen;
                    backSound.Play(soundVolume, 0, 0);
                }
                if (currentScreen == ScreenType.PauseScreen && fadeCount <= 0)
                {
                    InitFade();
                    currentScreen = ScreenType.GameplayScreen;
                    backSound.Play(soundVolume, 0, 0);
                }
                // Reached only when no transition happened on this press, since any earlier one
                // leaves fadeCount at 10. Settings are saved before Exit.
                if (currentScreen == ScreenType.MainMenuScreen && fadeCount <= 0)
                {
                    SaveSettings(false);
                    Exit();
                }
            }
        }

        /// <summary>
        /// Per-frame game logic, run from Update only when no Guide dialog holds the game. The
        /// order matters: back button and click effects come first, then the input snapshots, the
        /// level or menu backdrop, the background particles and the fade counter. Clicks and taps
        /// follow and may switch screens, and last come the death and completion checks, which
        /// switch screens on their own.
        /// </summary>
        private void aeUpdate(GameTime gameTime)
        {
            //present fps and other vars
            elapsedTime += gameTime.ElapsedGameTime;
            // Once more than a second has built up, one second is subtracted rather than resetting
            // to zero, so the remainder carries into the next period.
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);

                frameRate = frameCounter;
                frameCounter = 0;
            }

            TouchCollection tc = TouchPanel.GetState();
            foreach (TouchLocation tl in tc)
            {
                lastTouchPosition = tl.Position;
            }

            //custom outro screen operations
            if (currentScreen == ScreenType.OutroScreen)
            {
                // outroCount scrolls the outro credits up one pixel per update and wraps to 0 once
                // it passes 1260, so the credits start again. The last line is drawn at 1210 −
                // outroCount + 50, which is 0 at 1260, already above the visible band.
                outroCount++;
                if (outroCount > 1260)
                {
                    outroCount = 0;
                }
            }

            ProcessBackButton();
            ProcessMenuFxs(gameTime); //just button fx

            //grab some input
            preKeyState = keyState;
            keyState = Keyboard.GetState();
            preMouseState = mouseState;
            mouseState = Mouse.GetState();

            
            // Only the gameplay screen runs level logic with input. Every other screen only
            // animates the level and recalculates the hero's phantom position, so the level shown
            // behind menus keeps animating without advancing play.
            if (currentScreen == ScreenType.GameplayScreen)
            {                
                level.Update(gameTime, keyState, preKeyState, mouseState, preMouseState);

                if (currentScreen != ScreenType.BuyNowScreen)
                    VirtualThumbsticks.Update();
            }
            else
            {
                level.UpdateAnimations(gameTime);
                level.hero.CalculatePhantomPosition();
            }

            UpdateBackground(gameTime);


            // fadeCount stops at 0; InitFade is the only place that raises it.
            if (fadeCount > 0)
                fadeCount--;

            // A mouse click counts only on the frame the left button goes from released to
            // pressed.
            if (mouseState.LeftButton == ButtonState.Pressed && preMouseState.LeftButton == ButtonState.Released)
            {
                ProcessMenu(new Vector2(mouseState.X, mouseState.Y));
            }

            // Every queued tap is handled this frame; a tap that starts a level empties the rest
            // of the queue inside ProcessMenu.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gs = TouchPanel.ReadGesture();

                ProcessMenu(gs.Position);                
            }

            // The switch to the death or completion screen waits until the level's own counter
            // reaches 20; the currentScreen check stops it from firing again on every later frame.
            if (level.hero.dead && currentScreen != ScreenType.DeadScreen && level.hero.dead_count >= 20)
            {
                InitFade();
                currentScreen = ScreenType.DeadScreen;
            }

            if (level.completed && currentScreen != ScreenType.LevelCompleteScreen && level.completeCount >= 20)
            {
                InitFade();
                currentScreen = ScreenType.LevelCompleteScreen;
            }

            // Pressing S writes the current offscreen scene as an 800×480 JPEG through
            // File.OpenWrite, with a file name built from elapsedTime's seconds.
            if (keyState.IsKeyDown(Keys.S) && preKeyState.IsKeyUp(Keys.S))
            {
                using (Stream file = File.OpenWrite("ss"+elapsedTime.TotalSeconds.ToString() + ".jpg")) curScreen.SaveAsJpeg(file,800,480);
            }
        }
        
        /// <summary>
        /// Moves only the particle list of the current world: 1 is rain, 2 is snow, and 3 and 4 are
        /// the two magic lists, both using UpdateMagic. Any other world value moves nothing.
        /// </summary>
        void UpdateBackground(GameTime gameTime)
        {
            if (level.world == 1)
            {
                foreach (RainDrop rd in rainDrops)
                {
                    rd.UpdateRain(gameTime);
                }
            }

            if (level.world == 2)
            {
                foreach (RainDrop rd in snowDrops)
                {
                    rd.UpdateSnow(gameTime);
                }
            }

            if (level.world == 3)
            {
                foreach (RainDrop rd in magicDrops)
                {
                    rd.UpdateMagic(gameTime);
                }
            }

            if (level.world == 4)
            {
                foreach (RainDrop rd in magicMagicDrops)
                {
                    rd.UpdateMagic(gameTime);
                }
            }
        }

        /// <summary>
        /// Draws the world's sky stretched over the full 800×480 target with a per-world tint, then
        /// its particles; worlds 3 and 4 reuse sky1 and the snow texture with different tints and
        /// lists. For any other world nothing is drawn, leaving the black clear from aeDraw.
        /// </summary>
        void DrawBackground(SpriteBatch spriteBatch)
        {
            if (level.world == 1)
            {
                spriteBatch.Draw(
                                sky1,
                                new Rectangle(0,0, 800, 480),
                                Color.DarkOrchid
                                );

                foreach (RainDrop rd in rainDrops)
                {
                    rd.DrawRain(spriteBatch, rainTexture);
                }
            }

            if (level.world == 2)
            {
                spriteBatch.Draw(
                                sky2,
                                new Rectangle(0, 0, 800, 480),
                                Color.DarkBlue
                                );

                foreach (RainDrop rd in snowDrops)
                {
                    rd.DrawSnow(spriteBatch, snowTexture);
                }
            }

            if (level.world == 3)
            {
                spriteBatch.Draw(
                                sky1,
                                new Rectangle(0, 0, 800, 480),
                                Color.Blue
                                );

                foreach (RainDrop rd in magicDrops)
                {
                    rd.DrawMagic(spriteBatch, snowTexture);
                }
            }

            if (level.world == 4)
            {
                spriteBatch.Draw(
                                sky1,
                                new Rectangle(0, 0, 800, 480),
                                Color.DarkBlue
                                );

                foreach (RainDrop rd in magicMagicDrops)
                {
                    rd.DrawMagic(spriteBatch, snowTexture);
                }
            }
        }

        /// <summary>
        /// Runs every frame. The loading check sits outside the guidePaused test, so the loading
        /// screen is left once total game time passes three seconds even while a Guide dialog is
        /// up. Otherwise either aeUpdate runs, or the game waits for the Guide to close and then
        /// handles the return from the marketplace or the music prompt.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            //3 second intro screen
            if (currentScreen == ScreenType.LoadingScreen)
            {
                if (gameTime.TotalGameTime > TimeSpan.FromSeconds(3))
                {
                    // Leaving the loading screen loads level 0, so the main menu has a level to
                    // draw behind it.
                    firstStarted = true;
                    level.LoadLevel(0);
                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                }
            }

            if (!guidePaused)
            {
                mainCount++;
                aeUpdate(gameTime);
            }
            else
            {
                // Guide.IsVisible turns false once the marketplace or message box has closed.
                if (!Guide.IsVisible)
                {
                    guidePaused = false;

                    // Runs once per guideTrial; once it is cleared below, a later Guide pause
                    // without it only unpauses.
                    if (guideTrial)
                    {
                        // If the game is no longer in trial mode, the main menu buttons are
                        // rebuilt as the three buttons of the full game, which drops Purchase Full
                        // Game.
                        if (!Guide.IsTrialMode)
                        {
                            mainMenu.ClearButtons();
                            mainMenu.AddButton(new MenuButton(new Vector2(400, 200), "Start Game", menuFont));
                            mainMenu.AddButton(new MenuButton(new Vector2(400, 270), "Help&Options", menuFont));
                            mainMenu.AddButton(new MenuButton(new Vector2(400, 340), " Exit ", menuFont));
                        }

                        guideTrial = false;
                        // A return from the Guide lands on the main menu with level 0 loaded and
                        // the resume flag cleared in storage.
                        InitFade();
                        currentScreen = ScreenType.MainMenuScreen;
                        level.LoadLevel(0);
                        SaveSettings(false);
                    }
                }
            }


            base.Update(gameTime);
        }

        /// <summary>
        /// Updates each click effect and removes it once its count passes 10. RemoveAt shifts later
        /// items down, so i-- makes the loop visit the same index again instead of skipping the
        /// next effect.
        /// </summary>
        void ProcessMenuFxs(GameTime gameTime)
        {
            for (int i = 0;i < buttonsFXS.Count; i++)
            {
                buttonsFXS[i].Update(gameTime);
                if (buttonsFXS[i].count > 10)
                {
                    buttonsFXS.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Rebuilds the level grid from scratch. With rows = 3 and the loop running while i &lt;=
        /// rows, there are 4 rows of 10 buttons, numbered 1 to 40 as i × 10 + j. Each button's tag
        /// is its level number, which GetButtonTag reads back in ProcessMenu. Example: i = 2 and j
        /// = 5 give level 25 at (365, 260).
        /// </summary>
        void BuildSelectLevelMenu()
        {
            selectLevelMenu.ClearButtons();
            selectLevelMenu.ClearTexts();

            selectLevelMenu.AddButton(new MenuButton(new Vector2(400, 420), "Back", menuFont));
            selectLevelMenu.AddText(new MenuText(new Vector2(340, 20), "Select Level", Color.White));

            int rows = 3;
            int columns = 10;
            string textToShow = "";
            int numToShow = 0;

            for (int i = 0; i <= rows; i++)
            {
                for (int j = 1; j <= columns; j++)
                {
                    numToShow = i * columns + j;
                    // Numbers below 10 get a leading zero, so every label is two characters wide:
                    // 01 to 09, then 10 to 40.
                    if (numToShow < 10)
                    {
                        textToShow = "0" + numToShow.ToString();
                    }
                    else
                    {
                        textToShow = numToShow.ToString();
                    }

                    selectLevelMenu.AddButton(new MenuButton(new Vector2(-25 + 78 * j, 100 + i * 80), textToShow, menuFont, numToShow));

                    // Levels above maxLevel get a red X drawn 20 px right of and 5 px below the
                    // button's position; with maxLevel 1, levels 2 to 40 are marked. The X is only
                    // a marker, and the real lock is the maxLevel check in ProcessMenu.
                    if (numToShow > maxLevel)
                    {
                        selectLevelMenu.AddText(new MenuText(new Vector2(-25 + 78 * j + 20, 100 + i * 80 + 5), "X", Color.Red));
                    }
                }
            }
        }

        /// <summary>
        /// Feedback for any accepted menu hit: the click sound at soundVolume with pitch 0 and pan
        /// 0, plus a 30 ms PhoneVibrate call.
        /// </summary>
        void ButtonPressed()
        {
            clickSound.Play(soundVolume, 0, 0);
            PhoneVibrate(TimeSpan.FromMilliseconds(30));                
        }

        /// <summary>
        /// Routes one click or tap position to the menu of the current screen. The screen blocks
        /// are separate ifs checked in order, so after one block switches screens, a later block
        /// for the new screen runs in the same call. Each transition therefore sets position to
        /// Vector2.Zero so that later block does not treat the same tap as a press on the new
        /// screen. GetButtonText reports a miss as the string "null", which is compared here
        /// instead of a null reference.
        /// </summary>
        void ProcessMenu(Vector2 position)
        {
            if (currentScreen == ScreenType.BuyNowScreen)
            {
                string buttonText = buyNowMenu.GetButtonText(position);
                if (buttonText != "null")
                {
                    ButtonPressed();
                }

                // Leaving Buy Now goes to the main menu with level 0 loaded and saves with the
                // resume flag cleared.
                if (buttonText == "Maybe Later")
                {
                    buttonsFXS.Add(new MenuButtonFX(buyNowMenu.GetButtonRectangle(position)));
                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                    level.LoadLevel(0);
                    position = Vector2.Zero;
                    SaveSettings(false);
                }
                // Settings are saved first. Opening the marketplace then pauses aeUpdate through
                // guidePaused, and guideTrial makes Update re-check trial mode and return to the
                // main menu once the Guide closes.
                if (buttonText == "Buy Now")
                {
                    SaveSettings(false);
                    Guide.ShowMarketplace(PlayerIndex.One);
                    guidePaused = true;
                    guideTrial = true;
                }

            }
            if (currentScreen == ScreenType.SelectLevelScreen)
            {
                string buttonText = selectLevelMenu.GetButtonText(position);
                if (buttonText != "null")
                {
                    ButtonPressed();
                }

                if (buttonText == "Back")
                {
                    backSound.Play(soundVolume, 0, 0);

                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                    level.LoadLevel(0);
                    SaveSettings(false);
                    position = Vector2.Zero;
                }

                // The tag of the level button under the tap is the level number set in
                // BuildSelectLevelMenu.
                int levelNumber = selectLevelMenu.GetButtonTag(position);

                // Only unlocked levels start: a tag of 5 with maxLevel 4 does nothing here. A Back
                // tap has already changed the screen and reset position above.
                if (levelNumber > 0 && levelNumber <= maxLevel)
                {
                    outroCount = 0;

                    buttonsFXS.Add(new MenuButtonFX(selectLevelMenu.GetButtonRectangle(position)));

                    level.LoadLevel(levelNumber);
                    currentScreen = ScreenType.GameplayScreen;
                    InitFade();

                    // Drops gestures still queued this frame so that aeUpdate's loop does not feed
                    // the remaining taps into ProcessMenu after gameplay has started.
                    while (TouchPanel.IsGestureAvailable)
                    {
                        TouchPanel.ReadGesture();
                    }

                    position = Vector2.Zero;
                    lastPlayedLevel = levelNumber;
                    // true marks the session as inside a level; if the app closes before a menu
                    // saves false again, the next launch resumes lastPlayedLevel.
                    SaveSettings(true);
                }
            }

            if (currentScreen == ScreenType.MainMenuScreen)
            {
                string buttonText = mainMenu.GetButtonText(position);
                if (buttonText != "null")
                {
                    ButtonPressed();
                }
                if (buttonText == " Exit ")
                {
                    SaveSettings(false);
                    Exit();
                }
                // Start Game rebuilds the grid so its lock markers follow the current maxLevel.
                if (buttonText == "Start Game")
                {
                    buttonsFXS.Add(new MenuButtonFX(mainMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.SelectLevelScreen;
                    position = Vector2.Zero;

                    BuildSelectLevelMenu();
                }
                // Level 41 is loaded before the Buy Now screen, which draws the scene behind its
                // text at full brightness.
                if (buttonText == "Purchase Full Game")
                {
                    buttonsFXS.Add(new MenuButtonFX(mainMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.BuyNowScreen;

                    level.LoadLevel(41);

                    position = Vector2.Zero;
                }
                if (buttonText == "Help&Options")
                { 
                    buttonsFXS.Add(new MenuButtonFX(mainMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.HelpAndOptionsScreen;
                    position = Vector2.Zero;
                }
            }

            if (currentScreen == ScreenType.HelpAndOptionsScreen)
            {
                string buttonText = helpAndOptionsMenu.GetButtonText(position);
                if (buttonText != "null")
                {
                    ButtonPressed();
                }
                if (buttonText == "How To Play")
                {
                    buttonsFXS.Add(new MenuButtonFX(helpAndOptionsMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.HowToPlayScreen;
                    position = Vector2.Zero;
                }
                if (buttonText == "Settings")
                {
                    buttonsFXS.Add(new MenuButtonFX(helpAndOptionsMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.SettingsScreen;
                    position = Vector2.Zero;
                }
                if (buttonText == "Credits")
                {
                    buttonsFXS.Add(new MenuButtonFX(helpAndOptionsMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.CreditsScreen;
                    position = Vector2.Zero;
                }
                if (buttonText == "Back")
                {
                    buttonsFXS.Add(new MenuButtonFX(helpAndOptionsMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;
                    position = Vector2.Zero;
                    SaveSettings(false);
                }
            }

            if (currentScreen == ScreenType.SettingsScreen)
            {
                string buttonText = settingsMenu.GetButtonText(position);
                if (buttonText != "null") 
                {
                    ButtonPressed();
                }

                if (buttonText == "Back")
                {
                    buttonsFXS.Add(new MenuButtonFX(settingsMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.HelpAndOptionsScreen;
                    position = Vector2.Zero;
                    SaveSettings(false);
                }
                                
                // Resetting progress locks every level except level 1, clears the resume level and
                // saves. The grid shows this the next time BuildSelectLevelMenu runs.
                if (buttonText == "Reset Progress")
                {
                    buttonsFXS.Add(new MenuButtonFX(settingsMenu.GetButtonRectangle(position)));
                    InitFade();
                    currentScreen = ScreenType.MainMenuScreen;

                    position = Vector2.Zero;
                    lastPlayedLevel = 0;
                    maxLevel = 1;
                                                            
                    SaveSettings(false);
                }


                // A miss comes back as a CheckBox whose text is null. Toggles take effect at once
                // but reach storage only on the next SaveSettings call, for example when Back is
                // pressed.
                CheckBox cb = settingsMenu.GetCheckBox(position);
                if (cb.text != null)
                {
                    ButtonPressed();
                }                
                if (cb.text == "Music")
                {
                    cb.isChecked = !cb.isChecked;
                    position = Vector2.Zero;

                    // Unchecked mutes the level's music; checked restores it.
                    if (!cb.isChecked)
                    {
                        level.MuteMusic();
                    }
                    else
                    {
                        level.UnMuteMusic();
                    }
                }

                if (cb.text == "Sound")
                {
                    cb.isChecked = !cb.isChecked;
                    position = Vector2.Zero;

                    // Sound is all or nothing: soundVolume is 1.0 when checked and 0.0 otherwise,
                    // and every effect played here uses it.
                    if (cb.isChecked)
                    {
                        soundVolume = 1.0f;
                    }
                    else
                    {
                        soundVolume = 0.0f;
                    }
                }
                if (cb.text == "Vibration")
                {
                    cb.isChecked = !cb.isChecked;
                    position = Vector2.Zero;
                }
                if (cb.text == "Swap Controls")
                {
                    cb.isChecked = !cb.isChecked;
                    position = Vector2.Zero;
                }
            }

            if (currentScreen == ScreenType.CreditsScreen)
            {
                string buttonText = creditsMenu.GetButtonText(position);
                if (buttonText != "null") 
                {
                    ButtonPressed();
                }
                if (buttonText == "Back")
                {
                    buttonsFXS.Add(new MenuButtonFX(creditsMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.HelpAndOptionsScreen;
                    position = Vector2.Zero;
                }
            }

            if (currentScreen == ScreenType.HowToPlayScreen)
            {
                string buttonText = howToPlayMenu.GetButtonText(position);
                if (buttonText != "null")
                {
                    ButtonPressed();
                }
                if (buttonText == "Back")
                {
                    buttonsFXS.Add(new MenuButtonFX(howToPlayMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.HelpAndOptionsScreen;
                    position = Vector2.Zero;
                }
            }

            if (currentScreen == ScreenType.DeadScreen)
            {
                string buttonText = deadMenu.GetButtonText(position);
                if (buttonText != "null") 
                {
                    ButtonPressed();                                  
                }

                // Restarting keeps the same level and goes back to gameplay without saving, so the
                // resume flag written when the level began stays set.
                if (buttonText == "Restart Level")
                {
                    buttonsFXS.Add(new MenuButtonFX(deadMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.GameplayScreen;
                    level.RestartLevel();
                    position = Vector2.Zero;
                }
                // Leaving a failed level rebuilds the grid, loads level 0 behind it and saves with
                // the resume flag cleared.
                if (buttonText == "Select Level")
                {
                    BuildSelectLevelMenu();

                    buttonsFXS.Add(new MenuButtonFX(deadMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.SelectLevelScreen;
                    level.LoadLevel(0);
                    position = Vector2.Zero;

                    SaveSettings(false);
                }
            }

            if (currentScreen == ScreenType.PauseScreen)
            {
                string buttonText = pauseMenu.GetButtonText(position);
                if (buttonText != "null") 
                {
                    ButtonPressed();                                  
                }

                if (buttonText == "Next Level")
                {
                    buttonsFXS.Add(new MenuButtonFX(pauseMenu.GetButtonRectangle(position)));

                    if (maxLevel <= level.levelNumber)
                    {
                        maxLevel = level.levelNumber + 1; //one level shift
                    }

                    InitFade();

                    if (level.levelNumber >= 40)
                    {
                        currentScreen = ScreenType.OutroScreen;
                        outroCount = 0;
                    }
                    else
                    {
                        currentScreen = ScreenType.GameplayScreen;
                    }
                    NextLevel();
                    position = Vector2.Zero;
                    lastPlayedLevel = level.levelNumber;
                    SaveSettings(true);
                }

                if (buttonText == "Restart Level")
                {
                    buttonsFXS.Add(new MenuButtonFX(pauseMenu.GetButtonRectangle(position)));
                    InitFade();
                    currentScreen = ScreenType.GameplayScreen;
                    level.RestartLevel();
                    position = Vector2.Zero;
                }
                if (buttonText == "Select Level")
                {
                    BuildSelectLevelMenu();

                    buttonsFXS.Add(new MenuButtonFX(pauseMenu.GetButtonRectangle(position)));
                    InitFade();
                    currentScreen = ScreenType.SelectLevelScreen;
                    level.LoadLevel(0);
                    position = Vector2.Zero;

                    SaveSettings(false);
                }
                // Resume only switches the screen back; the level itself is left exactly as it was
                // paused.
                if (buttonText == "Resume Game")
                {
                    buttonsFXS.Add(new MenuButtonFX(pauseMenu.GetButtonRectangle(position)));
                    InitFade();
                    currentScreen = ScreenType.GameplayScreen;
                    position = Vector2.Zero;
                }
            }

            if (currentScreen == ScreenType.LevelCompleteScreen)
            {
                string buttonText = completeMenu.GetButtonText(position);
                if (buttonText != "null")
                {
                    ButtonPressed(); 
                }

                // Unlocks the following level and rebuilds the grid. It then plays the outro when
                // the finished level is 40 or above, or stays in gameplay otherwise; NextLevel
                // advances the level in both cases.
                if (buttonText == "Next Level")
                {
                    buttonsFXS.Add(new MenuButtonFX(completeMenu.GetButtonRectangle(position)));

                    if (maxLevel <= level.levelNumber)
                    {
                        maxLevel = level.levelNumber+1; //one level shift
                    }

                    BuildSelectLevelMenu();

                    InitFade();

                    if (level.levelNumber >= 40)
                    {
                        currentScreen = ScreenType.OutroScreen;
                        outroCount = 0;
                    }
                    else
                    {
                        currentScreen = ScreenType.GameplayScreen;
                    }
                    NextLevel();

                    position = Vector2.Zero;

                    // Read after NextLevel, so the saved resume level is whichever level is now
                    // loaded, and SaveSettings(true) marks the session as inside a level.
                    lastPlayedLevel = level.levelNumber;
                    SaveSettings(true);
                }

                // Choosing the grid also unlocks the next level before the grid is rebuilt, so the
                // newly opened level shows without an X.
                if (buttonText == "Select Level")
                {
                    buttonsFXS.Add(new MenuButtonFX(completeMenu.GetButtonRectangle(position)));

                    InitFade();
                    currentScreen = ScreenType.SelectLevelScreen;
                    
                    if (maxLevel <= level.levelNumber)
                    {
                        maxLevel = level.levelNumber + 1; //one level shift
                    }

                    BuildSelectLevelMenu();

                    position = Vector2.Zero;
                    level.LoadLevel(0);

                    SaveSettings(false);
                }
            }
        }

        /// <summary>
        /// Draws a frame in two stages. First the world (background, level and, in gameplay, the
        /// thumbstick) goes into curScreen with non-premultiplied blending, followed by an additive
        /// pass for level glow. Then the back buffer receives curScreen, the current screen's menu,
        /// the fade snapshot, click effects and screen-specific text. Sprite colors here are built
        /// from float alpha values without premultiplying, which matches
        /// BlendState.NonPremultiplied.
        /// </summary>
        private void aeDraw(GameTime gameTime)
        {

            //common vars
            frameCounter++;

            GraphicsDevice.SetRenderTarget(curScreen);

            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin(SpriteSortMode.Deferred,
                                BlendState.NonPremultiplied);

            DrawBackground(spriteBatch);

            level.Draw(spriteBatch, nullTexture);

            if (currentScreen == ScreenType.GameplayScreen)
            {
                // LeftThumbstickCenter is nullable; the stick image is drawn only while it has a
                // value, centred on it at 75% opacity.
                Vector2? vt = VirtualThumbsticks.LeftThumbstickCenter;
                if (vt != null)                
                {
                    spriteBatch.Draw(
                                     thumbstick,
                                     (Vector2)VirtualThumbsticks.LeftThumbstickCenter -
                                      new Vector2(thumbstick.Width / 2f,
                                                  thumbstick.Height / 2f),
                                      new Color(1f, 1f, 1f, 0.75f)
                                     );
                }
            }

            spriteBatch.End();

            //additive glow effects
            spriteBatch.Begin(SpriteSortMode.Deferred,
                               BlendState.Additive);

            // The additive pass lets level glow brighten the scene already in curScreen instead of
            // covering it.
            level.DrawAdditive(spriteBatch);

            spriteBatch.End();

            //postprocess
            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);            

            // bloom.BeginDraw is called before anything is drawn to the back buffer, and the
            // registered bloom component draws afterwards during base.Draw.
            bloom.BeginDraw();

            spriteBatch.Begin(SpriteSortMode.Deferred,
                                BlendState.NonPremultiplied);

            DrawPostProcessAndMenu();

            if (fadeCount > 0)
            {
                // The InitFade snapshot lies on top of the new screen: at fadeCount 10 its alpha
                // is 1.0, at 5 it is 0.5, and it is gone when the count reaches 0.
                spriteBatch.Draw(preScreen, Vector2.Zero, new Color(1.0f, 1.0f, 1.0f, 0.1f * fadeCount));
            }

            foreach (MenuButtonFX bf in buttonsFXS)
                bf.Draw(spriteBatch,nullTexture);

            // The in-game button is drawn after the fade and the click effects, so it stays on top
            // during play.
            if (currentScreen == ScreenType.GameplayScreen)
            {
                level.DrawButton(spriteBatch, nullTexture);
            }


            if (currentScreen == ScreenType.BuyNowScreen)
            {

                DrawFixedShadowString(new Vector2(20, 120), "Buy Now", Color.Gold);

                DrawFixedShadowString(new Vector2(20, 180), "When you unlock the full game...", Color.White);
                DrawFixedShadowString(new Vector2(20, 210), "You will be able to play all 4 worlds", Color.White);
                DrawFixedShadowString(new Vector2(20, 240), "There are over 40 brainstorming levels", Color.White);
                DrawFixedShadowString(new Vector2(20, 270), "More Features, more Skulls, more Fun...", Color.White);

                // The three trial screenshots are stacked at x = 560, with 140 px between their
                // tops.
                spriteBatch.Draw(trialScreens[0], new Vector2(560, 40), Color.White);
                spriteBatch.Draw(trialScreens[1], new Vector2(560, 180), Color.White);
                spriteBatch.Draw(trialScreens[2], new Vector2(560, 320), Color.White);

            }

            if (currentScreen == ScreenType.OutroScreen)
            {
                // The outro is a fixed script of lines, each with Y set to its own offset minus
                // outroCount. DrawShadowString adds 50, ignores X, centres each line and fades it
                // in and out near the edges.
                DrawShadowString(new Vector2(120, 400 - outroCount), "Well Done", Color.White);
                DrawShadowString(new Vector2(120, 420 - outroCount), "All Levels Cleared", Color.Gold);

                DrawShadowString(new Vector2(120, 480 - outroCount), "Credits", Color.GreenYellow);

                DrawShadowString(new Vector2(120, 520 - outroCount), "Code,Levels", Color.Gold);
                DrawShadowString(new Vector2(120, 550 - outroCount), "Oleg Volkov", Color.White);
                DrawShadowString(new Vector2(120, 590 - outroCount), "Sprites", Color.Gold);
                DrawShadowString(new Vector2(120, 620 - outroCount), "Pavel (Pixie) Orlov", Color.White);
                DrawShadowString(new Vector2(120, 640 - outroCount), "Oleg Volkov", Color.White);

                DrawShadowString(new Vector2(120, 680 - outroCount), "Music,Sound", Color.Gold);
                DrawShadowString(new Vector2(120, 710 - outroCount), "Martin (Tuner) Novak", Color.White);
                DrawShadowString(new Vector2(120, 730 - outroCount), "Oleg Volkov", Color.White);

                DrawShadowString(new Vector2(120, 770 - outroCount), "Beta Testers", Color.Gold);
                DrawShadowString(new Vector2(120, 800 - outroCount), "Quiet Hacker", Color.White);
                DrawShadowString(new Vector2(120, 820 - outroCount), "Flipper Ace", Color.White);
                DrawShadowString(new Vector2(120, 840 - outroCount), "Peter Hollis", Color.White);
                DrawShadowString(new Vector2(120, 860 - outroCount), "Olga Volkova", Color.White);
                DrawShadowString(new Vector2(120, 880 - outroCount), "Yuri Lebedev", Color.White);

                DrawShadowString(new Vector2(120, 920 - outroCount), "Special Thanks", Color.Gold);
                DrawShadowString(new Vector2(120, 950 - outroCount), "Roman Sokolov", Color.White);
                DrawShadowString(new Vector2(120, 970 - outroCount), "Sergei Morozov", Color.White);
                DrawShadowString(new Vector2(120, 990 - outroCount), "Nikolai Fedorov", Color.White);
                DrawShadowString(new Vector2(120, 1010 - outroCount), "Thomas Berg (PixelScout)", Color.White);
                DrawShadowString(new Vector2(120, 1030 - outroCount), "Mark Ellis (Light Pen)", Color.White);
                DrawShadowString(new Vector2(120, 1050 - outroCount), "Daniel Frost", Color.White);
                DrawShadowString(new Vector2(120, 1070 - outroCount), "... and YOU", Color.White);

                DrawShadowString(new Vector2(120, 1110 - outroCount), "Thanks For Playing", Color.Violet);
                DrawShadowString(new Vector2(120, 1150 - outroCount), "Goodbye", Color.Gold);
                DrawShadowString(new Vector2(120, 1210 - outroCount), "www.braderio.example", Color.GreenYellow);

            }

            spriteBatch.End();
        }

        //one up platform inplementaion
        public void DrawLine(SpriteBatch spriteBatch, Vector2 point1, Vector2 point2, float thickness, Color color)
        {
            // Draws a line by stretching the 1×1 texture: the x scale is the segment length, the y
            // scale is thickness / 3, and it is rotated by the segment angle. From (0,0) to (3,4)
            // gives length 5 and angle atan2(4,3) ≈ 0.93 rad. Origin (0,1) is the texture's
            // bottom-left corner, so that corner sits at point1.
            Vector2 edge = point2 - point1;
            float length = edge.Length();
            float angle = (float)Math.Atan2(edge.Y, edge.X);

            spriteBatch.Draw(nullTexture, point1, null, color,
                              angle, new Vector2(0f, 1f), new Vector2(length, thickness / 3), SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Draws a horizontally centred line for the scrolling outro; the X of position is ignored.
        /// After 50 is added to Y, a line is fully visible between 60 and 380, hidden above 400 or
        /// below 40, and fades over 20 px at each edge at 0.05 per pixel. Example: outroCount 60
        /// puts Well Done at 400 − 60 + 50 = 390, with alpha (400 − 390) × 0.05 = 0.5.
        /// </summary>
        void DrawShadowString(Vector2 position, string text,Color color)
        {
            position.Y = position.Y + 50;

            float alpha = 1.0f;

            if (position.Y > 400)
            {
                alpha = 0;
            }
            if (position.Y < 40)
            {
                alpha = 0;
            }

            if (position.Y <= 400 && position.Y >= 380)
            {
                alpha = (400 - position.Y) * 0.05f;
            }
            if (position.Y <= 60 && position.Y >= 40)
            {
                alpha = (position.Y - 40) * 0.05f;
            }

            // The color is rebuilt from its byte channels with the computed alpha. A grey shadow
            // with the same alpha is drawn 2 px right and down first, so it sits behind the text.
            Color newColor = new Color(color.R / 255f, color.G / 255f, color.B / 255f, alpha);

            Color shadowColor = new Color(0.5f, 0.5f, 0.5f, alpha);

            if (alpha > 0)
            {
                spriteBatch.DrawString(
                            menuFont,
                            text,
                            new Vector2(400 - menuFont.MeasureString(text).X / 2 + 2, position.Y + 2),
                            shadowColor
                            );


                spriteBatch.DrawString(
                            menuFont,
                            text,
                            new Vector2(400 - menuFont.MeasureString(text).X / 2, position.Y),
                            newColor
                            );
            }
        }

        /// <summary>
        /// Draws text at the given position with a grey shadow 2 px right and down. It uses the
        /// spriteBatch field, so it must be called between Begin and End.
        /// </summary>
        void DrawFixedShadowString(Vector2 position, string text, Color color)
        {
            spriteBatch.DrawString(
                            menuFont,
                            text,
                            new Vector2(position.X + 2, position.Y + 2),
                            Color.Gray
                            );


            spriteBatch.DrawString(
                            menuFont,
                            text,
                            new Vector2(position.X, position.Y),
                            color
                            );
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The loading screen skips aeDraw and draws only the loading image; every other screen
            // takes the full render path.
            if (currentScreen != ScreenType.LoadingScreen)
            {
                aeDraw(gameTime);
            }
            else
            {
                GraphicsDevice.Clear(Color.Black);

                bloom.BeginDraw();

                spriteBatch.Begin();

                spriteBatch.Draw(
                                 loadingScreen, Vector2.Zero, Color.White
                                );

                // The label's Y moves by cos(mainCount), which stays within ±1 pixel; mainCount
                // rises once per unpaused Update.
                DrawFixedShadowString(
                                    new Vector2(660, 430 + (float)Math.Cos(mainCount)), "loading...", Color.White
                                  );

                spriteBatch.End();
            }

            // base.Draw lets registered components, bloom among them, draw after the frame above.
            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws curScreen to the current target, then the current screen's menu. Gameplay, main
        /// menu, outro and Buy Now show the scene untinted; every other screen tints it DarkGray so
        /// its menu stands out. It serves both the live frame and the InitFade snapshot, so both
        /// show the same image.
        /// </summary>
        void DrawPostProcessAndMenu()
        {
            if (currentScreen == ScreenType.GameplayScreen ||
                currentScreen == ScreenType.MainMenuScreen ||
                currentScreen == ScreenType.OutroScreen ||
                currentScreen == ScreenType.BuyNowScreen)
            {
                spriteBatch.Draw(curScreen, Vector2.Zero, Color.White);
            }
            else
            {
                spriteBatch.Draw(curScreen, Vector2.Zero, Color.DarkGray);
            }

            if (currentScreen == ScreenType.MainMenuScreen)
            {
                mainMenu.Draw(spriteBatch, menuFont, nullTexture);
            }
            if (currentScreen == ScreenType.SettingsScreen)
            {
                settingsMenu.Draw(spriteBatch, menuFont, nullTexture);
            }

            if (currentScreen == ScreenType.CreditsScreen)
            {
                creditsMenu.Draw(spriteBatch, menuFont, nullTexture);
            }

            if (currentScreen == ScreenType.DeadScreen)
            {
                deadMenu.Draw(spriteBatch, menuFont, nullTexture);
            }
            if (currentScreen == ScreenType.PauseScreen)
            {
                pauseMenu.Draw(spriteBatch, menuFont, nullTexture);
            }
            if (currentScreen == ScreenType.LevelCompleteScreen)
            {
                completeMenu.Draw(spriteBatch, menuFont, nullTexture);
            }

            if (currentScreen == ScreenType.BuyNowScreen)
            {
                buyNowMenu.Draw(spriteBatch, menuFont, nullTexture);
            }

            if (currentScreen == ScreenType.HelpAndOptionsScreen)
            {
                helpAndOptionsMenu.Draw(spriteBatch, menuFont, nullTexture);
            }

            if (currentScreen == ScreenType.HowToPlayScreen)
            {
                howToPlayMenu.Draw(spriteBatch, menuFont, nullTexture);
            }

            if (currentScreen == ScreenType.SelectLevelScreen)
            {
                selectLevelMenu.Draw(spriteBatch, menuFont, nullTexture);
            }
        }

        /// <summary>
        /// Starts a crossfade. It draws the current frame, curScreen plus the menu of whatever
        /// screen is current at the moment of the call, into preScreen and sets fadeCount to 10.
        /// Callers that call it before changing currentScreen capture the old menu, which aeDraw
        /// then fades out over the new one. It opens its own Begin/End pair and restores the back
        /// buffer as the target, so it cannot run while a sprite batch is already begun; every
        /// caller shown runs during Update.
        /// </summary>
        void InitFade()
        {
            fadeCount = 10;
            GraphicsDevice.SetRenderTarget(preScreen);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Deferred, 
                                  BlendState.NonPremultiplied);
            spriteBatch.Draw(curScreen, Vector2.Zero, Color.White);
            
            DrawPostProcessAndMenu();

            spriteBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }
        #region WP7 Utils

        /// <summary>
        /// Asks once per launch, guarded by firstStarted, whether to stop the user's music. The
        /// message box is asynchronous, and the callback runs after the user answers. Button index
        /// 0 is Yes: it stops MediaPlayer, marks the user's music as off and lets the level start
        /// its own music for the current level. Any other answer keeps the user's music.
        /// </summary>
        void MusicManagerPromptGameHasControl(object sender, EventArgs e)
        {
            // prompt the user to see if they want to use the game's music instead of their own
            if (firstStarted)
            {
                firstStarted = false;
                Guide.BeginShowMessageBox("Use game music?",
                "Would you like to turn off your music to listen to the game's music?",
                new string[] { "Yes", "No" }, 0, MessageBoxIcon.None,
                result =>
                {
                    if (Guide.EndShowMessageBox(result) == 0)
                    {
                        MediaPlayer.Stop();
                        level.userMusicPlaying = false;
                        level.ManageMusic(level.levelNumber);
                    }
                    else
                    {
                        level.userMusicPlaying = true;
                    }
                }, null);
            }
        }

        /// <summary>
        /// Shows an informational message box with a single Ok button and no callback.
        /// </summary>
        void MusicManagerPlaybackFailed(object sender, EventArgs e)
        {
            Guide.BeginShowMessageBox("Music playback failed",
                "Music playback cannot begin if the phone is connected to a PC running Zune.", new string[] { "Ok" },
                0, MessageBoxIcon.None, null, null);
        }

        /// <summary>
        /// Overwrites gamesave.sav with a fixed binary layout: four checkbox booleans (Music,
        /// Sound, Vibration, Swap Controls), the resume flag, maxLevel and lastPlayedLevel. That is
        /// 13 bytes in all, since BinaryWriter writes a bool as 1 byte and an int as 4.
        /// LoadSettings reads the same fields in the same order, so any change must be made in
        /// both. potentialyBadExit is passed true only when a level is started.
        /// </summary>
        void SaveSettings(bool potentialyBadExit)
        {
            IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetMachineStoreForAssembly();
            //write
            BinaryWriter fileOut = new BinaryWriter(isolatedStorage.OpenFile("gamesave.sav", FileMode.Create));
            fileOut.Write(settingsMenu.GetCheckBoxByName("Music").isChecked);
            fileOut.Write(settingsMenu.GetCheckBoxByName("Sound").isChecked);
            fileOut.Write(settingsMenu.GetCheckBoxByName("Vibration").isChecked);
            fileOut.Write(settingsMenu.GetCheckBoxByName("Swap Controls").isChecked);
            fileOut.Write(potentialyBadExit);
            fileOut.Write(maxLevel);
            fileOut.Write(lastPlayedLevel);
            fileOut.Close();

            // After writing, the checkbox states are copied into the level, which keeps its own
            // copy of the settings.
            level.settingsMusic = settingsMenu.GetCheckBoxByName("Music").isChecked;
            level.settingsSound = settingsMenu.GetCheckBoxByName("Sound").isChecked;
            level.settingsVibration = settingsMenu.GetCheckBoxByName("Vibration").isChecked;
            level.settingsSwaped = settingsMenu.GetCheckBoxByName("Swap Controls").isChecked;
        }

        /// <summary>
        /// Restores settings and progress from gamesave.sav when it exists, reading the fields in
        /// the order SaveSettings writes them. Without the file it applies defaults (music, sound
        /// and vibration on, swap off, maxLevel 1, no resume level) and writes them at once. Either
        /// way the values are then copied into the level, and soundVolume is set to 1.0 or 0.0 from
        /// the Sound setting.
        /// </summary>
        void LoadSettings()
        {
            //read
            IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetMachineStoreForAssembly();
            if (isolatedStorage.FileExists("gamesave.sav"))
            {
                BinaryReader fileIn = new BinaryReader(isolatedStorage.OpenFile("gamesave.sav", FileMode.Open));
                settingsMenu.GetCheckBoxByName("Music").isChecked = fileIn.ReadBoolean();
                settingsMenu.GetCheckBoxByName("Sound").isChecked = fileIn.ReadBoolean();
                settingsMenu.GetCheckBoxByName("Vibration").isChecked = fileIn.ReadBoolean();
                settingsMenu.GetCheckBoxByName("Swap Controls").isChecked = fileIn.ReadBoolean();
                badExit = fileIn.ReadBoolean();
                maxLevel = fileIn.ReadInt32();
                lastPlayedLevel = fileIn.ReadInt32();
                fileIn.Close();
            }
            else
            {
                settingsMenu.GetCheckBoxByName("Music").isChecked = true;
                settingsMenu.GetCheckBoxByName("Sound").isChecked = true;
                settingsMenu.GetCheckBoxByName("Vibration").isChecked = true;
                settingsMenu.GetCheckBoxByName("Swap Controls").isChecked = false;
                badExit = false;
                maxLevel = 1;
                lastPlayedLevel = 0;
                // Writing the defaults at once means the next launch takes the file branch above.
                SaveSettings(false);
            }

            level.settingsMusic = settingsMenu.GetCheckBoxByName("Music").isChecked;
            level.settingsSound = settingsMenu.GetCheckBoxByName("Sound").isChecked;
            level.settingsVibration = settingsMenu.GetCheckBoxByName("Vibration").isChecked;
            level.settingsSwaped = settingsMenu.GetCheckBoxByName("Swap Controls").isChecked;

            if (level.settingsSound)
            {
                soundVolume = 1.0f;
            }
            else
            {
                soundVolume = 0.0f;
            }
        }
        #endregion
    }
}
