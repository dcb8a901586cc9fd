using System.Globalization;
using TellaRa.ViewModels.ComeGo;
using static TellaRa.Tests.ComeGo.ComeGoData;

namespace TellaRa.Tests.ComeGo;

public class ComeGoTimesWeekTests
{
    /// <summary>The times list's week headers show coming weeks: a week number without a year is this week's
    /// or the next week of that number, so in December week 1 is the coming year's.</summary>
    [Fact]
    public void AWeekNumberWithoutAYearIsTheComingWeekOfThatNumber()
    {
        Assert.Equal(ThisMonday, ParentsComeGoViewModel.GetMondayOfISO8601Week(ISOWeek.GetWeekOfYear(DateTime.Today)));

        var firstWeek = ParentsComeGoViewModel.GetMondayOfISO8601Week(1);

        Assert.Equal(1, ISOWeek.GetWeekOfYear(firstWeek));
        Assert.InRange(firstWeek, ThisMonday, ThisMonday.AddDays(7 * 52));
    }
}
