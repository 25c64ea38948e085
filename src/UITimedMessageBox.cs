/*
 * Shows a title and message in a full-width grid frame that fades in, stays for a set time, fades
 * out and then marks itself Finished. Create builds a fresh frame, label and text box, and sizes
 * the frame to the message's line count. The constructor and ChangeMessage both call Create and
 * then reset the timer and fade state. Update drives the fade-in, the hold and the fade-out in
 * that order, and returns false on every path.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
public class UITimedMessageBox: UIWindow
    {
    private UIGridFrameWindow Background=null;
    private UITextLabel TitleWindow= null;
    private UITextBox MessageWindow=null;

    /// <summary>
    /// The remaining hold time. It counts down only after the fade-in ends, and a value of zero or
    /// less never starts the fade-out.
    /// </summary>
    private Single Timer=0.0f;
    // Are we finished?
    internal Boolean Finished=false;

    public UITimedMessageBox(String Title, String Message, Single TimePeriod, TimedMessagePosition Position)
        {
        Create(Title, Message, Position);
        Timer=TimePeriod;
        FadingIn=true;
        FadingOut=false;
        FadeTimer=0.0f;
        Background.SetWindowAlpha(0.0f);
        }

    private void Create(String Title, String Message, TimedMessagePosition Position)
        {    
        // Set up.
        Background = new UIGridFrameWindow();
        // This first frame is 1280 by 400, centred at y 160. It is rebuilt below when Position is
        // Middle, Top or Bottom.
        int X=0;
        int y=0;
        int w=1280;
        int h=400;
        X=(1280 - w)/2;
        y=(720 - h)/2;
        Background.CreateNoTitle(X, y, w, h, "MessageBoxes\\Grid");
  
        // Set up the position of the message box.
        // Title window.
        TitleWindow = new UITextLabel();
        TitleWindow.SetUp(640, 0, Title, 1, Color.LightYellow);
        TitleWindow.Centered=UITextLabel.Center.LeftRight;
        Background.AddChild(TitleWindow);
        
        // Message window.
        MessageWindow = new UITextBox();
        int BoxHeight;
        // With no title, the message starts at the top of the frame instead of 55 pixels down.
        if(Title=="")
            {
            MessageWindow.Setup(128, 0, 0, 0, 1024, Message, 1, Color.White, 5, "");
            }
        else
            {
            MessageWindow.Setup(128, 55, 0, 0, 1024, Message, 1, Color.White, 5, "");
            }

        if(MessageWindow.GetNumberOfTextLines() < 2)
            {
            MessageWindow.CenterLinesAcross=true;
            }
        Background.AddChild(MessageWindow);
        
        // Position the overall message box.
        BoxHeight=65 + UISystem.GetFontHeight(1)*MessageWindow.GetNumberOfTextLines() + 20;
        if(Title == "")
            {
            TitleWindow.SetVisible(false);
            BoxHeight-= 65;
            }        
        if(Position == TimedMessagePosition.Middle)
            {            
            X=0;
            y=(720 - BoxHeight)/2;
            Background.CreateNoTitle(X, y, w, BoxHeight, "MessageBoxes\\Grid");
            }
        else if(Position == TimedMessagePosition.Top)
            {
            Background.CreateNoTitle(0, 72, w, BoxHeight, "MessageBoxes\\Grid");
            }
        else if(Position == TimedMessagePosition.Bottom)
            {
            X=0;
            y=650 - BoxHeight;
            Background.CreateNoTitle(X, y, w, BoxHeight, "MessageBoxes\\Grid");
            }
        }

    public void ChangeMessage(String Title, String Message, Single TimePeriod, TimedMessagePosition Position)
        {
        // Create builds a new Background, so the old frame and its children are replaced rather
        // than edited.
        Create(Title, Message, Position);
        Timer=TimePeriod;
        // If we are fading out, fade back in starting where you left off.
        if(FadingOut)
            {
            FadingOut=false;
            // FadeTimer is kept; the new background takes its current level at once.
            FadingIn=true;
            Background.SetWindowAlpha(FadeTimer);
            }
        else
        // If we were finished, fade in from nothing.
        if(Finished)
            {  
            FadingIn=true;
            FadingOut=false;
            FadeTimer=0.0f;
            Background.SetWindowAlpha(0.0f);
            }
        Finished=false;
        }

    public void SetMessageHandler(UIMessageHandler Handler)
        {
        Callback=Handler;
        }

    public override Boolean Update(Single TimePassed)
        {
        // If we are finished return false.
        if(Finished) return false;

        // Are we fading in?
        if(FadingIn)
            {
            // Returning early during a fade means the hold timer and base.Update wait until the
            // box is fully shown.
            FadeTimer+=TimePassed*4;
            // Finished ?
            if(FadeTimer>=1.0f)
                {
                FadeTimer=1.0f;
                FadingIn=false;
                }
        
            Background.SetWindowAlpha(FadeTimer);
            return false;
            }

        // Are we closing the message box?
        if(FadingOut)
            {
            FadeTimer-=TimePassed*4;
            // Finished ?
            if(FadeTimer<=0.0f)
                {
                FadeTimer=0.0f;
                FadingOut=false;
                Finished=true;
                }
            Background.SetWindowAlpha(FadeTimer);
            return false;
            }

        // Has the mess box run out of time?
        if(Timer>0.0f)
            {
            Timer-=TimePassed;
            // When the hold time runs out, the fade-out starts on the next Update.
            if(Timer<=0.0f)
                {
                Timer=0.0f;
                FadingOut=true;
                }
            }

        base.Update(TimePassed);
        
        return false;
        }

    public override void Draw(Single TimePassed)
        {
        // If we are finished return.
        if(Finished) return;

        UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
        Background.Draw(UISystem.DrawBatch);
        UISystem.DrawBatch.End();
        }
    }
}
