using AndroidX.Activity;
using System;

namespace TellaRa.Droid.Utils.BackButtonPressedHandler
{
    /// <summary>
    /// Back-press callback that forwards each back press to a replaceable Action.
    /// </summary>
    public class BackButtonPressedHandler : OnBackPressedCallback
    {
        /// <summary>
        /// Passing true makes the callback enabled as soon as it is created.
        /// </summary>
        public BackButtonPressedHandler(): base(true)
        {

        }

        public BackButtonPressedHandler(Action action) : this()
        {
            OnBackButtonPressed = action;
        }

        public Action OnBackButtonPressed { get; set; }

        public override void HandleOnBackPressed()
        {
            // With no action set, the back press is still consumed and nothing happens.
            OnBackButtonPressed?.Invoke();
        }
    }
}
