/*
 * Binds one vacation registration row: title, department and group, period, an optional deadline,
 * and an institution image or initials. The view model fills it through SetTextAndImage, which
 * also supplies the tap action, so a recycled holder always invokes the action of the row it
 * currently shows.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels;
using TellaRa.ViewModels.VacationRegistrationOverview.Cell;
using I18NPortable;

namespace TellaRa.Droid.Activities.ComeGoStaff.VacationRegistrationOverview;

public class VacationRegistrationOverviewItemViewHolder : RecyclerView.ViewHolder, IVacationRegistrationOverviewCellInterface
{
    protected TextView TitleText;
    protected TextView DepartmentAndGroupText;
    protected TextView Period;
    protected TextView Deadline;
    protected TextView PeriodText;
    protected TextView DeadlineText;
    protected AulaImageAbbreviation InstitutionPicture;
    private readonly View _itemView;
    private Action _cellClicked;
    
    /// <summary>
    /// Translated on every access, so the labels follow the current language each time a holder is
    /// built or bound.
    /// </summary>
    public static string DEADLINE_TEXT => "MOBILE_PRESENCE_VACATION_REGISTRATION_DEADLING".Translate();
    public static string PERIOD_TEXT => "MOBILE_PRESENCE_VACATION_PERIOD".Translate();

    public VacationRegistrationOverviewItemViewHolder(View itemView) : base(itemView)
    {
        _itemView = itemView;
        TitleText = itemView.FindViewById<TextView>(Resource.Id.AbstractPickUpDeliverListViewListItem_titleText);
        DepartmentAndGroupText = itemView.FindViewById<TextView>(Resource.Id.AbstractPickUpDeliverListViewListItem_departmentAndGroupTextView);
        Period = itemView.FindViewById<TextView>(Resource.Id.AbstractPickUpDeliverListViewListItem_pickUptimeText);
        Deadline = itemView.FindViewById<TextView>(Resource.Id.AbstractPickUpDeliverListViewListItem_deadlineText);
        PeriodText = itemView.FindViewById<TextView>(Resource.Id.AbstractPickUpDeliverListViewListItem_periodTitle);
        DeadlineText = itemView.FindViewById<TextView>(Resource.Id.AbstractPickUpDeliverListViewListItem_deadlineTextTitle);
        InstitutionPicture = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.AbstractPickUpDeliverListViewListItem_imageOfStudent);
        
        SetStaticText();

        // Attached once per holder. The handler reads _cellClicked at tap time and does nothing
        // until SetTextAndImage has supplied an action.
        _itemView.Click += (s, e) => CellClicked(s);
    }

    private void CellClicked(object sender)
    {
        _cellClicked?.Invoke();
    }

    /// <summary>
    /// Only the period title gets a content description here. The period and deadline values
    /// receive descriptions that include these labels when bound.
    /// </summary>
    private void SetStaticText()
    {
        PeriodText.Text = PERIOD_TEXT;
        PeriodText.ContentDescription = PERIOD_TEXT;
        DeadlineText.Text = DEADLINE_TEXT;
    }

    public void SetTextAndImage(
        string title,
        string departmentAndGroup,
        string periode,
        string deadline,
        Action cellClicked,
        string accessibilityPeriode,
        string accessibilityDeadline,
        ImageViewModel institutionPicture)
    {
        _cellClicked = cellClicked;
        TitleText.Text = title;
        DepartmentAndGroupText.Text = departmentAndGroup;
        Period.Text = periode;
        // Screen readers hear the label followed by the accessible wording: PERIOD_TEXT, a space,
        // then accessibilityPeriode.
        Period.ContentDescription = PERIOD_TEXT + " " + accessibilityPeriode;
        Deadline.Text = deadline;
        Deadline.ContentDescription = DEADLINE_TEXT + " " + accessibilityDeadline;
        // A null or empty deadline hides both the value and its title.
        Deadline.SetVisibility(!string.IsNullOrEmpty(deadline));
        DeadlineText.SetVisibility(!string.IsNullOrEmpty(deadline));
        // institutionPicture must not be null. Its Initials decide visibility, so empty initials
        // hide the picture even when an image was set.
        InstitutionPicture.SetProfileImageOrInitials(institutionPicture, true);
        InstitutionPicture.SetVisibility(!string.IsNullOrEmpty(institutionPicture.Initials));
    }
}
