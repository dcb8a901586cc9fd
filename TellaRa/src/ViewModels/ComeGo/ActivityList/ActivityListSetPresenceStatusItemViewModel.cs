/*
 * Gives one presence status as a selectable choice whose display text is the status's friendly
 * string, recomputed on each read.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList
{
	public class ActivityListSetPresenceStatusItemViewModel : SelectionControl
	{

		public ActivityListSetPresenceStatusItemViewModel(PresenceStatusEnum value)
		{
			Value = value;
		}

		public PresenceStatusEnum Value { get; set; }
		public override bool IsSelected { get; set; }

		public override string Text
		{
			get
			{
				return Value.ToFriendlyString();
			}
		}
	}
}
