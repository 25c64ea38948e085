using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
    /// <summary>
    /// The join games window shown when the player attempts to enter either a network or LAN game.
    /// </summary>
    public class UIMultiplayerJoin : UIWindow
    {
        #region Private Variables
		/// <summary>
		/// Input is read only from this pad for B, Back, Y and A, while D-pad and stick scrolling
		/// accept any controller.
		/// </summary>
		private PlayerIndex Controller = PlayerIndex.One;
		private UIPictureWindow Background = null;
		private ContentManager Content = null;
		private int CurrentSelection = 0;
		/// <summary>
		/// Counts down in seconds once the searching box is up; when it reaches zero the search
		/// itself is triggered.
		/// </summary>
		private float SearchBoxTimer = 0;

        private UIPictureWindow MoreUp, MoreDown;
        private UIPictureWindow Well1, Well2, Well3, Well4;
        private UITextLabel Name1, Name2, Name3, Name4;
        private UITextLabel Players1, Players2, Players3, Players4;
        private UITextLabel VoicePlayers1, VoicePlayers2, VoicePlayers3, VoicePlayers4;
        private UIPictureWindow GameType1, GameType2, GameType3, GameType4;
        private UIPictureWindow GameMap1, GameMap2, GameMap3, GameMap4;
        /// <summary>
        /// Scroll repeat delay in seconds for the left stick, set to 0.25 after each move so a held
        /// stick steps once per quarter second.
        /// </summary>
        private float Timer;
        /// <summary>
        /// Index into availableSessions of the session shown in the first well; the visible wells
        /// cover TopSelection to TopSelection + 3.
        /// </summary>
        private int TopSelection;
		#endregion
		#region Public Variables
        public enum MultiplayerCommands
        {
            None = 0,
            BuildWells = 1,
            TriggerSearchingBox = 2,
            TriggerSearch = 3,
            SearchWait = 4,
        }
        /// <summary>
        /// Absolute index into availableSessions, computed as TopSelection + CurrentSelection when
        /// A is pressed.
        /// </summary>
        public static int SessionToJoin = 0;
        /// <summary>
        /// Static so the game's search code can see and reset it; while true, Update only waits for
        /// Command to become BuildWells.
        /// </summary>
        public static bool Searching = true;
        public static AvailableNetworkSessionCollection availableSessions = null;
        /// <summary>
        /// Shared state machine between this window and the game: TriggerSearchingBox shows the
        /// box, SearchWait holds during the one second delay, TriggerSearch starts the search, and
        /// BuildWells is expected from outside once results arrive.
        /// </summary>
        public static MultiplayerCommands Command = MultiplayerCommands.None;
		#endregion
		/// <summary>
		/// Create the Join Games Window
		/// </summary>
		/// <param name="Handler">The Callback function</param>
		/// <param name="ActiveController">The primary controller</param>
		/// <param name="cm">The ContentManager to load from</param>
		/// <example>This sample shows the creation of a join games window.
		/// <code>
        /// JGW = new UIMultiplayerJoin(new UIMessageHandler(MultiplayerJoinHandler), (PlayerIndex)Data1, GameSystem.ContentManager);
		/// UISystem.Windows.Push(JGW);
        /// </code>
		/// </example>
		/// <remarks>This window shows how to build the window up using XML, and then adjust its components after the fact.  We also show how to
		/// run a search for games and add those games to the interface as active wells.  This is a very useful UI element.</remarks>
		public UIMultiplayerJoin(UIMessageHandler Handler, PlayerIndex ActiveController, ContentManager cm)
		{
			Controller = ActiveController;
			Callback = Handler;
			Content = cm;

			//Load the background
            Background = new UIPictureWindow();
            Background.SetUp(0, 0, cm.Load<Texture2D>("Multiplayer\\Background"));

            Well1 = new UIPictureWindow();
            Well2 = new UIPictureWindow();
            Well3 = new UIPictureWindow();
            Well4 = new UIPictureWindow();

            Well1.SetUp(130, 128, "Multiplayer\\Well", "Multiplayer\\WellSelected");
            Well2.SetUp(130, 250, "Multiplayer\\Well", "Multiplayer\\WellSelected");
            Well3.SetUp(130, 372, "Multiplayer\\Well", "Multiplayer\\WellSelected");
            Well4.SetUp(130, 494, "Multiplayer\\Well", "Multiplayer\\WellSelected");
            
            Players1 = new UITextLabel();
            Players2 = new UITextLabel();
            Players3 = new UITextLabel();
            Players4 = new UITextLabel();

            GameType1 = new UIPictureWindow();
            GameType2 = new UIPictureWindow();
            GameType3 = new UIPictureWindow();
            GameType4 = new UIPictureWindow();

            // The placeholder text and icons are overwritten by CreateWell before a well is ever
            // made visible.
            Players1.SetUp(435, 6, "Players: 20/20", 4, Color.Yellow);
            Players2.SetUp(435, 6, "Players: 20/20", 4, Color.Yellow);
            Players3.SetUp(435, 6, "Players: 20/20", 4, Color.Yellow);
            Players4.SetUp(435, 6, "Players: 20/20", 4, Color.Yellow);

            GameType1.SetUp(815, 11, "Multiplayer\\FreeFlight");
            GameType2.SetUp(815, 11, "Multiplayer\\FreeFlight");
            GameType3.SetUp(815, 11, "Multiplayer\\FreeFlight");
            GameType4.SetUp(815, 11, "Multiplayer\\FreeFlight");

            GameMap1 = new UIPictureWindow();
            GameMap2 = new UIPictureWindow();
            GameMap3 = new UIPictureWindow();
            GameMap4 = new UIPictureWindow();

            GameMap1.SetUp(909, 11, "Multiplayer\\Course1");
            GameMap2.SetUp(909, 11, "Multiplayer\\Course1");
            GameMap3.SetUp(909, 11, "Multiplayer\\Course1");
            GameMap4.SetUp(909, 11, "Multiplayer\\Course1");
            
            Name1 = new UITextLabel();
            Name1.SetUp(38, 15, "Name", 4, Color.White);
            Name2 = new UITextLabel();
            Name2.SetUp(38, 15, "Name", 4, Color.White);
            Name3 = new UITextLabel();
            Name3.SetUp(38, 15, "Name", 4, Color.White);
            Name4 = new UITextLabel();
            Name4.SetUp(38, 15, "Name", 4, Color.White);



            VoicePlayers1 = new UITextLabel();
            VoicePlayers1.SetUp(38, 60, "Round", 4, Color.White);
            VoicePlayers2 = new UITextLabel();
            VoicePlayers2.SetUp(38, 60, "Round", 4, Color.White);
            VoicePlayers3 = new UITextLabel();
            VoicePlayers3.SetUp(38, 60, "Round", 4, Color.White);
            VoicePlayers4 = new UITextLabel();
            VoicePlayers4.SetUp(38, 60, "Round", 4, Color.White);

            Well1.AddChild(Name1);
            Well1.AddChild(Players1);
            Well1.AddChild(GameType1);
            Well1.AddChild(GameMap1);
            Well1.AddChild(VoicePlayers1);

            Well2.AddChild(Name2);
            Well2.AddChild(Players2);
            Well2.AddChild(GameType2);
            Well2.AddChild(GameMap2);
            Well2.AddChild(VoicePlayers2);

            Well3.AddChild(Name3);
            Well3.AddChild(Players3);
            Well3.AddChild(GameType3);
            Well3.AddChild(GameMap3);
            Well3.AddChild(VoicePlayers3);

            Well4.AddChild(Name4);
            Well4.AddChild(Players4);
            Well4.AddChild(GameType4);
            Well4.AddChild(GameMap4);
            Well4.AddChild(VoicePlayers4);

            Background.AddChild(Well1);
            Background.AddChild(Well2);
            Background.AddChild(Well3);
            Background.AddChild(Well4);

            MoreUp = new UIPictureWindow();
            MoreUp.SetUp(317, 98, "Multiplayer\\MoreUp");
            Background.AddChild(MoreUp);
            MoreDown = new UIPictureWindow();
            MoreDown.SetUp(317, 617, "Multiplayer\\MoreDown");
            Background.AddChild(MoreDown);

            // Every well and scroll arrow starts hidden, so nothing from the placeholder setup
            // shows before a search completes.
            Timer = 0.0f;
            Well1.SetVisible(false);
            Well2.SetVisible(false);
            Well3.SetVisible(false);
            Well4.SetVisible(false);
            MoreDown.SetVisible(false);
            MoreUp.SetVisible(false);

            // Reset the shared statics, since an earlier instance of this window may have left
            // them set.
            SessionToJoin = 0;
            Searching = false;
            availableSessions = null;
            // The first Update call opens the searching box.
            Command = MultiplayerCommands.TriggerSearchingBox;
		}

        /// <summary>
        /// A default callback function for message boxes
        /// </summary>
        /// <param name="WindowGUID">Who activated us</param>
        /// <param name="Message">The Message</param>
        /// <param name="Data1">Additional Data</param>
        /// <param name="Data2">Additional Data</param>
        public void DefaultMessageBoxHandler(System.Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
        }

        /// <summary>
        /// Builds the join confirmation message box.
        /// </summary>
        /// <param name="WindowGUID">The window that called the function</param>
        /// <param name="Message">The message to create</param>
        /// <param name="Data1">An integer parameter value</param>
        /// <param name="Data2">An integer parameter valye</param>
        public void JoinBoxHandler(System.Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            // Both answers in the no-sessions box end the current search; OK searches again, any
            // other answer closes the join screen.
            Searching = false;

            if (Message == UIMessages.MB_OK)
                Command = MultiplayerCommands.TriggerSearchingBox;
            else
                UIPlayGameMenu.Command = UIPlayGameMenu.MultiplayerCommands.JoinClose;

        }

        /// <summary>
        /// Fills the well data with Network Games
        /// </summary>
        private void FillWells()
        {
            // Hide everything first so that wells past the end of a shorter list do not keep stale
            // data from an earlier fill.
            Well1.SetVisible(false);
            Well2.SetVisible(false);
            Well3.SetVisible(false);
            Well4.SetVisible(false);
            MoreDown.SetVisible(false);
            MoreUp.SetVisible(false);

            // With no sessions, all wells stay hidden.
            if (availableSessions != null && availableSessions.Count != 0)
            {
                if (TopSelection > 0)
                    MoreUp.SetVisible(true);

                // The down arrow shows when at least one session lies past the fourth well, e.g.
                // TopSelection 2 with 7 sessions gives 6 < 7.
                if (TopSelection + 4 < availableSessions.Count)
                    MoreDown.SetVisible(true);

                // The first well needs no count check, because TopSelection stays below Count
                // while Count is nonzero.
                CreateWell(availableSessions[TopSelection], Well1, Name1, Players1, VoicePlayers1, GameType1, GameMap1);

                if (availableSessions.Count > TopSelection + 1)
                    CreateWell(availableSessions[TopSelection + 1], Well2, Name2, Players2, VoicePlayers2, GameType2, GameMap2);

                if (availableSessions.Count > TopSelection + 2)
                    CreateWell(availableSessions[TopSelection + 2], Well3, Name3, Players3, VoicePlayers3, GameType3, GameMap3);

                if (availableSessions.Count > TopSelection + 3)
                    CreateWell(availableSessions[TopSelection + 3], Well4, Name4, Players4, VoicePlayers4, GameType4, GameMap4);
            }
        }
        
        /// <summary>
        /// Generates a Well from the Available networked game data.
        /// </summary>
        /// <param name="Session">The Network Session</param>
        /// <param name="Well">The UIWell object to populate.</param>
        /// <param name="Name">The well name display</param>
        /// <param name="Players">The well player count display</param>
        /// <param name="Voice">The well voice count display</param>
        /// <param name="GameType">The Gametype icon</param>
        /// <param name="Map">The map icon</param>
        /// <remarks>Sessions are the actual online games, a well is just a UI element for displaying that
        /// game.  This function takes an AvailableNetwokSession and populates a well to properly reflect
        /// the network game data.</remarks>
        private void CreateWell(AvailableNetworkSession Session, UIPictureWindow Well, UITextLabel Name, UITextLabel Players, UITextLabel Voice, 
            UIPictureWindow GameType, UIPictureWindow Map)
        {
            // Capacity is current gamers plus open public and private slots, e.g. 3 in the game, 4
            // public and 1 private open gives "Players: 3 of 8".
            int TotalPlayers = Session.CurrentGamerCount + Session.OpenPublicGamerSlots + Session.OpenPrivateGamerSlots;
            Name.SetText(Session.HostGamertag);
            Players.SetText("Players: " + Session.CurrentGamerCount.ToString() + " of " + TotalPlayers.ToString());
            
            // Game Type
            if (Session.SessionProperties[(int)SessionProperty.Mode] == (int)Options_GameType.FreeFlight)
                GameType.SetUp(815, 11, "Multiplayer\\FreeFlight");
            // These are independent ifs, so an unmatched value leaves the well's previous icon in
            // place.
            if (Session.SessionProperties[(int)SessionProperty.Mode] == (int)Options_GameType.Race)
                GameType.SetUp(815, 11, "Multiplayer\\Race");
            if (Session.SessionProperties[(int)SessionProperty.Mode] == (int)Options_GameType.Pickups)
                GameType.SetUp(815, 11, "Multiplayer\\BalloonPop");
            if (Session.SessionProperties[(int)SessionProperty.Mode] == (int)Options_GameType.BombDrop)
                GameType.SetUp(815, 11, "Multiplayer\\BombDrop");

            // Map
            if (Session.SessionProperties[(int)SessionProperty.Map] == (int)Options_Map.LongIsland)
                Map.SetUp(909, 11, "Multiplayer\\Course1");
            // An unmatched map value also leaves the previous map icon in place.
            if (Session.SessionProperties[(int)SessionProperty.Map] == (int)Options_Map.CoastalAK)
                Map.SetUp(909, 11, "Multiplayer\\Course2");
            if (Session.SessionProperties[(int)SessionProperty.Map] == (int)Options_Map.SouthKorea)
                Map.SetUp(909, 11, "Multiplayer\\Course3");
            if (Session.SessionProperties[(int)SessionProperty.Map] == (int)Options_Map.NorthKorea)
                Map.SetUp(909, 11, "Multiplayer\\Course4");
            if (Session.SessionProperties[(int)SessionProperty.Map] == (int)Options_Map.Suburbs)
                Map.SetUp(909, 11, "Multiplayer\\Course5");
            
            // Voice
            Voice.SetText("Voice Players: " + Session.SessionProperties[(int)SessionProperty.VoiceChat].ToString());
            
            // Only wells backed by a session become visible.
            Well.SetVisible(true);
        }

        /// <summary>
        /// Updates the currently selected well based on the CurrentSelection Counter.
        /// </summary>
        private void UpdateWells()
        {
            Well1.ShowSecondImage = false;
            Well2.ShowSecondImage = false;
            Well3.ShowSecondImage = false;
            Well4.ShowSecondImage = false;

            // Highlights the well at CurrentSelection, which is an offset 0 to 3 within the
            // visible page.
            if (CurrentSelection == 0) Well1.ShowSecondImage = true;
            if (CurrentSelection == 1) Well2.ShowSecondImage = true;
            if (CurrentSelection == 2) Well3.ShowSecondImage = true;
            if (CurrentSelection == 3) Well4.ShowSecondImage = true;
        }
        #region Update and Draw

        /// <summary>
        /// Update the join window
        /// </summary>
        /// <param name="TimePassed">The amount of time passed since the last update</param>
        /// <returns>A boolean whether we are still active and should be updated ever loop or not</returns>
		public override bool Update(float TimePassed)
		{
			//The little timer that allows for a slight delay of user input so they dont' blast through
			//the interface too quickly.
            if (SearchBoxTimer > 0)
            {
                // While the delay runs, all other input and commands are skipped.
                SearchBoxTimer -= TimePassed;
                if (SearchBoxTimer <= 0)
                {
                    Command = MultiplayerCommands.TriggerSearch;
                    SearchBoxTimer = 0;
                }
                return true;
            }

			//React to the window commands
            if (Command == MultiplayerCommands.TriggerSearchingBox)
            {
                //Sanity Check first
                if (UISystem.SignInChanged)
                {
                    UISystem.SignInChanged = false;
                    UISystem.Windows.Pop();
                    return false;
                }

                //Restore the graphic back to normal to remove the game names/background box.
                Background.SetPicture(Content.Load<Texture2D>("Multiplayer\\Background"));

                //hide all interface elements
                Well1.SetVisible(false);
                Well2.SetVisible(false);
                Well3.SetVisible(false);
                Well4.SetVisible(false);
                MoreDown.SetVisible(false);
                MoreUp.SetVisible(false);

                //Create the message box.
                UISystem.ShowTimedMessage("Join Game:", "Searching for games to join...", 500.0f, TimedMessagePosition.Middle);

                //Set up so we wait for XBox to get the game data back, then populate the interface again
                Command = MultiplayerCommands.SearchWait;
                // One second before TriggerSearch, which leaves time for the timed message box to
                // appear first.
                SearchBoxTimer = 1;
            }
            else if (Searching)
            {
                //Sanity Check first
                if (UISystem.SignInChanged)
                {
                    UISystem.SignInChanged = false;
                    UISystem.Windows.Pop();
                    return false;
                }

                // The search result is expected to set Command to BuildWells; until then this
                // branch does nothing.
                if (Command == MultiplayerCommands.BuildWells)
                {
                    Searching = false;
                    Command = MultiplayerCommands.None;
                    // Searching and Command are cleared before the empty check, so the message box
                    // handler starts from an idle state.
                    UISystem.CloseTimedMessageBox();

                    //Sanity check that we actually have some wells to trigger.  Otherwise, stop bouncing back and forth between
                    //this window and the message window
                    if (availableSessions == null || availableSessions.Count == 0)
                    {
                        // Without this box, an empty result would go straight back into another
                        // search and loop between this window and the searching message.
                        UIMessageBox mb = new UIMessageBox("Join:", "No online sessions were found.", "Try Again", "Cancel", new UIMessageHandler(JoinBoxHandler));
                        UISystem.Windows.Push(mb);
                        return true;
                    }

                    // A new result list always starts at the top page with the first well
                    // selected.
                    TopSelection = 0;
                    CurrentSelection = 0;

                    FillWells();

                    //Bring the game names box back up (shown above)
                    Background.SetPicture(Content.Load<Texture2D>("Multiplayer\\JoinBackground"));

                }
            }
            else
            {
                // TriggerSearch is handled here because Searching is false at this point, after
                // the searching box delay ends.
                switch (Command)
                {
                    case MultiplayerCommands.TriggerSearch:

                        //Sanity Check first
                        if (UISystem.SignInChanged)
                        {
                            UISystem.SignInChanged = false;
                            UISystem.Windows.Pop();
                            return false;
                        }

                        SessionToJoin = 0;
                        Searching = true;
                        availableSessions = null;
                        Command = MultiplayerCommands.None;
                        //This tells the game to refresh the session pool and go get game data back from the XBox
                        Callback(GUID, UIMessages.JoinGameBeginSearch, 0, 0);
                        return true;
                }

                // Back Button or B Button pressed
                if (UISystem.InputSystem.BPressed(Controller) || UISystem.InputSystem.BackPressed(Controller))
                {
                    UIPlayGameMenu.Command = UIPlayGameMenu.MultiplayerCommands.JoinClose;
                    return false;
                }

                if (UISystem.InputSystem.YPressed(Controller))
                {
                    Command = MultiplayerCommands.TriggerSearchingBox;
                    // A new search clears the list; returning false skips UpdateWells for this
                    // frame.
                    return false;
                }

                //Sanity Check first
                if (UISystem.SignInChanged)
                {
                    UISystem.SignInChanged = false;
                    UISystem.Windows.Pop();
                    return false;
                }
                
                // A Button
                if (UISystem.InputSystem.APressed(Controller))
                {
                    UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                    // The absolute index of the highlighted session; the caller uses it to pick
                    // the entry from availableSessions.
                    SessionToJoin = TopSelection + CurrentSelection;
                    Callback(GUID, UIMessages.JoinGameStart, SessionToJoin, 0);
                    UISystem.ShowTimedMessage("Join Game", "Attempting to connect to the selected online game.", (5 * 1000), TimedMessagePosition.Middle);
                    UIPlayGameMenu.Joining = true;
                    return false;
                }
                
                // Scrolling only happens when results exist, which keeps TopSelection and
                // CurrentSelection inside the list.
                if (availableSessions != null && availableSessions.Count > 0)
                {
                    // DPad Up
                    if (UISystem.InputSystem.HasDPadUpBeenPressedOnAnyController())
                    {
                        // At the top well, moving up scrolls the page instead of the highlight,
                        // and stops at the first session.
                        if (CurrentSelection == 0)
                        {
                            if (TopSelection != 0)
                            {
                                TopSelection--;
                                FillWells();
                                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                                Timer = (250.0f / 1000.0f);
                            }
                            return true;
                        }
                        
                        CurrentSelection--;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        Timer = (250.0f / 1000.0f);
                    }

                    // DPad Down
                    if (UISystem.InputSystem.HasDPadDownBeenPressedOnAnyController())
                    {
                        // At the bottom well, moving down scrolls only when a session exists below
                        // the page.
                        if (CurrentSelection == 3)
                        {
                            if (TopSelection + 4 < availableSessions.Count)
                            {
                                TopSelection++;
                                FillWells();
                                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                                Timer = (250.0f / 1000.0f);
                            }
                            return true;
                        }

                        CurrentSelection++;

                        //If our selection is too high, adjust it down
                        if (TopSelection + CurrentSelection >= availableSessions.Count)
                            CurrentSelection--;
                        else
                        {
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            Timer = (250.0f / 1000.0f);
                        }

                        Timer = (250.0f / 1000.0f);
                    }

                    // The stick only repeats once the delay has run out; the D-pad above ignores
                    // the delay because it reports single presses.
                    if (Timer > 0)
                    {
                        Timer -= TimePassed;
                        if (Timer < 0)
                            Timer = 0;
                    }
                    else
                    {
                        // Left Joystick Up
                        if (UISystem.InputSystem.IsLeftJoystickUpBeenPressedOnAnyController())
                        {
                            if (CurrentSelection == 0)
                            {
                                if (TopSelection != 0)
                                {
                                    TopSelection--;
                                    FillWells();
                                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                                    Timer = (250.0f / 1000.0f);
                                }
                                return true;
                            }

                            CurrentSelection--;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            Timer = (250.0f / 1000.0f);
                        }

                        // Left Joystick Down
                        if (UISystem.InputSystem.IsLeftJoystickDownBeenPressedOnAnyController())
                        {
                            if (CurrentSelection == 3)
                            {
                                if (TopSelection + 4 < availableSessions.Count)
                                {
                                    TopSelection++;
                                    FillWells();
                                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                                    Timer = (250.0f / 1000.0f);
                                }
                                return true;
                            }

                            CurrentSelection++;

                            //If we are too high, adjust
                            if (TopSelection + CurrentSelection >= availableSessions.Count)
                                CurrentSelection--;
                            else
                            {
                                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                                Timer = (250.0f / 1000.0f);
                            }

                            Timer = (250.0f / 1000.0f);
                        }
                    }
                }

                // Redraw the highlight after any selection change on this frame.
                UpdateWells();
            }

			return true;
		}

        /// <summary>
        /// Draw the join window
        /// </summary>
        /// <param name="TimePassed">The amount of time passed since the last update</param>
		public override void Draw(float TimePassed)
		{	
			//Make sure our pointer are set up to draw to the back buffer 
			UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			// Drawing errors are swallowed so that End still runs and the batch is not left open.
			try
			{
				//Draw the background first
				Background.Draw(UISystem.DrawBatch);
			}
			catch
			{
			}
			UISystem.DrawBatch.End();
		}
		#endregion
    }
}
