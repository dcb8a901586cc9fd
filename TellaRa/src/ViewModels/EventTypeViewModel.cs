/*
 * Wraps an EventType as a selectable option labelled by ToFriendlyString, with equality and hash
 * based on Type alone, so the selection flag does not affect identity.
 */
using System;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Interfaces;
using I18NPortable;

namespace TellaRa.ViewModels
{
	public class EventTypeViewModel : SelectionControl, IEquatable<EventTypeViewModel>
	{
		public EventTypeViewModel(EventType type, bool isSelected = false)
		{
			this.Type = type;
			this.IsSelected = isSelected;
		}

		public EventType Type { get; }

		public override string Text
		{
			get { return this.Type.ToFriendlyString(); }
		}

		public bool Equals(EventTypeViewModel other) => 
			other != null && other.Type == this.Type;

		public override int GetHashCode() => 
			this.Type.GetHashCode();

		public void SelectionDidChange()
		{
			// Flips the flag on each call, so two calls restore the original state.
			this.IsSelected = !this.IsSelected;
		}
	}
}
