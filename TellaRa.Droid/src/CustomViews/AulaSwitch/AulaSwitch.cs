using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.Widget;

namespace TellaRa.Droid.CustomViews.AulaSwitch
{
    /// <summary>
    /// The app's switch: a state can be set from code without running the handler that reacts to
    /// the user's own toggles.
    /// </summary>
    public class AulaSwitch : SwitchCompat
    {
        public AulaSwitch(Context context) : base(context)
        {
        }

        public AulaSwitch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetCheckedWithoutInvokingCheckedChangedHandler(bool isChecked, EventHandler<CompoundButton.CheckedChangeEventArgs> handler)
        {
            CheckedChange -= handler;
            Checked = isChecked;
            CheckedChange += handler;
        }
    }
}
