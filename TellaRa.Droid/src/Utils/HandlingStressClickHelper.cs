using System;
using System.Threading.Tasks;
using Application = Android.App.Application;

namespace TellaRa.Droid.Utils;
/// <summary>
/// Lets one UI action through per delay window and drops every tap that arrives while the flag is
/// set.
/// </summary>
public class HandlingStressClickHelper
{
	//3056: We don't allow double click anymore ,  we should prevent it while debouncing. Not to leave the room for any strange behaviour de before navigations.
	private bool _semahphore;
	private readonly TimeSpan _delay;

	public HandlingStressClickHelper(TimeSpan? delay = default)
	{
		_delay = delay ?? TimeSpan.FromSeconds(1);
	}

	public void Run(Action uiAction)
	{
		_ = Task.Run(() =>
		{
			if (_semahphore)
				return;

			_semahphore = true;

			// The flag is set off the main thread and the action is posted back to it, so the
			// delay window starts only after the action has run.
			ThreadingUtils.ExecuteOnMainThread(() =>
			{
				uiAction?.Invoke();

				_ = Task.Run(async () =>
				{
					await Task.Delay(_delay);

					_semahphore = false;
				});
			});
		});
	}
}
