/*
 * Stand-in for Windows Phone's Microsoft.Xna.Framework.GamerServices (the phone's store and system
 * dialogs), which MonoGame does not have. Only the members the game calls: the game is always in
 * trial (unpaid), no system dialog is ever open, a message box is written to the console and
 * completes at once with no button chosen, and the store opens nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; private set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text);
            TaskCompletionSource<int?> box = new TaskCompletionSource<int?>(state);
            box.SetResult(null);
            if (callback != null)
                callback(box.Task);
            return box.Task;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("The store is not here: the game stays in trial.");
        }
    }
}
