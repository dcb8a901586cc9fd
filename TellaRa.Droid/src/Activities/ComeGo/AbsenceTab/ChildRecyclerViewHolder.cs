/*
 * Shows one child's name with a presence switch and turns switch flips into a pending change on
 * the bound entry. NewState holds only a difference from the stored State: flipping back to the
 * stored value clears it to null. SetData must store the entry before it sets Checked, because
 * setting Checked can fire the handlers that write to that entry.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.DataManager;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.Notification;
using System;
using static Android.Content.Res.Resources;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab
{
    public class ChildRecyclerViewHolder : RecyclerView.ViewHolder
    {
        public ChildRecyclerViewHolder(View childView, Theme theme) : base(childView)
        {
            _childName = childView.FindViewById<TextView>(Resource.Id.test_child_name);
            _statusSwitch = childView.FindViewById<Switch>(Resource.Id.sw_present_or_not);
            // This is set before any handler is attached, so the initial value raises no
            // CheckedChange.
            _statusSwitch.Checked = true;
            // Recolours the thumb and track to match the new position. It runs alongside the state
            // handler that SetHandlers adds.
            _statusSwitch.CheckedChange += (sender, e) =>
            {
                int resColor = e.IsChecked ? Resource.Color.light_blue : Resource.Color.very_light_grey;
                _statusSwitch.ThumbDrawable.SetColorFilter(childView.Resources.GetColor(resColor, theme), PorterDuff.Mode.SrcAtop);
                
                int trackResColor = e.IsChecked ? Resource.Color.long_grayish_blue : Resource.Color.very_light_grey_opaque_0_60;
                _statusSwitch.TrackDrawable.SetColorFilter(childView.Resources.GetColor(trackResColor, theme), PorterDuff.Mode.SrcAtop);
            };
            
            SetHandlers();
        }

        ComeGoConfigurationChildViewModel _childStatus;

        TextView _childName;
        Switch _statusSwitch;
        public Action OnChildSelectedChange;
        
        internal void SetData(ComeGoConfigurationChildViewModel child)
        {
            _childStatus = child;
            _childName.Text = child.UniStudent.Name;

            // A pending NewState wins over State. For example, State NotPresent with NewState
            // Present shows the switch on.
            if ((_childStatus.NewState ?? _childStatus.State) == PresenceStatusEnum.Present)
            {
                _statusSwitch.Checked = true;
            
            }
            else
            {
                _statusSwitch.Checked = false;
            }
        }      
        private void SetHandlers()
        {
            // Example: with State Present, turning the switch off gives NewState NotPresent, and
            // turning it back on gives null. When SetData changes Checked, this rebuilds the same
            // NewState it read and still raises OnChildSelectedChange.
            _statusSwitch.CheckedChange += (sender, e) =>
            {
                if (_statusSwitch.Checked)
                {
                    if (PresenceStatusEnum.Present == _childStatus.State)
                    {
                        _childStatus.NewState = null;
                    }
                    else
                    {
                        _childStatus.NewState = PresenceStatusEnum.Present;
                    }

                }
                else
                {
                    if (PresenceStatusEnum.Present == _childStatus.State)
                    {
                        _childStatus.NewState = PresenceStatusEnum.NotPresent;
                    }
                    else
                    {
                        _childStatus.NewState = null;
                    }
                }
                OnChildSelectedChange?.Invoke();
            };
        }
    }
}
