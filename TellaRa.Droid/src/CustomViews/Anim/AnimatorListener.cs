/*
 * Turns the Java animator listener interface into one C# delegate: OnAnimatorEnd runs when an
 * animation ends, and the start, repeat and cancel events are ignored.
 */
using System;
using Android.Animation;
using Java.Lang;

namespace TellaRa.Droid.CustomViews.Anim
{
    public class AnimatorListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        public Action OnAnimatorEnd;
        public void OnAnimationCancel(Animator animation)
        {
        }

        public void OnAnimationEnd(Animator animation)
        {
            OnAnimatorEnd?.Invoke();
        }

        public void OnAnimationRepeat(Animator animation)
        {
        }

        public void OnAnimationStart(Animator animation)
        {
        }
    }
}
