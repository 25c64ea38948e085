/*
 * Runs a one-shot sign-in: the first Update opens the platform sign-in panel for one player with
 * local profiles allowed, and the next Update removes this window from the stack and reports
 * through the callback whether a gamer is now signed in on the chosen controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace UILibrary
{
    public class UISignIn : UIWindow
    {
        private PlayerIndex Controller = PlayerIndex.One;
        private bool SignedIn = false;
        public UISignIn(UIMessageHandler Handler, PlayerIndex ControllerIndex)
        {
            Controller = ControllerIndex;
            Callback = Handler;
            SignedIn = false;
        }

        internal override void Draw(SpriteBatch Batch)
        {
        }

        public override bool Update(float TimePassed)
        {
            if (SignedIn == false)
            {
                // If opening the panel throws, SignedIn stays false, so the next Update tries
                // again.
                try
                {
                    Guide.ShowSignIn(1, false);
                    SignedIn = true;
                    return true;
                }
                catch
                {
                }
            }

            if (SignedIn == true)
            {
                // IS goes out as Data1 of SignInFinished: 1 when a gamer is found, 0 when none is
                // or the lookup throws.
                int IS = 1;
                UISystem.Windows.Pop();

                try
                {
                    if (Gamer.SignedInGamers[Controller] == null)
                    {
                        IS = 0;
                    }
                }
                catch
                {
                    IS = 0;
                }

                Callback(GUID, UIMessages.SignInFinished, IS, 0);
            }

            return false;
        }
    }
}
