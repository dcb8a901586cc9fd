/*
 * Feeds a ViewPager with week pages of the landscape calendar over a very large range of
 * positions, so paging seems endless in both directions. Paging starts at GetStartPage. Each new
 * page's week is chosen by comparing its position with the last position passed to
 * GetCurrentFragment: lower gives the previous week, higher the next, and equal the current one.
 * Created fragments are kept by position as weak references, so the current one can be fetched
 * without keeping it alive.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event.Landspace
{
  public class CalendarLandscapeViewPagerAdapter : FragmentStatePagerAdapter
  {
    readonly CalendarLandscapePageViewModel _landscapePageViewModel;
    private const int LOOP_COUNT = 100000;

    public int CurrentVisiblePosition { get; private set; } = LOOP_COUNT;
    public int MaintainCount = 3;

    public Dictionary<int, WeakReference<CalendarLandscapeItemFragment>> _fragmentsDictionary = new Dictionary<int, WeakReference<CalendarLandscapeItemFragment>>();

    public CalendarLandscapeViewPagerAdapter(FragmentManager fragmentManager, CalendarLandscapePageViewModel pageViewModel) : base(fragmentManager, BehaviorResumeOnlyCurrentFragment)
    {
      this._landscapePageViewModel = pageViewModel;
    }

    /// <summary>
    /// 3 × 100000 = 300000 pages; starting at 100000 leaves 100000 pages behind the start and
    /// 199999 ahead of it.
    /// </summary>
    public override int Count => MaintainCount * LOOP_COUNT;

    public int CurrentScrollPosition { get; internal set; }

    public override Fragment GetItem(int position)
    {
      CalendarLandscapeViewModel calendarLandscapeViewModel = _landscapePageViewModel.GetLandscapeViewModelFor1Week(CalcStep(position));
      CalendarLandscapeItemFragment calendarLandscapeItemFragment = CalendarLandscapeItemFragment.NewInstance(this);
      calendarLandscapeItemFragment.CalendarLandscapeViewModel = calendarLandscapeViewModel;
      _fragmentsDictionary[position] = new WeakReference<CalendarLandscapeItemFragment>(calendarLandscapeItemFragment);
      return calendarLandscapeItemFragment;
    }

    private WeekStep CalcStep(int position)
    {
      if (position < CurrentVisiblePosition)
      {
        return WeekStep.Previous;
      }
      else if (position > CurrentVisiblePosition)
      {
        return WeekStep.Next;
      }
      else
      {
        return WeekStep.Now;
      }
    }

    public int GetStartPage()
    {
      return LOOP_COUNT;
    }

    public CalendarLandscapeItemFragment GetCurrentFragment(int position)
    {
      CurrentVisiblePosition = position;
      CalendarLandscapeItemFragment calendarLandscapeItemFragment;
      try
      {
        // A position that was never built throws from the indexer and yields null; a collected
        // fragment leaves the out value null.
        _fragmentsDictionary[position].TryGetTarget(out calendarLandscapeItemFragment);
      }
      catch (Exception ex){
        return null;
      }
      return calendarLandscapeItemFragment;
    }


    public override Android.OS.IParcelable SaveState()
    {
      // Returning null means no fragment state is saved for restoring the pager.
      return null;
    }

  }
}
