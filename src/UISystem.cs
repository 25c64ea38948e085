/*
 * Runs the game's menu and overlay layer: a stack of windows plus one HUD, one race-complete
 * screen, one timed message box and the award pop-ups, with shared fonts, sounds, content
 * managers, player data and three ranking tables. Most state is static, so windows and static
 * helpers such as StepWizard and the static IncrementAwardProgress reach it without an instance.
 * Each frame, Update advances sound, input and the overlays and gives input only to the top
 * window, while Draw paints every window from the bottom of the stack up. The constructor must run
 * before any other member, because it creates the window stack, the content managers, the fonts
 * and the sound system. Load3D must run before the terrain calls.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;

using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Storage;
#endregion

namespace UILibrary
{
    /// <summary>
    /// Constructing a UISystem reassigns the static window stack, content managers, sprite batch,
    /// fonts, sounds and ranking tables, so a second instance would replace the first one's shared
    /// state.
    /// </summary>
    public class UISystem
    {
        /// <summary>
        /// Eight player slots, indexed by player number 0 to 7. The constructor fills them, and the
        /// HUD methods below index into them without a range check, so a player number outside 0 to
        /// 7 throws IndexOutOfRangeException.
        /// </summary>
        internal static PlayerInGameInfo[] PlayersInGameInfo=new PlayerInGameInfo[8];

        /// <summary>
        /// In this class it is written only by SetJoinResults.
        /// </summary>
        internal static string ErrorMessage = "";

        /// <summary>
        /// The window on top gets input in Update, but Draw paints every window in the stack. Each
        /// Open method pushes its window here and then resets the input system.
        /// </summary>
        internal static Stack<UIWindow> Windows;
        /// <summary>
        /// Toggled through AllowUIDraw. While false, Draw returns at once, so the HUD, award
        /// pop-ups and timed messages are hidden as well as the windows.
        /// </summary>
        internal static bool AllowDraw = true;
        /// <summary>
        /// Set by StartInGameVenueSelect and called by StartChangeVenueMessageBoxHandler to pass on
        /// the player's answer.
        /// </summary>
        internal static UIMessageHandler MainGameCallback;
        public static NetworkSession CurrentNetworkSession=null;
	    /// <summary>
	    /// Table 0 holds race scores and is marked Reversed. Table 1 holds balloon scores and table
	    /// 2 bomb scores, matching the argument order of SetPlayersHighScore.
	    /// </summary>
	    public static WorldStatsClass[] RankingData =new WorldStatsClass[3];
        /// <summary>
        /// Holds the value of the last Update: true only when the top window reported that it used
        /// the input that frame.
        /// </summary>
        public static bool HasInputFocus = false;
        /// <summary>
        /// Indexed by font id. CreateFont pads the list with nulls, so slot 0, which the
        /// constructor never fills, stays null.
        /// </summary>
        public static List<SpriteFont> FontGlyphs = new List<SpriteFont>();
        /// <summary>
        /// The constructor sets the root to Content\UILibrary. Fonts, the White and TitleSafe
        /// textures and the HUD icons are all loaded through this manager.
        /// </summary>
        internal static ContentManager Content;
        /// <summary>
        /// A second manager with its own root under the Terrain folder, built from the same service
        /// provider as the game's manager.
        /// </summary>
        internal static ContentManager TerrainContent;
        internal static SpriteBatch DrawBatch;
        internal static GraphicsDevice Device = null;
        internal static UISoundSystem SoundSystem=null;
        /// <summary>
        /// Staging area for the wizard. OpenWizard copies the current player's choices into it, and
        /// StepWizard copies the plane model and texture back at steps 2 and 4.
        /// </summary>
        public static WizardData TempWizardData = new WizardData();
        /// <summary>
        /// Saved by OpenWizard so the static StepWizard can give the same handler to each wizard
        /// window it creates.
        /// </summary>
        internal static UIMessageHandler WizardMessageHandler;
        /// <summary>
        /// There is at most one timed message box. A new message replaces the text of the existing
        /// box instead of stacking a second one.
        /// </summary>
        internal static UITimedMessageBox TimedMessageBox=null;
        /// <summary>
        /// Written by SetHUDType.
        /// </summary>
        internal static Options_GameType LocationType=Options_GameType.FreeFlight;
        /// <summary>
        /// Created in the constructor. It is static so the static IncrementAwardProgress overload
        /// can show award pop-ups.
        /// </summary>
        private static UIAwardProgress AwardProgress;

        /// <summary>
        /// Sky and Terrain stay null until Load3D runs. Draw3D checks for null, but the lighting,
        /// height, road, map and shadow calls do not.
        /// </summary>
        internal UISkyDome Sky = null;
        internal UITerrain Terrain=null;

        /// <summary>
        /// Set by SetGlobalSettingsDevice, which also loads the global settings from it.
        /// </summary>
        internal static Microsoft.Xna.Framework.Storage.StorageDevice GlobalSettingsDevice = null;

        public static bool ShowTitleSafe=false;
        /// <summary>
        /// Loaded only the first time Draw runs with ShowTitleSafe set.
        /// </summary>
        private Texture2D TitleSafe=null;

        /// <summary>
        /// Stretched over a 1280 by 720 rectangle and tinted to dim the screen behind windows that
        /// set DimBefore.
        /// </summary>
        private Texture2D White=null;

        public static UIInputSystem InputSystem = null;
        private Matrix Convert=new Matrix(1,0,0,1,0,0,-1,1,0,1,0,1,0,0,0,1);
        /// <summary>
        /// The sign-in handlers compare against this index. OpenWizard and StartInGameVenueSelect
        /// overwrite it with the controller that started them.
        /// </summary>
        public static PlayerIndex ActiveController=PlayerIndex.One;

        public static PlayerData CurrentPlayerData=new PlayerData();

        /// <summary>
        /// Global game data the player might save
        /// </summary>
        public static GlobalGameData CurrentGlobalGameData = new GlobalGameData();

        /// <summary>
        /// At most one HUD and one race-complete screen exist at a time. The Open methods return
        /// the existing GUID instead of creating a second one, and the Close methods null them.
        /// </summary>
        internal static UIHud HUD = null;
        internal static UIRaceComplete RaceComplete = null;

        /// <summary>
        /// Raised by the sign-in and sign-out handlers. Update clears it only after the top window
        /// has run, so that window sees it for exactly one handled frame. OpenTitleScreen and
        /// OpenWizard also clear it.
        /// </summary>
        internal static bool SignInChanged = false;

        /// <summary>
        /// The order matters: Content must exist before CreateFont and the White load use it, and
        /// the sound system must be initialized and given its start values before any sound is
        /// registered.
        /// </summary>
        public UISystem(ContentManager cm, GraphicsDevice gd)
        {
            Windows = new Stack<UIWindow>();
            // A new manager built from the game's service provider, so changing RootDirectory here
            // leaves the game's own manager untouched.
            Content = new ContentManager(cm.ServiceProvider);
            Content.RootDirectory = "Content\\UILibrary";

            TerrainContent = new ContentManager(cm.ServiceProvider);
            TerrainContent.RootDirectory = "Content\\UILibrary\\Terrain";

            DrawBatch = new SpriteBatch(gd);

            // Font ids 1 to 7 are loaded in order. The last argument is subtracted from each
            // font's glyph spacing.
            CreateFont(1, "Fonts\\MessageBox32Outlined2", 2);
            CreateFont(2, "Fonts\\Nameplate20", 0);
            CreateFont(3, "Fonts\\MiramonteBold26", 0);
            CreateFont(4, "Fonts\\MiramonteBold22Outlined", 2);
            CreateFont(5, "Fonts\\MiramonteBold18", 2);

            CreateFont(6, "Fonts\\MiramonteBold22NamePlate", 2);
            CreateFont(7, "Fonts\\Fixed36", 2);


            InputSystem=new UIInputSystem();

            SoundSystem=new UISoundSystem();
            SoundSystem.Initialize();
            // Sound registration must follow these start values.
            SoundSystem.SetSoundSystemStartValues(10,"Content\\UILibrary\\Audio\\UISounds");

            // Each sound is registered under its enum value as the id and its enum name as the
            // asset name, so PlaySound((int)Sounds.X) finds the sound registered here.
            SoundSystem.RegisterSound((int)Sounds.ButtonClick, Sounds.ButtonClick.ToString());
            SoundSystem.RegisterSound((int)Sounds.Blip, Sounds.Blip.ToString());
            SoundSystem.RegisterSound((int)Sounds.AwardGot,Sounds.AwardGot.ToString());
            SoundSystem.RegisterSound((int)Sounds.AwardProgress,Sounds.AwardProgress.ToString());
            SoundSystem.RegisterSound((int)Sounds.Go, Sounds.Go.ToString());
            SoundSystem.RegisterSound((int)Sounds.Ready, Sounds.Ready.ToString());
            SoundSystem.RegisterSound((int)Sounds.BadBeeps, Sounds.BadBeeps.ToString());

            White = Content.Load<Texture2D>("White");

            AwardProgress = new UIAwardProgress();

            Device = gd;

            // Subscribed to the static sign-in events. Each handler only raises SignInChanged and
            // does nothing else.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);

            // Every slot starts with its own index as PlayerNumber and is marked not playing until
            // HUDAddPlayer fills it.
            for (int a = 0; a < 8; a++)
            {
                PlayersInGameInfo[a] = new PlayerInGameInfo();
                PlayersInGameInfo[a].PlayerNumber = a;
                PlayersInGameInfo[a].IsPlaying = false;
            }

            RankingData[0] = new WorldStatsClass();
            RankingData[1] = new WorldStatsClass();
            RankingData[2] = new WorldStatsClass();

            // Tops up any table that has fewer than ten entries with ten placeholder names. Table
            // 0 gets rising values from 190 to 280, and tables 1 and 2 get falling values from
            // 3000 down to 1000.
            if (RankingData[0].Data.Count < 10)
            {
                RankingData[0].Update("High Score 1", 190);
                RankingData[0].Update("High Score 2", 200);
                RankingData[0].Update("High Score 3", 210);
                RankingData[0].Update("High Score 4", 220);
                RankingData[0].Update("High Score 5", 230);
                RankingData[0].Update("High Score 6", 240);
                RankingData[0].Update("High Score 7", 250);
                RankingData[0].Update("High Score 8", 260);
                RankingData[0].Update("High Score 9", 270);
                RankingData[0].Update("High Score 10", 280);
            }
            if (RankingData[1].Data.Count < 10)
            {
                RankingData[1].Update("High Score 1", 3000);
                RankingData[1].Update("High Score 2", 2750);
                RankingData[1].Update("High Score 3", 2500);
                RankingData[1].Update("High Score 4", 2250);
                RankingData[1].Update("High Score 5", 2000);
                RankingData[1].Update("High Score 6", 1750);
                RankingData[1].Update("High Score 7", 1500);
                RankingData[1].Update("High Score 8", 1400);
                RankingData[1].Update("High Score 9", 1200);
                RankingData[1].Update("High Score 10", 1000);
                RankingData[1].Sort();
            }
            if (RankingData[2].Data.Count < 10)
            {
                RankingData[2].Update("High Score 1", 3000);
                RankingData[2].Update("High Score 2", 2750);
                RankingData[2].Update("High Score 3", 2500);
                RankingData[2].Update("High Score 4", 2250);
                RankingData[2].Update("High Score 5", 2000);
                RankingData[2].Update("High Score 6", 1750);
                RankingData[2].Update("High Score 7", 1500);
                RankingData[2].Update("High Score 8", 1400);
                RankingData[2].Update("High Score 9", 1200);
                RankingData[2].Update("High Score 10", 1000);
            }

            // Table 0 is marked Reversed before its sort here, so its placeholders are ordered
            // with the reversed rule. Tables 1 and 2 are sorted without it.
            RankingData[0].Reversed = true;
            RankingData[0].Sort();
            RankingData[1].Sort();
            RankingData[2].Sort();

        }

        /// <summary>
        /// Only a sign-out on the active controller counts, and the same holds for sign-in. Changes
        /// on other controllers leave the flag alone.
        /// </summary>
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            if (e.Gamer.PlayerIndex == ActiveController)
                SignInChanged = true;
        }

        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            if (e.Gamer.PlayerIndex == ActiveController)
                SignInChanged = true;
        }



        /// <summary>
        /// Opens up a message box that anyone can confirm. The Guid is returned to maybe check which message box was closed (if many are in the system).
        /// </summary>
        /// <param name="Handler">Callback</param>
        /// <param name="Title">Title</param>
        /// <param name="Message">Message inside the message box</param>
        /// <param name="OKText">Text on the Confirm button</param>
        /// <param name="CancelText">Text on the Cancel button</param>
        /// <returns></returns>
        public Guid OpenMessageBoxForAnyController(UIMessageHandler Handler, string Title,string Message, string OKText,string CancelText)
        {
            // This constructor takes no controller, so any pad can confirm the box. The returned
            // GUID lets a handler tell apart several open boxes.
            UIMessageBox Window = new UIMessageBox(Title, Message, OKText, CancelText, Handler);
            Windows.Push(Window);

            // Like every Open method, this resets the input system after pushing, before the new
            // top window runs its first Update.
            InputSystem.ResetControllers();

            return Window.GUID;
        }

        /// <summary>
        /// Open up a message box thats only confirmable by a certain controller
        /// </summary>
        /// <param name="Controller">Which controller that should be allowed to confirm the action</param>
        /// <param name="Handler">Callback</param>
        /// <param name="Title">Title</param>
        /// <param name="Message">Message inside the message box</param>
        /// <param name="OKText">Text on the Confirm button</param>
        /// <param name="CancelText">Text on the Cancel button</param>
        /// <returns></returns>
        public Guid OpenMessageBox(PlayerIndex Controller ,UIMessageHandler Handler, string Title, string Message, string OKText, string CancelText)
        {
            // Same as above, but the controller passed in is the only one allowed to confirm.
            UIMessageBox Window = new UIMessageBox(Controller,Title,Message, OKText, CancelText, Handler);
            Windows.Push(Window);

            InputSystem.ResetControllers();

            return Window.GUID;
        }

        /// <summary>
        /// Returns true when the top window used the input this frame. The caller can use this to
        /// keep game input away from a menu that has the focus.
        /// </summary>
        public bool Update(float TimePassed)
        {
            // The sound engine update and cue clean-up run every frame, also while the Guide is
            // up; the sound update reads neither time, and UISystem keeps no total time.
            SoundSystem.Update(TimeSpan.Zero, TimeSpan.FromSeconds(TimePassed));

            // While the Guide is visible only the sound update has run. Input, overlays and
            // windows are frozen, and SignInChanged is not cleared, so a sign-in made through the
            // Guide is still flagged once it closes.
            if (Guide.IsVisible)
            {
                HasInputFocus = false;
                return false;
            }


            // These run even when no window is open, so the HUD, timed messages, award pop-ups and
            // race-complete screen keep animating during gameplay.
            InputSystem.Update(TimePassed);
            AwardProgress.Update(TimePassed);
            if (HUD != null)
                HUD.Update(TimePassed);
            if (TimedMessageBox != null)
                TimedMessageBox.Update(TimePassed);
            if (RaceComplete != null)
                RaceComplete.Update(TimePassed);

            // With an empty stack the method returns before the reset below, so neither the
            // controllers nor SignInChanged are cleared that frame.
            if (Windows.Count == 0)
            {
                HasInputFocus = false;
                return false;
            }

            //Update the top window on the callstack
            HasInputFocus=Windows.Peek().Update(TimePassed);


            // Runs after the top window has read this frame's input. SignInChanged is cleared
            // here, so the flag lasts for one handled frame.
            InputSystem.ResetControllers();
            SignInChanged = false;

            return HasInputFocus;
        }

        /// <summary>
        /// Draws the windows and all their elements in them. The windows that doesn't have any controllers attached will be drawn everytime no matter if there is an input window open or not
        /// </summary>
        public void Draw(float TimePassed)
        {
            // Drawing order: HUD, race-complete screen, windows from the bottom of the stack up,
            // award pop-ups, timed message, and the title-safe mask last, on top of everything.
            if(!AllowDraw) return;

            if (HUD != null)
                HUD.Draw(TimePassed);
            if (RaceComplete != null)
                RaceComplete.Draw(TimePassed);

            // Stack<T>.ToArray returns the top item first, so walking the array from the end draws
            // the bottom window first and the top window last, above the others.
            UIWindow[] Temp = Windows.ToArray();
            for (int a = Temp.Count() - 1; a >= 0; a--)
            {
                if (Temp[a].DimBefore)
                {
                    DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    // A black quad with alpha 150 × FadeTimer. For example, FadeTimer 0.5 gives
                    // alpha 75 and FadeTimer 1 gives 150. Each dimming window darkens everything
                    // drawn before it, so two dimming windows darken the lower layers twice.
                    DrawBatch.Draw(White, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (byte)(150 * Temp[a].FadeTimer)));
                    DrawBatch.End();
                }
                Temp[a].Draw(TimePassed);
            }

            AwardProgress.Draw(TimePassed);
            if (TimedMessageBox != null)
                TimedMessageBox.Draw(TimePassed);

            if (ShowTitleSafe)
            {
                // Loaded lazily, so the mask texture costs nothing unless it is switched on.
                if (TitleSafe == null)
                {
                    TitleSafe = Content.Load<Texture2D>("TitleSafe");
                }
                DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                DrawBatch.Draw(TitleSafe, Vector2.Zero, Color.White);
                DrawBatch.End();
            }
        }

        public void AllowUIDraw(bool Allow)
        {
            AllowDraw = Allow;
        }

        /// <summary>
        /// Creates a new Sprite Font . Allwas increment Which by 1 (when creating new SpriteFonts) The id is saved in UIGlobalDefinitions.cs
        /// </summary>
        public void CreateFont(int Which, string FileName, int Spacing)
        {
            while (Which >= FontGlyphs.Count) FontGlyphs.Add(null);
            // The padding loop grows the list with nulls up to Which, so ids can be created in any
            // order. With Count 3 and Which 5, slots 3, 4 and 5 are added, and slot 5 then gets
            // the font. Reusing an id replaces the font in that slot.
            FontGlyphs[Which] = Content.Load<SpriteFont>(FileName);
            FontGlyphs[Which].DefaultCharacter = ' ';//Do this so that the screen-space for not existing chars stays blank
            // Subtracting tightens the gap between glyphs: a Spacing of 2 draws letters 2 pixels
            // closer than the font file defines.
            FontGlyphs[Which].Spacing -= Spacing;
        }

        /// <summary>
        /// Get the height of the specific font
        /// </summary>
        /// <param name="WhichFont"></param>
        /// <returns></returns>
        public static int GetFontHeight(int WhichFont)
        {
            // Throws if the slot was never filled by CreateFont, slot 0 included.
            return FontGlyphs[WhichFont].LineSpacing;
        }

        /// <summary>
        /// To show the Title Safe Mask
        /// </summary>
        /// <param name="Show"></param>
        public void ShowTitleSafeMask(bool Show)
        {
            ShowTitleSafe = Show;
        }

        /// <summary>
        /// Gets the length of an string with a specified font
        /// </summary>
        /// <param name="WhichFont"></param>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static int GetTextLength(int WhichFont, string Text)
        {
            // Width in pixels of the whole string, truncated toward zero.
            return (int)FontGlyphs[WhichFont].MeasureString(Text).X;
        }


        /// <summary>
        /// Used to clear any active Opened windows, and the only window added is the Title Screen Window
        /// </summary>
        /// <param name="Handler">Callback</param>
        /// <returns>Returns the GUID for the GUI window that was created</returns>
        public Guid OpenTitleScreen(UIMessageHandler Handler)
        {
            // Returns to a clean state: the timed message is closed, any pending sign-in change is
            // dropped, and every window is discarded, so the title screen is the only window left.
            CloseTimedMessageBox();
            SignInChanged = false;
            Windows.Clear();
            UITitleScreen WndTitleScreen = new UITitleScreen( Handler, Content);
            Windows.Push(WndTitleScreen);

            InputSystem.ResetControllers();

            return WndTitleScreen.GUID;
        }

        public Guid OpenPauseMenu(UIMessageHandler Handler, PlayerIndex Controller)
        {
            // Pushed on top of whatever is open. OpenRaceComplete later pops it and sends
            // PauseMenuClosed.
            UIPauseMenu WndPauseMenu = new UIPauseMenu(Handler, Controller);
            Windows.Push(WndPauseMenu);

            InputSystem.ResetControllers();

            return WndPauseMenu.GUID;
        }

        public Guid OpenInGamePlaneSelection(UIMessageHandler Handler, PlayerIndex Controller)
        {
            // The click is played here, before the window is built, unlike the other Open methods.
            SoundSystem.PlaySound((int)Sounds.ButtonClick);

            UIInGamePlaneSelect WndInGamePlaneSelect=new UIInGamePlaneSelect(Handler, Controller, Content);
            Windows.Push(WndInGamePlaneSelect);

            InputSystem.ResetControllers();

            return WndInGamePlaneSelect.GUID;
        }
        
        /// <summary>
        /// Starts the wizard by copying four of the current player's settings into TempWizardData,
        /// so wizard screens edit the staging copy and CurrentPlayerData changes only at steps 2
        /// and 4 of StepWizard.
        /// </summary>
        public Guid OpenWizard(UIMessageHandler Handler, PlayerIndex Controller)
        {
            SignInChanged = false;
            TempWizardData.PlaneModel = CurrentPlayerData.PlaneModel;
            TempWizardData.Difficulty = CurrentPlayerData.GameMap;
            TempWizardData.Location = CurrentPlayerData.GameMode;
            TempWizardData.PlaneTexture = CurrentPlayerData.PlaneTexture;

            UIWizardPlaneSetUp WndWizardPlaneInit = new UIWizardPlaneSetUp(Handler, Controller, Content);
            // Stored statically so the static StepWizard can keep using this handler and
            // controller for later wizard windows.
            WizardMessageHandler = Handler;
            ActiveController = Controller;
            Windows.Push(WndWizardPlaneInit);

            InputSystem.ResetControllers();

            return WndWizardPlaneInit.GUID;
        }

        /// <summary>
        /// Shows TestAward windows with desired Award to check that it works
        /// </summary>
        public void ShowTestAward(int WhichAward)
        {
            // Ids outside 1 to 12 are ignored. The pop-up shows a progress of 1 under a fixed test
            // name.
            if (WhichAward < 1 || WhichAward > 12) return;

            AwardProgress.ShowAward(WhichAward, "Test Player",1);
        }


        /// <summary>
        /// Step wizard. The step forward(increment) to next step of the wizard menus. Or step backwards, depending on if NextStep is greater than current step or not
        /// </summary>
        /// <param name="NextStep">A value that can change the wizard to the next menu</param>
        internal static void StepWizard(int NextStep)
        {
            // StepWizard pushes new windows and never pops, so earlier wizard windows stay
            // underneath. Steps other than 1 to 6 only reset the input.
            InputSystem.ResetControllers();

            if (NextStep == 1)
            {
                UIWizardPlaneSetUp WndWizardPlaneInit = new UIWizardPlaneSetUp(WizardMessageHandler, ActiveController, Content);
                Windows.Push(WndWizardPlaneInit);
            }
          
            
            else if (NextStep == 2)
            {
                // Step 2 commits the chosen plane model and texture and saves before the play menu
                // is shown.
                CurrentPlayerData.PlaneModel = TempWizardData.PlaneModel;
                CurrentPlayerData.PlaneTexture = TempWizardData.PlaneTexture;

                SavePlayerData();

                UIPlayGameMenu WndPlayGame = new UIPlayGameMenu(WizardMessageHandler, ActiveController, Content);
                Windows.Push(WndPlayGame);
            }
            else if (NextStep == 3)
            {
                // Step 3 shows the single-player venue setup for every mode except QuickMatch and
                // JoinGame. Those two skip venue setup: NextStep becomes 4 and falls into the
                // step-4 branch below.
                if (TempWizardData.PlayGameMode != PlayGameModes.QuickMatch
                && TempWizardData.PlayGameMode != PlayGameModes.JoinGame)
                {
                    UIWizardVenueSetup Setup = new UIWizardVenueSetup(WizardMessageHandler, ActiveController, Content,
                                                UIWizardVenueSetup.VenueSetupMode.SinglePlayer);
                    Windows.Push(Setup);
                    return;
                }
                else
                    NextStep = 4;
            }


            
            // This chain is checked after the one above, so the NextStep = 4 rewrite from step 3
            // reaches the step-4 branch in the same call.
            if (NextStep == 5)
            {
                UIWizardVenueSetup Setup = new UIWizardVenueSetup(WizardMessageHandler, ActiveController, Content,
                                            UIWizardVenueSetup.VenueSetupMode.HostPublicGame);
                Windows.Push(Setup);
            }
           
            else if (NextStep == 6)
            {
                UIWizardVenueSetup Setup = new UIWizardVenueSetup(WizardMessageHandler, ActiveController, Content,
                                            UIWizardVenueSetup.VenueSetupMode.HostPrivateGame);
                Windows.Push(Setup);
            }
            else if (NextStep == 4)  // Set up and save the players data
            {
                // Any exception while reading the gamertag, such as no gamer signed in on that
                // index, falls back to the name "Player".
                try
                {
                    CurrentPlayerData.PlayerName = Gamer.SignedInGamers[ActiveController].Gamertag;
                }
                catch
                {
                    CurrentPlayerData.PlayerName = "Player";
                }

                try
                {
                    // Profile retrieval can throw, for example with no signed-in gamer or no
                    // profile access. The icon is then left null instead of ending the wizard.
                    CurrentPlayerData.GamerIcon = Gamer.SignedInGamers[ActiveController].GetProfile().GamerPicture;

                }
                catch
                {
                    CurrentPlayerData.GamerIcon = null;
                }

                CurrentPlayerData.PlaneModel = TempWizardData.PlaneModel;
                CurrentPlayerData.PlaneTexture = TempWizardData.PlaneTexture;
                SavePlayerData();
                
                // At most one start message is sent, chosen by play mode; HostGame maps to
                // StartHostPublic. WizardFinished is sent afterwards in every case, even when no
                // mode matched.
                if (TempWizardData.PlayGameMode == PlayGameModes.HostGame)
                    WizardMessageHandler(Guid.Empty, UIMessages.StartHostPublic, 0, 0);
                if (TempWizardData.PlayGameMode == PlayGameModes.JoinGame)
                    WizardMessageHandler(Guid.Empty, UIMessages.StartJoin, 0, 0);
                if (TempWizardData.PlayGameMode == PlayGameModes.QuickMatch)
                    WizardMessageHandler(Guid.Empty, UIMessages.StartQuickMatch, 0, 0);
                if (TempWizardData.PlayGameMode == PlayGameModes.SinglePlayer)
                    WizardMessageHandler(Guid.Empty, UIMessages.StartSinglePlayer, 0, 0);

                WizardMessageHandler(Guid.Empty, UIMessages.WizardFinished, 0, 0);

            }
        }

        /// <summary>
        /// Function for awarding player(s)
        /// </summary>
        /// <param name="WhichAward">The award index</param>
        /// <param name="HowMany">How many progress should be applied</param>
        /// <returns></returns>
        public bool IncrementAwardProgress(int WhichAward, int HowMany)
        {
            // Completed awards are ignored, and the method returns false for them. Progress is
            // capped at Required. With Required 10, progress 9 plus 3 gives 12, which is clamped
            // to 10 and so completes the award.
            if (!CurrentPlayerData.AwardsComplete[WhichAward])
            {
                CurrentPlayerData.AwardProgress[WhichAward] += HowMany;

                // The clamp makes the equality test below hit even when HowMany overshoots.
                if (CurrentPlayerData.AwardProgress[WhichAward] > UIAwardProgress.AwardData[WhichAward].Required)
                    CurrentPlayerData.AwardProgress[WhichAward] = UIAwardProgress.AwardData[WhichAward].Required;
                
                if (CurrentPlayerData.AwardProgress[WhichAward] == UIAwardProgress.AwardData[WhichAward].Required)
                {
                    // Won award.
                    AwardProgress.ShowAward(WhichAward, CurrentPlayerData.PlayerName, CurrentPlayerData.AwardProgress[WhichAward]);
                    CurrentPlayerData.AwardsComplete[WhichAward] = true;

                    // The first award completed becomes the favorite, because 0 means no favorite
                    // has been chosen yet.
                    if(CurrentPlayerData.FavoriteAward==0)
                    {
                        CurrentPlayerData.FavoriteAward = WhichAward;
                    }

                    // When awards 1, 2 and 3 are all complete, the recursive call adds one
                    // progress point to award 4. That call may complete award 4 and save on its
                    // own.
                    if ((CurrentPlayerData.AwardsComplete[1] && CurrentPlayerData.AwardsComplete[2] && CurrentPlayerData.AwardsComplete[3])
                        && !CurrentPlayerData.AwardsComplete[4])
                    {
                        // Awards 1 to 3 are complete, so give award 4
                        this.IncrementAwardProgress(4, 1);
                    }

                    // Player data is saved only when an award completes. Plain progress changes
                    // are left for a later save.
                    SavePlayerData();

                    return true;
                }
                else
                {
                    // Progress pop-ups appear at the first point and at every multiple of Display.
                    // With Display 5, progress 1, 5 and 10 show. Display must not be zero, or the
                    // modulo throws.
                    if ((CurrentPlayerData.AwardProgress[WhichAward] % UIAwardProgress.AwardData[WhichAward].Display) == 0 ||
                        CurrentPlayerData.AwardProgress[WhichAward] == 1)
                    {
                        // Show message.
                        AwardProgress.ShowAward(WhichAward, CurrentPlayerData.PlayerName, CurrentPlayerData.AwardProgress[WhichAward]);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The same rules as the public overload, always adding one point. It is static so windows
        /// can call it without a UISystem instance.
        /// </summary>
        internal static bool IncrementAwardProgress(int WhichAward)
        {
            if (!CurrentPlayerData.AwardsComplete[WhichAward])
            {
                CurrentPlayerData.AwardProgress[WhichAward]++;

                if (CurrentPlayerData.AwardProgress[WhichAward] > UIAwardProgress.AwardData[WhichAward].Required)
                    CurrentPlayerData.AwardProgress[WhichAward] = UIAwardProgress.AwardData[WhichAward].Required;

                if (CurrentPlayerData.AwardProgress[WhichAward] == UIAwardProgress.AwardData[WhichAward].Required)
                {
                    // Won award.
                    AwardProgress.ShowAward(WhichAward, CurrentPlayerData.PlayerName, CurrentPlayerData.AwardProgress[WhichAward]);
                    CurrentPlayerData.AwardsComplete[WhichAward] = true;

                    if (CurrentPlayerData.FavoriteAward == 0)
                    {
                        CurrentPlayerData.FavoriteAward = WhichAward;
                    }

                    if ((CurrentPlayerData.AwardsComplete[1] && CurrentPlayerData.AwardsComplete[2] && CurrentPlayerData.AwardsComplete[3])
                        && !CurrentPlayerData.AwardsComplete[4])
                    {
                        // Awards 1 to 3 are complete, so give award 4
                        IncrementAwardProgress(4);
                    }

                    SavePlayerData();

                    return true;
                }
                else
                {
                    if ((CurrentPlayerData.AwardProgress[WhichAward] % UIAwardProgress.AwardData[WhichAward].Display) == 0 ||
                        CurrentPlayerData.AwardProgress[WhichAward] == 1)
                    {
                        // Show message.
                        AwardProgress.ShowAward(WhichAward, CurrentPlayerData.PlayerName, CurrentPlayerData.AwardProgress[WhichAward]);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Save the player data
        /// </summary>
        public static void SavePlayerData()
        {
            // Skipped when the player cancelled saving or no storage device is attached.
            if (!CurrentPlayerData.SaveCancelled &&CurrentPlayerData.Device != null)
                CurrentPlayerData.Save(CurrentPlayerData.Device);
                
        }

        /// <summary>
        /// Saves first, then returns the existing HUD's GUID if one is open. Location is used only
        /// when a new HUD is created.
        /// </summary>
        public Guid OpenHUD(UIMessageHandler Handler, int Location)
        {
            SavePlayerData();
            if (HUD != null)
                return HUD.GUID;
            HUD = new UIHud(Handler, Location);
            return HUD.GUID;
        }

        public Guid OpenRaceComplete(UIMessageHandler Handler, PlayerIndex Controller, bool IsOnline, bool IsHost)
        {
            // Empties the whole window stack. An open plane-selection window or pause menu is
            // first told through its own callback that it finished, so its owner learns it closed.
            while (Windows.Count > 0)
            {
                if (Windows.Peek() is UIInGamePlaneSelect)
                {
                    Windows.Peek().Callback(Windows.Peek().GUID, UIMessages.InGamePlaneSelectionFinished, 0, 0);
                }

                if (Windows.Peek() is UIPauseMenu)
                {
                    Windows.Peek().Callback(Windows.Peek().GUID, UIMessages.PauseMenuClosed, 0, 0);
                }

                Windows.Pop();
            }

            // The timed message is dropped so it cannot draw over the results.
            CloseTimedMessageBox();
         
            if (RaceComplete != null)
                return RaceComplete.GUID;
            RaceComplete = new UIRaceComplete(Handler, Controller, IsOnline, IsHost);
            return RaceComplete.GUID;
        }

        public void CloseHUD()
        {
            // A later OpenHUD then creates a fresh HUD with the new handler and location.
            HUD = null;
        }

        /// <summary>
        /// This and the other HUDSet and HUDShow forwarders do nothing while no HUD is open.
        /// </summary>
        public void HUDSetScore(int NewScore)
        {
            if(HUD!=null)
                HUD.SetScore(NewScore);
        }

        public void HUDSetLaps(int CurrentLap, int MaxLaps)
        {
            if (HUD != null)
                HUD.SetLaps(CurrentLap,MaxLaps);
        }

        public void HUDSetBombCount(int HowMany)
        {
            if (HUD != null)
                HUD.SetBombCount(HowMany);
        }

        public void HUDSetSpeedBonus(float HowMany)
        {
            if (HUD != null)
                HUD.SetSpeedBonus(HowMany);
        }

        public void HUDSetHeightBonus(float HowMany)
        {
            if (HUD != null)
                HUD.SetHeightBonus(HowMany);
        }

        public void HUDSetOldSpiceCount(int HowMany)
        {
            if (HUD != null)
                HUD.SetOldSpiceCount(HowMany);
        }

        public void HUDSetAirSpeedMeter(int Amount, float Size)
        {
            if (HUD != null)
                HUD.SetAirSpeedMeter(Amount, Size);
        }

        public void HUDSetAltitudeMeter(int Amount, float Size)
        {
            if (HUD != null)
                HUD.SetAltitudeMeter(Amount, Size);
        }

        public void HUDSetThrottledMeter(float Size)
        {
            if (HUD != null)
                HUD.SetThrottleMeter(Size);
        }

        public void HUDSetFlaps(float Amount)
        {
            if (HUD != null)
                HUD.SetFlaps(Amount);
        }

        public void HUDSetTime(int Minutes, int Seconds, int SubSeconds)
        {
            if (HUD != null)
                HUD.SetTime(Minutes, Seconds, SubSeconds);
        }

        /// <summary>
        /// The End methods forward only while a race-complete screen is open.
        /// </summary>
        public void EndSetTimeLeft(int HowMany)
        {
            if (RaceComplete != null)
                RaceComplete.SetTimeLeft(HowMany);
        }

        public void EndSetAsHost()
        {
            if (RaceComplete != null)
                RaceComplete.SetAsHost();
        }


        public void EndCloseRaceComplete()
        {
            RaceComplete = null;
        }

        /// <summary>
        /// Shows a timed message to the screen. returns true if it actually showed this time, and false if it has been shown earlier(in this session).
        /// Keys less than 1 or greater than 24 is always shown, and doesn't get saved in the player data.
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Message"></param>
        /// <param name="TimePeriod"></param>
        /// <param name="Position"></param>
        /// <returns></returns>
        public bool ShowTimedMessage(int Key,string Title,string Message, float TimePeriod, TimedMessagePosition Position)
        {
            // Keys 1 to 24 are shown once. The flag is set before the box is built, so a first
            // call with key 3 returns true and a second returns false. Keys such as 0 or 30 always
            // show and return true.
            if (Key > 0 && Key < 25)
            {
                if (CurrentPlayerData.TimedMessageShown[Key])
                    return false;
                CurrentPlayerData.TimedMessageShown[Key] = true;
            }

            // Reuses the open box by replacing its title, text, duration and position, so the new
            // message takes over at once.
            if (TimedMessageBox == null)
            {
                TimedMessageBox = new UITimedMessageBox(Title,Message, TimePeriod, Position);
            }
            else
            {
                TimedMessageBox.ChangeMessage(Title,Message, TimePeriod, Position);
            }

            return true;
        }

        /// <summary>
        /// Internal variant with no key: it always shows and keeps no record.
        /// </summary>
        internal static void ShowTimedMessage(string Title, string Message, float TimePeriod, TimedMessagePosition Position)
        {
            if (TimedMessageBox == null)
            {
                TimedMessageBox = new UITimedMessageBox(Title,Message, TimePeriod, Position);
            }
            else
            {
                TimedMessageBox.ChangeMessage(Title,Message, TimePeriod, Position);
            }
        }

        internal static void CloseTimedMessageBox()
        {
            TimedMessageBox = null;
        }

        /// <summary>
        /// Test if a timed message has been shown or not
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public bool HasTimedMessageBeenShown(int Key)
        {
            // Keys outside 0 to 24 report false. Other keys read the player data's flag array
            // directly.
            if (Key < 0 || Key > 24)
                return false;

            return CurrentPlayerData.TimedMessageShown[Key];
        }

        /// <summary>
        /// Must run before SetLighting, GetTerrainHeightAt, IsTerrainRoadAt, LoadTerrain or
        /// Set_ShadowMap, because those call Terrain without a null check.
        /// </summary>
        public void Load3D()
        {
            Sky=new UISkyDome();
            Sky.Load();
            Terrain = new UITerrain();
            Terrain.Load();
        }

        /// <summary>
        /// Terrain is drawn before the sky dome. Either one is skipped while still null.
        /// </summary>
        public void Draw3D(ref GameTime gt, ref Matrix Projection, ref Matrix View, ref Vector3 CameraPosition, ref Vector3 CameraLookat)
        {
            if (Terrain != null)
                Terrain.Draw(ref gt, ref Projection, ref View, ref CameraPosition, ref CameraLookat);
           
            if (Sky != null)
                Sky.Draw(ref gt, ref Projection, ref View,ref CameraPosition);
        }

        public void CreateTerrain(int Which)
        {

        }

        public void SetLighting(ref Vector3 Direction, ref Vector4 lColor, ref Vector4 Ambient)
        {
            Terrain.SetLighting(ref Direction,ref lColor,ref Ambient);
        }

        public float GetTerrainHeightAt(float x, float z)
        {
            return Terrain.GetHeightAt(x, z);
        }

        public bool IsTerrainRoadAt(float x, float y)
        {
            return Terrain.IsRoad(x, y);
        }

        public void SetHUDType(Options_GameType Type)
        {
            LocationType = Type;
        }

        public void HUDSetPlayerActive(int Player, bool Active)
        {
            PlayersInGameInfo[Player].IsActive = Active;
            if(HUD!=null)
                HUD.SetPlayActive(Player, Active);
        }

        public void HUDSetPlayerScore(int Player, float Amount)
        {
            if (HUD != null)
                HUD.SetPlayerScore(Player, Amount);
         }

        /// <summary>
        /// This and the next three methods record per-player statistics only in the shared slots.
        /// The HUD is not called.
        /// </summary>
        public void HUDSetPlayerBombsDropped(int Player, int Amount)
        {
            PlayersInGameInfo[Player].BombsDropped = Amount;
        }

        public void HUDSetPlayerBombsHit(int Player, int Amount)
        {
            PlayersInGameInfo[Player].BombsHit=Amount;
        }

        public void HUDSetPlayerPickups(int Player, int Amount)
        {
            PlayersInGameInfo[Player].Pickups=Amount;
        }

        public void HUDSetPlayerCrashes(int Player, int Amount)
        {
            PlayersInGameInfo[Player].Crashes=Amount;
        }
        public void HUDShowLapCounter(bool Show)
        {
            if (HUD != null)
                HUD.ShowLapCounter(Show);
        }

        public void HUDRemovePlayer(int Player)
        {
            // Marks the slot as not playing. The HUD is not called.
            PlayersInGameInfo[Player].IsPlaying = false;
        }

        public void HUDSetStartCounter(int Step)
        {
            if (HUD != null)
                HUD.SetCounter(Step);
        }
       
        public void HUDShowTargetNotification(int ScoreAmount)
        {
            if (HUD != null)
                HUD.ShowTargetNotification(ScoreAmount);
        }

        public void HUDShowBalloonNotification(int ScoreAmount)
        {
            if (HUD != null)
                HUD.ShowBalloonNotification(ScoreAmount);
        }

        /// <summary>
        /// Fills the shared slot for this player. A null gamer icon and award 0 both fall back to
        /// the NoIcon texture.
        /// </summary>
        public void HUDAddPlayer(int Player, string Gamertag, Texture2D GamerIcon, int AwardNumber, bool LocalPlayer)
        {
            PlayersInGameInfo[Player].IsPlaying = true;
            PlayersInGameInfo[Player].IsLocalPlayer = LocalPlayer;
            PlayersInGameInfo[Player].PlayerNumber = Player;
            PlayersInGameInfo[Player].Name = Gamertag;

            if (GamerIcon == null)
                PlayersInGameInfo[Player].GamerIcon = Content.Load<Texture2D>("HUD\\NoIcon");
            else
                PlayersInGameInfo[Player].GamerIcon = GamerIcon;

            if (AwardNumber == 0)
                PlayersInGameInfo[Player].FavoriteIcon = Content.Load<Texture2D>("HUD\\NoIcon");
            else
                PlayersInGameInfo[Player].FavoriteIcon = UIAwardProgress.AwardImages[AwardNumber];




            // The HUD receives the GamerIcon argument as passed, which may be null, not the
            // fallback texture stored in the slot.
            if (HUD != null)
                HUD.AddPlayer(Player, Gamertag, GamerIcon, AwardNumber, LocalPlayer);

            // A local player's gamertag replaces the saved player name, which award pop-ups then
            // display.
            if (LocalPlayer)
            {
                CurrentPlayerData.PlayerName = Gamertag;
            }
        }

        public void LoadTerrain(int Which)
        {
            Terrain.LoadNewMap(Which);
        }

        public void Set_ShadowMap(ref Matrix shadowViewProjection, Texture2D shadowTexture)
        {
            Terrain.Set_ShadowMap(ref shadowViewProjection,shadowTexture);
        }


        /// <summary>
        /// Loads global settings from the new device, applies the music and effect volumes to the
        /// Music and Default categories, and reloads all three ranking tables.
        /// </summary>
        public void SetGlobalSettingsDevice(StorageDevice sdevice)
        {
            GlobalSettingsDevice = sdevice;
            CurrentGlobalGameData = GlobalGameData.Load(GlobalSettingsDevice);

            SoundSystem.SetVolume("Music",CurrentGlobalGameData.MusicVolume);
            SoundSystem.SetVolume("Default", CurrentGlobalGameData.SoundEffectVolume);

            RankingData[0] = WorldStatsClass.Load(0);
            RankingData[1] = WorldStatsClass.Load(1);
            RankingData[2] = WorldStatsClass.Load(2);

            // Table 0 (race times, lower is better) is marked Reversed before it is topped up and
            // sorted, so the best time comes first.
            RankingData[0].Reversed = true;

            // Loaded tables with fewer than ten entries get the same placeholder rows as in the
            // constructor, and each topped-up table is sorted.
            if (RankingData[0].Data.Count < 10)
            {
                RankingData[0].Update("High Score 1", 190);
                RankingData[0].Update("High Score 2", 200);
                RankingData[0].Update("High Score 3", 210);
                RankingData[0].Update("High Score 4", 220);
                RankingData[0].Update("High Score 5", 230);
                RankingData[0].Update("High Score 6", 240);
                RankingData[0].Update("High Score 7", 250);
                RankingData[0].Update("High Score 8", 260);
                RankingData[0].Update("High Score 9", 270);
                RankingData[0].Update("High Score 10", 280);
                RankingData[0].Sort();
            }
            if (RankingData[1].Data.Count < 10)
            {
                RankingData[1].Update("High Score 1", 3000);
                RankingData[1].Update("High Score 2", 2750);
                RankingData[1].Update("High Score 3", 2500);
                RankingData[1].Update("High Score 4", 2250);
                RankingData[1].Update("High Score 5", 2000);
                RankingData[1].Update("High Score 6", 1750);
                RankingData[1].Update("High Score 7", 1500);
                RankingData[1].Update("High Score 8", 1400);
                RankingData[1].Update("High Score 9", 1200);
                RankingData[1].Update("High Score 10", 1000);
                RankingData[1].Sort();
            }
            if (RankingData[2].Data.Count < 10)
            {
                RankingData[2].Update("High Score 1", 3000);
                RankingData[2].Update("High Score 2", 2750);
                RankingData[2].Update("High Score 3", 2500);
                RankingData[2].Update("High Score 4", 2250);
                RankingData[2].Update("High Score 5", 2000);
                RankingData[2].Update("High Score 6", 1750);
                RankingData[2].Update("High Score 7", 1500);
                RankingData[2].Update("High Score 8", 1400);
                RankingData[2].Update("High Score 9", 1200);
                RankingData[2].Update("High Score 10", 1000);
                RankingData[2].Sort();
            }
        }

        /// <summary>
        /// Gets the storage device of the players data
        /// </summary>
        /// <returns></returns>
        public StorageDevice GetPlayersDevice()
        {
            // Returns null when there is no current player data, instead of throwing.
            if (CurrentPlayerData == null)
                return null;

            return CurrentPlayerData.Device;
        }

        /// <summary>
        /// Use in UILibrary to set PlayGameMenu to display (success or fail) after quickmatch
        /// </summary>
        /// <param name="Succeeded"></param>
        public void SetQuickMatchStatus(bool Succeeded)
        {
            // The outcome goes into a static Command field on the menu class, not into any
            // particular window instance.
            if (Succeeded)
            {
                UIPlayGameMenu.Command = UIPlayGameMenu.MultiplayerCommands.QuickMatchSuccess;
            }
            else
            {
                UIPlayGameMenu.Command = UIPlayGameMenu.MultiplayerCommands.QuickMatchFail;
            }
        }

        public void SetHostGameStatus(bool Succeeded)
        {
            if (Succeeded)
            {
                // Host results go to the venue-setup class, while quick-match and join results go
                // to the play-game menu.
                UIWizardVenueSetup.Command = UIWizardVenueSetup.VenueSetupCommands.HostSuccess;
            }
            else
            {
                UIWizardVenueSetup.Command = UIWizardVenueSetup.VenueSetupCommands.HostFail;
            }
        }

        public void SetJoinStatus(bool Succeeded)
        {
            if (Succeeded)
            {
                UIPlayGameMenu.Command = UIPlayGameMenu.MultiplayerCommands.JoinSuccess;
            }
            else
            {
                UIPlayGameMenu.Command = UIPlayGameMenu.MultiplayerCommands.JoinFailed;
            }
        }

        public void SetJoinResults(AvailableNetworkSessionCollection Sessions)
        {
            // The session list is stored statically on the join class, together with the command
            // that asks it to build its entries.
            UIMultiplayerJoin.availableSessions = Sessions;
            UIMultiplayerJoin.Command = UIMultiplayerJoin.MultiplayerCommands.BuildWells;

            ErrorMessage = "Got Join Results!";
        }

        public void HUDShowTooHighNotification()
        {
            if (HUD != null)
                HUD.ShowTooHighNotification();
        }

        public void HUDShowRangeWarningNotification()
        {
            if (HUD != null)
                HUD.ShowOutOfRangeWarningNotification();
        }

        public void HUDShowLostControlNotification()
        {
            if (HUD != null)
                HUD.ShowLostControlNotification();
        }


        public void SetPlayersHighScore(string GamerTag, float RaceScore, float BalloonScore, float BombScore)
        {
            // Only positive scores are recorded, so a zero or negative result leaves a table
            // untouched. Each updated table is re-sorted, and table 0 uses its reversed order.
            if (RaceScore > 0)
            {
                RankingData[0].Update(GamerTag, RaceScore);
                RankingData[0].Sort();
            }
            if (BalloonScore > 0)
            {
                RankingData[1].Update(GamerTag, BalloonScore);
                RankingData[1].Sort();
            }
            if (BombScore > 0)
            {
                RankingData[2].Update(GamerTag, BombScore);
                RankingData[2].Sort();
            }
        }

        public float GetPlayersRaceHighScore(string GamerTag)
        {
            // These three getters delegate the lookup to the matching table: 0 race, 1 balloon, 2
            // bomb.
            return RankingData[0].GetGamertagsScore(GamerTag);
        }

        public float GetPlayersBalloonHighScore(string GamerTag)
        {
            return RankingData[1].GetGamertagsScore(GamerTag);
        }

        public float GetPlayersBombHighScore(string GamerTag)
        {
            return RankingData[2].GetGamertagsScore(GamerTag);
        }

        public void ShowAward(int WhichAward, string PlayerName)
        {
            // Shows an award as completed, with progress equal to Required, without touching the
            // player's own data. Ids outside 1 to 12 are ignored.
            if (WhichAward < 1 || WhichAward > 12) return;

            AwardProgress.ShowAward(WhichAward, PlayerName, UIAwardProgress.AwardData[WhichAward].Required);
        }

        public int GetPlayersFavoriteAward()
        {
            // Returns 0, meaning no favorite, when there is no player data.
            if (CurrentPlayerData == null)
                return 0;
            return CurrentPlayerData.FavoriteAward;
        }

        public void SetPlayersFavoriteAward(int WhichPlayer, int WhichAward)
        {
            // Award 0 maps to the NoIcon texture, and any other value indexes the award image
            // table.
            if (WhichAward == 0)
                PlayersInGameInfo[WhichPlayer].FavoriteIcon = Content.Load<Texture2D>("HUD\\NoIcon");
            else
                PlayersInGameInfo[WhichPlayer].FavoriteIcon = UIAwardProgress.AwardImages[WhichAward];

            // Any exception from the HUD update is swallowed, so the icon stored in the slot still
            // changes even if the HUD fails.
            try
            {
                if (HUD != null)
                {
                    HUD.UpdatePlayersAwardIcon(WhichPlayer, WhichAward);
                }
            }
            catch
            {
            }
        }

        public int GetPlayersDataInt(int Which)
        {
            // DataInts has five usable slots, 0 to 4. Reads outside that range return 0, and the
            // setter and incrementer ignore such indices.
            if (Which >= 0 && Which < 5)
            {
                return CurrentPlayerData.DataInts[Which];
            }
            
            return 0;
        }

        public void SetPlayersDataInt(int Which, int Data)
        {
            if (Which >= 0 && Which < 5)
            {
                CurrentPlayerData.DataInts[Which] = Data;
            }
        }

        public void IncrementPlayersDataInt(int Which)
        {
            if (Which >= 0 && Which < 5)
            {
                CurrentPlayerData.DataInts[Which]++;
            }
        }

        private void StartChangeVenueMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            // Converts the message-box answer into the in-game venue messages for the main game
            // callback. Any other message is ignored.
            if (Message == UIMessages.MB_Cancel)
            {
                MainGameCallback(Guid.Empty, UIMessages.InGameVenueSelectCanceled, 0, 0);
            }
            if (Message == UIMessages.MB_OK)
            {
                MainGameCallback(Guid.Empty, UIMessages.InGameVenueSelectComfirmed, 0, 0);
            }
        }

        public void StartInGameVenueSelect(UIMessageHandler Callback,PlayerIndex Controller)
        {
            MainGameCallback = Callback;
            ActiveController = Controller;
            // The handler is wrapped in a delegate to this instance's method, so the answer
            // reaches the callback stored just above. Only the given controller can confirm.
            OpenMessageBox(Controller,new UIMessageHandler(StartChangeVenueMessageBoxHandler), "Change Mode or Airfield", "Are you sure you want to change the mode and/or the airfield?", "Yes", "No");
        }
    }
}
