using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
    /// <summary>
    /// Possible messages from the UI System
    /// </summary>
    public enum UIMessages
    {
        None,
        MB_OK,
        MB_Cancel,                                      // generic message box stuff
        ExitGameRequested,                              // Exit game
        StartGameRequested,                             // Start game (only valid at the menu)
        ExitToTitleRequested,                           // Exit to title screen (valid anywhere)
        RestartLevelRequested,                          // Restart my race (valid anywhere during race)
        PauseMenuClosed,                                // pause menu is closed
        WizardPlaneTextureSetChanged,                   // User changed the plane texture set
        WizardPlaneModelChanged,                        // User changed the model for the plane
        WizardPlaneSelectionFinished,                   // User finished the plane menu
        InGamePlaneSelectionFinished,                   // User finished the plane menu, but in game, so return there
        WizardPlaneSelectionStarted,                    // wizard just started plane selection
        WizardVenueSelectionStarted,                    // Wizard is starting the venue selection
        WizardVenueSelectionFinished,                   // The wizard finished the venue selection
        WizardGameModeSelectionStarted,                 // Wizard starting game mode selection
        WizardGameModeSelectionFinished,                // The wizard finished game mode selection
        WizardLocationChanged,                          // Wizard changed the location
        WizardLocationLevelChanged,                     // Wizard changes the level on the current location
        WizardFinished,                                 // Wizard menu has been complete
        QuickMatchStartSearch,                          // Start searching for a matching session
        QuickMatchStartGame,                            // Start the game for the session we found
        UseSystemLink,                                  // Use system link in multplayer
        UsePlayerMatch,                                 // Use player matching in MP
        HostGamePublicRequested,                        // Host: host a public game
        HostGamePrivateRequested,                       // Host: host a private game
        HostStartGame,                                  // Host: player has chosen place to play and is now ready to host
        JoinGameStart,                                  // Join Game: starting at the beginning to find sessions
        JoinGameBeginSearch,                            // Join Game: user has chosen a place, start searching
        StartSinglePlayer,                              // Tell SignIn screen to start single player game
        StartHostPublic,                                // Tell SignIn screen to start host mode - public
        StartHostPrivate,                               // Tell SignIn screen to start host mode - private
        StartQuickMatch,                                // Tell SignIn screen to start quick match
        StartJoin,                                      // Tell SignIn screen to start join game
        OptionsScreenStarted,                           // options screen from title scree has been started
        RaceEndPlayerReady,                             // tells the host that everyone is ready to continue
        OptionsScreenFinished,                          // leaving the options screen from the title
        OptionsScreenMusicOn,                           // Turn on music
        OptionsScreenMusicOff,                          // Turn off music
        OptionsScreenSoundOn,                           // turn sound on
        OptionsScreenSoundOff,                          // turn off sound
        OptionsScreenVibrateOn,                         // Turn on controller vibrate
        OptionsScreenVibrateOff,                        // turn off controller vibration
        OptionsScreenSwapSticksOn,                      // reverse sticks left to right
        OptionsScreenSwapSticksOff,                     // restore stick to normal
        OptionsScreenSwapRightYAxisOn,                  // reverse right Y axis
        OptionsScreenSwapRightYAxisOff,                 // reverse right Y axis back to normal
        OptionsScreenPilotViewOn,                       // turn on Pilot view
        OptionsScreenPilotViewOff,                      // turn off Pilot view
        OptionsScreenMusicVolumeChanged,                // music volume changed
        OptionsScreenSoundVolumeChanged,                // sound volume changed
        OptionsScreenSensitivityChanged,                // flight sensitivity changed
        OptionsEasyFlightOn,                            // easy flight turned on
        OptionsEasyFlightOff,                           // easy flight turned off
        OptionsFlapsDownOnStartOn,                      // have the flaps down on startup
        OptionsFlapsDownOnStartOff,                     // dont have the flaps down on startup
        OptionsBombViewOn,                              // cockpit view in bomb drop on
        OptionsBombViewOff,                             // cockpit view in bomb drop off
        /// <summary>
        /// Ordinal values follow declaration order, so inserting new entries in the middle
        /// renumbers every later message.
        /// </summary>
        PlayerSavedDataChanged,                         // Signal to allow player saved data to change...
        RaceCompletePlayAgain,                          // No time for intermission, go right back to pre-game
        RaceCompleteScoreSkipped,                       // Race finished and player skipped intermission
        RaceCompleteNewLocation,                        // Go to new location at end of race
        SignInFinished,                                 // Done w/ sign-in screen
        BuyMeScreenClosed,                              // Done with the buy me screen
        FavoriteAwardChanged,                           // User changed the current favorite award
        InGameVenueSelectCanceled,                      // User canceled the venue select from inside the game 
        InGameVenueSelectComfirmed                      // USer comfirmed their choice inside the game
    }

    /// <summary>
    /// WindowGUID names the sending window; Data1 and Data2 carry values specific to each message.
    /// </summary>
    public delegate void UIMessageHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2);

    /// <summary>
    /// Collects the wizard's choices; PlayGameMode uses the PlayGameModes values.
    /// </summary>
    public struct WizardData
    {
        public int PlaneModel;
        public int PlaneTexture;
        public int Location;
        public int Difficulty;
        public PlayGameModes PlayGameMode;
    }
}
