/*
 * Runs an options screen where the pad moves a marker over ten rows, steps three sliders and
 * toggles checkbox settings held in UISystem's global and player data. The constructor builds a
 * background picture with the checkmarks, marker, toggle hint and sliders as its children, then
 * reports the current player settings through Callback. Each Update first refreshes those children
 * from the shared data through UpdateControls, then handles fading, navigation, slider steps, X
 * toggles and the exit buttons. Exiting saves both data sets, fades out, pops the window from
 * UISystem.Windows, saves the player data again and sends OptionsScreenFinished.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace UILibrary
{
public class UIOptionsWindow: UIWindow 
    {
    private UIPictureWindow     Background=null;
    /// <summary>
    /// Nine checkmarks, one per toggle row: 0 music, 1 sound, 2 vibrate, 3 swap sticks, 4 swap Y, 5
    /// chase camera, 6 flaps, 7 bomb view, 8 easy flight. Sensitivity has none, so from Vibrate
    /// down the index is the Selections value minus one.
    /// </summary>
    private UIPictureWindow[]   Checkmarks = new UIPictureWindow[9];
    /// <summary>
    /// UpdateControls moves this beside the selected row on every call.
    /// </summary>
    private UIPictureWindow     Marker=null;
	/// <summary>
	/// UpdateControls shows this for every row except Sensitivity, the one row that X does not
	/// toggle.
	/// </summary>
	private UIPictureWindow		ToggleText = null;
    /// <summary>
    /// 0 is music volume, 1 is sound volume and 2 is sensitivity; each takes an amount from 0 to 1.
    /// </summary>
    private UIHorizontalSlider[] Sliders = new UIHorizontalSlider[3];

    /// <summary>
    /// Sent through Callback only once the fade-out has finished; the exit buttons set it to
    /// OptionsScreenFinished.
    /// </summary>
    private UIMessages ExitMessage=UIMessages.None;

    /// <summary>
    /// The A, B, Start, Back and X presses are read from this pad, while navigation and slider
    /// input read UISystem.ActiveController.
    /// </summary>
    private PlayerIndex      Controller=PlayerIndex.One;

    /// <summary>
    /// Rows in screen order from top to bottom. Update moves between them with ++ and --, so the
    /// order must match the marker positions in UpdateControls. MAX is one past the last row and is
    /// used only as the bound for wrapping.
    /// </summary>
    enum Selections
        {
        Music=0, Sound=1, Sensitivity=2, Vibrate=3, SwapSticks = 4, SwapY = 5, SimpleChaseCam = 6, Flaps = 7, Bombs = 8, EasyFlight = 9, MAX = 10
        }

    private Selections Selection = Selections.Music;

    public UIOptionsWindow(UIMessageHandler Handler, PlayerIndex ControllerIndex)
        {
        Controller=ControllerIndex;
        // Callback is assigned before anything else because the constructor sends messages through
        // it right away.
        Callback=Handler;  
        
        // Create the background window.                
        Background = new UIPictureWindow();
        Background.SetUp(119, 61, "Options\\Background");
        // The background starts fully transparent, and the fade-in in Update raises it to 1.
        Background.SetWindowAlpha(0.0f);

        // The first two checkmarks sit at x 259, beside the volume sliders. The other seven form a
        // column at x 150, about 43 pixels apart.
        Checkmarks[0]=new UIPictureWindow();
        Checkmarks[0].SetUp(259, 95, "Options\\Checkmark");
        Background.AddChild(Checkmarks[0]);
        Checkmarks[1]=new UIPictureWindow();
        Checkmarks[1].SetUp(259, 135, "Options\\Checkmark");
        Background.AddChild(Checkmarks[1]);
        Checkmarks[2]=new UIPictureWindow();
        Checkmarks[2].SetUp(150, 258, "Options\\Checkmark");
        Background.AddChild(Checkmarks[2]);
        Checkmarks[3]=new UIPictureWindow();
        Checkmarks[3].SetUp(150, 301, "Options\\Checkmark");
        Background.AddChild(Checkmarks[3]);
        Checkmarks[4]=new UIPictureWindow();
        Checkmarks[4].SetUp(150, 345, "Options\\Checkmark");
        Background.AddChild(Checkmarks[4]);
        Checkmarks[5]=new UIPictureWindow();
        Checkmarks[5].SetUp(150, 388, "Options\\Checkmark");
        Background.AddChild(Checkmarks[5]);
        Checkmarks[6]=new UIPictureWindow();
        Checkmarks[6].SetUp(150, 431, "Options\\Checkmark");
        Background.AddChild(Checkmarks[6]);        
        Checkmarks[7]=new UIPictureWindow();
        Checkmarks[7].SetUp(150, 475, "Options\\Checkmark");
        Background.AddChild(Checkmarks[7]);
        Checkmarks[8]=new UIPictureWindow();
        Checkmarks[8].SetUp(150, 518, "Options\\Checkmark");
        Background.AddChild(Checkmarks[8]);
    
        Marker=new UIPictureWindow();
        // This start position is replaced by UpdateControls on the first Update.
        Marker.SetUp(94, 155, "Options\\Marker");
        Background.AddChild(Marker);

		ToggleText = new UIPictureWindow();
		ToggleText.SetUp(746, 478, "Options\\ToggleText");
		Background.AddChild(ToggleText);


        // The sliders sit four pixels above the marker rows for Music, Sound and Sensitivity (102,
        // 142 and 216).
        Sliders[0]=new UIHorizontalSlider(298, 106);
        Background.AddChild(Sliders[0]);
        Sliders[1]=new UIHorizontalSlider(298, 146);
        Background.AddChild(Sliders[1]);
        Sliders[2]=new UIHorizontalSlider(298, 220);
        Background.AddChild(Sliders[2]);

        // Play the mess menu fading in and darken the screen.        
        DimBefore=true;
        // FadingIn makes Update ramp FadeTimer and the background alpha from 0 up to 1.
        FadingIn=true;
        
        UISystem.InputSystem.ResetControllers();

        // Announces the start, then sends one On or Off message for each player toggle, so the
        // handler begins in step with the stored values.
        Callback.Invoke(GUID, UIMessages.OptionsScreenStarted, 0, 0);

        // Set the current values.
        if(UISystem.CurrentPlayerData.VibrateOn)
            Callback.Invoke(GUID, UIMessages.OptionsScreenVibrateOn, 0, 0);
        else
            Callback.Invoke(GUID, UIMessages.OptionsScreenVibrateOff, 0, 0);
        if(UISystem.CurrentPlayerData.SwapSticks)
			Callback.Invoke(GUID, UIMessages.OptionsScreenSwapSticksOn, 0, 0);
		else
			Callback.Invoke(GUID, UIMessages.OptionsScreenSwapSticksOff, 0, 0);
		if (UISystem.CurrentPlayerData.SwapY)
			Callback.Invoke(GUID, UIMessages.OptionsScreenSwapRightYAxisOn, 0, 0);
		else
			Callback.Invoke(GUID, UIMessages.OptionsScreenSwapRightYAxisOff, 0, 0);
		if (UISystem.CurrentPlayerData.SimpleChaseCamera)
			Callback.Invoke(GUID, UIMessages.OptionsScreenPilotViewOn, 0, 0);
		else
			Callback.Invoke(GUID, UIMessages.OptionsScreenPilotViewOff, 0, 0);
        if (UISystem.CurrentPlayerData.EasyFly)
            Callback.Invoke(GUID, UIMessages.OptionsEasyFlightOn, 0, 0);
        else
            Callback.Invoke(GUID, UIMessages.OptionsEasyFlightOff, 0, 0);
        if (UISystem.CurrentPlayerData.ShowBombView)
            Callback.Invoke(GUID, UIMessages.OptionsBombViewOn, 0, 0);
        else
            Callback.Invoke(GUID, UIMessages.OptionsBombViewOff, 0, 0);            

        if(UISystem.CurrentPlayerData.FlapsDownOnStart)
        Callback.Invoke(GUID, UIMessages.OptionsFlapsDownOnStartOn, 0, 0);
        else
        Callback.Invoke(GUID, UIMessages.OptionsFlapsDownOnStartOff, 0, 0);

        // Sensitivity is sent in tenths as an int, so a value of 1.0 sends 10.
        Callback.Invoke(GUID, UIMessages.OptionsScreenSensitivityChanged, 
            (int)(UISystem.CurrentPlayerData.Sensitivity * 10), 0);

        Selection=Selections.Music;
        }

    // Update the cursor position and the slider states etc.
    private void UpdateControls()
        {
        // Update the shown states of the checkmarks.        
        Checkmarks[0].SetVisible(false);
        Checkmarks[1].SetVisible(false);
        Checkmarks[2].SetVisible(false);
        Checkmarks[3].SetVisible(false);
        Checkmarks[4].SetVisible(false);
        Checkmarks[5].SetVisible(false);
        Checkmarks[6].SetVisible(false);
        Checkmarks[7].SetVisible(false);
        Checkmarks[8].SetVisible(false);
        // All the checkmarks are hidden first and then shown from the data, so each one mirrors
        // its flag on every call, whatever it showed before.
        if(UISystem.CurrentGlobalGameData.MusicOn) Checkmarks[0].SetVisible(true);
        if(UISystem.CurrentGlobalGameData.SoundOn) Checkmarks[1].SetVisible(true);
        if(UISystem.CurrentPlayerData.VibrateOn) Checkmarks[2].SetVisible(true);
        if(UISystem.CurrentPlayerData.SwapSticks) Checkmarks[3].SetVisible(true);
        if(UISystem.CurrentPlayerData.SwapY) Checkmarks[4].SetVisible(true);
        if(UISystem.CurrentPlayerData.SimpleChaseCamera) Checkmarks[5].SetVisible(true);
        if(UISystem.CurrentPlayerData.FlapsDownOnStart) Checkmarks[6].SetVisible(true);
        if(UISystem.CurrentPlayerData.ShowBombView) Checkmarks[7].SetVisible(true);
        if(UISystem.CurrentPlayerData.EasyFly) Checkmarks[8].SetVisible(true);
		// The hint is made visible here and hidden again below only for Sensitivity, within the
		// same call, so it never stays hidden after the marker leaves that row.
		ToggleText.SetVisible(true);
        // Cursor position.
        if(Selection==Selections.Music) Marker.SetPosition(109, 102);
        if(Selection==Selections.Sound) Marker.SetPosition(109, 142);
        if (Selection == Selections.Sensitivity)
        {
            Marker.SetPosition(109, 216);
            ToggleText.SetVisible(false);
        }
                
        if(Selection==Selections.Vibrate) Marker.SetPosition(109, 265);

        if(Selection==Selections.SwapSticks) Marker.SetPosition(109, 308);
        if(Selection==Selections.SwapY) Marker.SetPosition(109, 352);
        if(Selection==Selections.SimpleChaseCam) Marker.SetPosition(109, 395);

        if(Selection==Selections.Flaps) Marker.SetPosition(109, 438);
        if(Selection==Selections.Bombs) Marker.SetPosition(109, 482);
        if (Selection == Selections.EasyFlight) Marker.SetPosition(109, 525);
        // Slider positions.
        Sliders[0].SetAmount(UISystem.CurrentGlobalGameData.MusicVolume/3.0f);
        Sliders[1].SetAmount(UISystem.CurrentGlobalGameData.SoundEffectVolume/3.0f);
        Sliders[2].SetAmount(UISystem.CurrentPlayerData.Sensitivity - 0.5f);
        }

    /// <summary>
    /// Returns true on every path except a sign-in change, where the window has already removed
    /// itself.
    /// </summary>
    public override Boolean Update(Single TimePassed)
        {
        // The refresh runs first, so the checkmarks and sliders follow any data changed since the
        // last frame.
        UpdateControls();

        // Are we swapping joypads?
        if(UISystem.SignInChanged)
            {
            // The flag is cleared so the change is handled only once. This path pops the window
            // without saving and without sending any exit message.
            UISystem.SignInChanged=false;
            UISystem.Windows.Pop();
            return false;
            }

        // Update the fading etc.
        if(FadingIn)
            {
            // Multiplying by 4 finishes the fade after TimePassed adds up to 0.25. At 0.016 per
            // frame that is about 16 frames.
            FadeTimer+=TimePassed*4;
            // Finished ?
            if(FadeTimer>=1.0f)
                {
                FadeTimer=1.0f;
                FadingIn=false;
                }
        
            Background.SetWindowAlpha(FadeTimer);
            }

        // Are we closing the message box?
        if(FadingOut)
            {
            // The fade-out runs at the same rate. It returns before any input below is read, so
            // the screen can't be changed while it closes.
            FadeTimer-=TimePassed*4;
            // Finished ?
            if(FadeTimer<=0.0f)
                {
                FadeTimer=0.0f;
                FadingOut=false;
                // The window is popped first, then the player data is saved, and only then is
                // ExitMessage sent to the handler.
                UISystem.Windows.Pop();            
                UISystem.SavePlayerData();
                Callback.Invoke(GUID, ExitMessage, 0, 0);
                }
            Background.SetWindowAlpha(FadeTimer);
            // Don't let the screen behind this one update etc.
            return true;
            }
    

        // Reduce the thumbstick timer.
        if(ThumbstickTimer>0.0f)
            {
            ThumbstickTimer-=TimePassed;
            // The timer is clamped to exactly zero because the stick checks below compare
            // ThumbstickTimer == 0.0f.
            if(ThumbstickTimer<0.0f) ThumbstickTimer=0.0f;
            }
    
        // What are we changing?
        if(UISystem.InputSystem.DPadDownPressed(UISystem.ActiveController) || 
               (ThumbstickTimer==0.0f && UISystem.InputSystem.GetLeftStickYPosition(UISystem.ActiveController)<-0.1f))
            {            
            if(Selection!=Selections.MAX-1)
                {
                Selection++;            
                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                ThumbstickTimer=0.25f;
                }
            else
                {   
                Selection=Selections.Music;            
                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                ThumbstickTimer=0.25f;
                }

            // The refresh runs again so the marker shows its new row on this frame, not the next.
            UpdateControls();
            }

        // What are we changing?
        if(UISystem.InputSystem.DPadUpPressed(UISystem.ActiveController) || 
               (ThumbstickTimer==0.0f && UISystem.InputSystem.GetLeftStickYPosition(UISystem.ActiveController)>0.1f))
            {            
            // Up wraps from Music to the last row, EasyFlight.
            if(Selection!=Selections.Music)
                {
                Selection--;            
                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                ThumbstickTimer=0.25f;
                }
            else
                {            

                Selection=Selections.EasyFlight;            
                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                ThumbstickTimer=0.25f;
                }

            UpdateControls();
            }

        // Are we changing something by going right?
        if(UISystem.InputSystem.DPadRightPressed(UISystem.ActiveController) || 
                (ThumbstickTimer==0.0f && UISystem.InputSystem.GetLeftStickXPosition(UISystem.ActiveController)>0.1f))
            {
            // Each step on a slider sets the timer to 0.05, so a held stick repeats five times
            // faster than row navigation. For example, music at 1.5 steps to 1.6, the slider gets
            // about 0.53, and the value times ten, cast to int, goes to the handler.
            if(Selection==Selections.Music)
                {                                            
                // Each 0.1 step is rounded to tenths, so float error never builds up and the sends
                // below get each tenth once. The guard stops the timer and callbacks at the top.
                if(UISystem.CurrentGlobalGameData.MusicVolume < 3.0f)
                    {                    
                    ThumbstickTimer=0.05f;

                    UISystem.CurrentGlobalGameData.MusicVolume = (float)Math.Round(UISystem.CurrentGlobalGameData.MusicVolume + 0.1f, 1);
                    if(UISystem.CurrentGlobalGameData.MusicVolume > 3.0f) UISystem.CurrentGlobalGameData.MusicVolume=3.0f;

                    // Update the slider.
                    Sliders[0].SetAmount(UISystem.CurrentGlobalGameData.MusicVolume/3.0f);
                    Callback.Invoke(GUID, UIMessages.OptionsScreenMusicVolumeChanged, 
                        (int)(UISystem.CurrentGlobalGameData.MusicVolume*10), 0);
                    Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                    // The new level is applied to the Music sound category at once, so the change
                    // can be heard while adjusting.
                    UISystem.SoundSystem.SetVolume("Music", UISystem.CurrentGlobalGameData.MusicVolume);
                    }
                }

            if(Selection==Selections.Sound)
                {                                            
                if(UISystem.CurrentGlobalGameData.SoundEffectVolume < 3.0f)
                    {                    
                    ThumbstickTimer=0.05f;
                    
                    // The blip is played before the new level is passed to SetVolume below, so it
                    // plays at the previous sound volume.
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    
                    UISystem.CurrentGlobalGameData.SoundEffectVolume = (float)Math.Round(UISystem.CurrentGlobalGameData.SoundEffectVolume + 0.1f, 1);
                    if(UISystem.CurrentGlobalGameData.SoundEffectVolume > 3.0f) UISystem.CurrentGlobalGameData.SoundEffectVolume=3.0f;

                    // Update the slider.
                    Sliders[1].SetAmount(UISystem.CurrentGlobalGameData.SoundEffectVolume/3.0f);
                    Callback.Invoke(GUID, UIMessages.OptionsScreenSoundVolumeChanged, 
                        (int)(UISystem.CurrentGlobalGameData.SoundEffectVolume*10), 0);
                    Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                    // The sound effect volume goes to the Default sound category.
                    UISystem.SoundSystem.SetVolume("Default", UISystem.CurrentGlobalGameData.SoundEffectVolume);
                    }
                }        

            if(Selection==Selections.Sensitivity)
                {                                            
                // The guard matches the clamp below at 1.5, so at the top nothing is re-sent,
                // as with the volumes.
                if(UISystem.CurrentPlayerData.Sensitivity < 1.5f)
                    {                    
                    ThumbstickTimer=0.05f;

                    // For example, 1.4 steps to 1.5. The guard above then blocks further steps,
                    // and the slider shows 1.0.
                    UISystem.CurrentPlayerData.Sensitivity = (float)Math.Round(UISystem.CurrentPlayerData.Sensitivity + 0.1f, 1);
                    if(UISystem.CurrentPlayerData.Sensitivity > 1.5f) 
                        UISystem.CurrentPlayerData.Sensitivity=1.5f;

                    // Update the slider.
                    Sliders[2].SetAmount(UISystem.CurrentPlayerData.Sensitivity - 0.5f);
                    Callback.Invoke(GUID, UIMessages.OptionsScreenSensitivityChanged, 
                        (int)(UISystem.CurrentPlayerData.Sensitivity*10), 0);
                    Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                    }
                }
            }

        // Are we changing something by going left?
        if(UISystem.InputSystem.DPadLeftPressed(UISystem.ActiveController) ||
             (ThumbstickTimer==0.0f && UISystem.InputSystem.GetLeftStickXPosition(UISystem.ActiveController)<-0.1f))
            {
            // Stepping left mirrors stepping right, with 0 as the floor for both volumes.
            if(Selection==Selections.Music)
                {                
                // The steps are rounded to tenths, so the value lands on zero exactly and the
                // guard stops there.
                if(UISystem.CurrentGlobalGameData.MusicVolume > 0.0f)
                    {                    
                    ThumbstickTimer=0.05f;

                    UISystem.CurrentGlobalGameData.MusicVolume = (float)Math.Round(UISystem.CurrentGlobalGameData.MusicVolume - 0.1f, 1);
                    if(UISystem.CurrentGlobalGameData.MusicVolume < 0.0f) UISystem.CurrentGlobalGameData.MusicVolume=0.0f;

                    // Update the slider.
                    if(UISystem.CurrentGlobalGameData.MusicVolume == 0.0f)
                        Sliders[0].SetAmount(0.0f);
                    else
                        Sliders[0].SetAmount(UISystem.CurrentGlobalGameData.MusicVolume/3.0f);
                    Callback.Invoke(GUID, UIMessages.OptionsScreenMusicVolumeChanged, 
                        (int)(UISystem.CurrentGlobalGameData.MusicVolume*10), 0);
                    Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                    // The lowered level is applied to the Music category straight away.
                    UISystem.SoundSystem.SetVolume("Music", UISystem.CurrentGlobalGameData.MusicVolume);
                    }
                }

            if(Selection==Selections.Sound)
                {
                
                if(UISystem.CurrentGlobalGameData.SoundEffectVolume > 0.0f)
                    {
                    ThumbstickTimer=0.05f;
                    
                    // The blip plays at the old volume here too, before SetVolume is called below.
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    
                    UISystem.CurrentGlobalGameData.SoundEffectVolume = (float)Math.Round(UISystem.CurrentGlobalGameData.SoundEffectVolume - 0.1f, 1);
                    if(UISystem.CurrentGlobalGameData.SoundEffectVolume < 0.0f) UISystem.CurrentGlobalGameData.SoundEffectVolume=0.0f;

                    // Update the slider.
                    if(UISystem.CurrentGlobalGameData.SoundEffectVolume == 0.0f)
                        Sliders[1].SetAmount(0.0f);
                    else
                        Sliders[1].SetAmount(UISystem.CurrentGlobalGameData.SoundEffectVolume/3.0f);
                    Callback.Invoke(GUID, UIMessages.OptionsScreenSoundVolumeChanged, 
                        (int)(UISystem.CurrentGlobalGameData.SoundEffectVolume*10), 0);
                    Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                    UISystem.SoundSystem.SetVolume("Default", UISystem.CurrentGlobalGameData.SoundEffectVolume);
                    }
                }

            // Sensitivity stops at 0.5. For example, 0.6 steps to 0.5 and the slider shows 0.
            if(Selection==Selections.Sensitivity)
                {                                            
                if(UISystem.CurrentPlayerData.Sensitivity > 0.5f)
                    {                    
                    ThumbstickTimer=0.05f;

                    UISystem.CurrentPlayerData.Sensitivity = (float)Math.Round(UISystem.CurrentPlayerData.Sensitivity - 0.1f, 1);
                    if(UISystem.CurrentPlayerData.Sensitivity < 0.5f) 
                        UISystem.CurrentPlayerData.Sensitivity=0.5f;

                    // Update the slider.
                    Sliders[2].SetAmount(UISystem.CurrentPlayerData.Sensitivity - 0.5f);
                    Callback.Invoke(GUID, UIMessages.OptionsScreenSensitivityChanged, 
                        (int)(UISystem.CurrentPlayerData.Sensitivity*10), 0);
                    Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                    }
                }
            }
        
        // Are we pressing buttons? Meaning we are exiting?
        if(UISystem.InputSystem.APressed(Controller) || UISystem.InputSystem.BPressed(Controller) ||
            UISystem.InputSystem.StartPressed(Controller) ||UISystem.InputSystem.BackPressed(Controller))
            {
            // The exit path also runs on frames where navigation input moved the cursor above.
            // Both settings sets are saved here, and the player data is saved again after the
            // fade. FadeTimer 1 also ends a fade-in still running, as the pause menu closes.
            UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
            FadeTimer=1.0f;
            FadingOut=true;
            // ExitMessage is sent only when the fade-out ends in a later Update, after the window
            // has popped.
            ExitMessage=UIMessages.OptionsScreenFinished;
            UISystem.CurrentGlobalGameData.Save(UISystem.GlobalSettingsDevice);
            // The global settings are saved to UISystem.GlobalSettingsDevice, and the player data
            // to its own Device.
            UISystem.CurrentPlayerData.Save(UISystem.CurrentPlayerData.Device);
            }

        // Are we changing something by pressing the x key?
        if(UISystem.InputSystem.XPressed(Controller))
            {                        
            // The click plays for any row, including Sensitivity, where nothing toggles.
            UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
            if(Selection==Selections.Music)
                {
                // Each toggle flips its flag, sends the matching On or Off message, then sends
                // PlayerSavedDataChanged. Music and Sound change the global data, and the rest
                // change the player data.
                UISystem.CurrentGlobalGameData.MusicOn=!UISystem.CurrentGlobalGameData.MusicOn;

                if(UISystem.CurrentGlobalGameData.MusicOn) Callback.Invoke(GUID, UIMessages.OptionsScreenMusicOn, 0, 0);
                else Callback.Invoke(GUID, UIMessages.OptionsScreenMusicOff, 0, 0);
                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                }
            
            if(Selection==Selections.Sound)
                {
                UISystem.CurrentGlobalGameData.SoundOn=!UISystem.CurrentGlobalGameData.SoundOn;
                
                if(UISystem.CurrentGlobalGameData.SoundOn) Callback.Invoke(GUID, UIMessages.OptionsScreenSoundOn, 0, 0);
                else Callback.Invoke(GUID, UIMessages.OptionsScreenSoundOff, 0, 0);
                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                }

            if(Selection==Selections.Vibrate)
                {
                UISystem.CurrentPlayerData.VibrateOn=!UISystem.CurrentPlayerData.VibrateOn;

                if(UISystem.CurrentPlayerData.VibrateOn) 
                    {
                    // Switching vibration on also starts auto-vibrate on Controller, while
                    // switching it off only sends the message.
                    UISystem.InputSystem.StartAutoVibrate(Controller);
                    Callback.Invoke(GUID, UIMessages.OptionsScreenVibrateOn, 0, 0);
                    }
                else Callback.Invoke(GUID, UIMessages.OptionsScreenVibrateOff, 0, 0);

                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                }                

            if(Selection==Selections.SwapSticks)
                {
                UISystem.CurrentPlayerData.SwapSticks=!UISystem.CurrentPlayerData.SwapSticks;

                if(UISystem.CurrentPlayerData.SwapSticks) Callback.Invoke(GUID, UIMessages.OptionsScreenSwapSticksOn, 0, 0);
                else Callback.Invoke(GUID, UIMessages.OptionsScreenSwapSticksOff, 0, 0);
                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                }

            if(Selection==Selections.SwapY)
                {
                UISystem.CurrentPlayerData.SwapY=!UISystem.CurrentPlayerData.SwapY;
                if(UISystem.CurrentPlayerData.SwapY) Callback.Invoke(GUID, UIMessages.OptionsScreenSwapRightYAxisOn, 0, 0);
                else Callback.Invoke(GUID, UIMessages.OptionsScreenSwapRightYAxisOff, 0, 0);
                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                }

            if(Selection==Selections.SimpleChaseCam)
                {
                UISystem.CurrentPlayerData.SimpleChaseCamera=!UISystem.CurrentPlayerData.SimpleChaseCamera;

                if(UISystem.CurrentPlayerData.SimpleChaseCamera) Callback.Invoke(GUID, UIMessages.OptionsScreenPilotViewOn, 0, 0);
                else Callback.Invoke(GUID, UIMessages.OptionsScreenPilotViewOff, 0, 0);
                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                }

            if(Selection==Selections.Flaps)
                {
                  UISystem.CurrentPlayerData.FlapsDownOnStart=! UISystem.CurrentPlayerData.FlapsDownOnStart;
                
                if(UISystem.CurrentPlayerData.FlapsDownOnStart) Callback.Invoke(GUID, UIMessages.OptionsFlapsDownOnStartOn, 0, 0);
                else Callback.Invoke(GUID, UIMessages.OptionsFlapsDownOnStartOff, 0, 0);
                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
                }

            if (Selection == Selections.Bombs)
            {
                UISystem.CurrentPlayerData.ShowBombView = !UISystem.CurrentPlayerData.ShowBombView;
                if (UISystem.CurrentPlayerData.ShowBombView) Callback.Invoke(GUID, UIMessages.OptionsBombViewOn, 0, 0);
                else Callback.Invoke(GUID, UIMessages.OptionsBombViewOff, 0, 0);
                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
            }

            if (Selection == Selections.EasyFlight)
            {
                UISystem.CurrentPlayerData.EasyFly=!UISystem.CurrentPlayerData.EasyFly;
                if (UISystem.CurrentPlayerData.EasyFly) Callback.Invoke(GUID, UIMessages.OptionsEasyFlightOn, 0, 0);
                else Callback.Invoke(GUID, UIMessages.OptionsEasyFlightOff, 0, 0);
                Callback.Invoke(GUID, UIMessages.PlayerSavedDataChanged, 0, 0);
            }

            // The refresh runs so the flipped checkmark shows on this frame.
            UpdateControls();
            }
            

        // Update the controls.
        Sliders[0].Update(TimePassed);
        Sliders[1].Update(TimePassed);
        Sliders[2].Update(TimePassed);
    
        return true;
        }

    public override void Draw(Single TimePassed)
        {    
        // Only Background is drawn here. The checkmarks, marker, toggle hint and sliders were
        // added to it as children. SaveState restores the device state when the batch ends.
        UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
        Background.Draw(UISystem.DrawBatch);
        UISystem.DrawBatch.End();    
        }
    }
}
