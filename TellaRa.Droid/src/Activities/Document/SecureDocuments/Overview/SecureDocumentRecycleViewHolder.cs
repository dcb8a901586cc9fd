/*
 * Binds one swipeable document row whose hidden action buttons are edit, view revision, lock,
 * share, export PDF, delete and more. The constructor looks up each button once, sets its label
 * and accessibility description from the view model's static texts, and keeps the lock label
 * because that text changes per document. SetData shows only the actions the document reports, in
 * a fixed order, and gives each shown button a background colour based on its position among the
 * shown buttons.
 */
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using Android.Content;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using System.Linq;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

public class SecureDocumentRecycleViewHolder : BaseSecureDocumentRecycleViewHolder
{
    private readonly Context _parentContext;

    public ViewGroup EditActionBtn { get; }

    public ViewGroup ShareWithActionBtn { get; }

    public ViewGroup ViewRevisionTextBtn { get; }

    public ViewGroup LockDocumentBtn { get; }

    public ViewGroup MoreActionsDocumentBtn { get; }

    /// <summary>
    /// Kept as a property, unlike the other labels, because SetData rewrites it on each bind to
    /// read lock or unlock.
    /// </summary>
    public TextView LockDocumentBtnText { get; set; }

    public ViewGroup DownloadDocumentBtn { get; }

    public ViewGroup DeleteDocumentBtn { get; set; }

    public SecureDocumentRecycleViewHolder(View itemView, Context context) : base(itemView)
    {
        _parentContext = context;
        
        itemView.FindViewById<TextView>(Resource.Id.secure_file_edit_text)!.Text = SecureDocumentSimpleViewModel.EditButtonText;
        itemView.FindViewById<TextView>(Resource.Id.secure_file_share_with_text)!.Text = SecureDocumentSimpleViewModel.ShareWithButtonText;
        itemView.FindViewById<TextView>(Resource.Id.secure_file_view_revision_text)!.Text = SecureDocumentSimpleViewModel.ViewRevisionText;
        itemView.FindViewById<TextView>(Resource.Id.secure_file_download_text)!.Text = SecureDocumentSimpleViewModel.ExportPdfText;
        LockDocumentBtnText = itemView.FindViewById<TextView>(Resource.Id.secure_file_lock_text)!;
        // The more button's label is cleared, so that button is identified only by its content
        // description.
        itemView.FindViewById<TextView>(Resource.Id.secure_file_more_text)!.Text = string.Empty;
        
        EditActionBtn = itemView.FindViewById<ViewGroup>(Resource.Id.secure_file_edit_btn)!;
        EditActionBtn.ContentDescription = SecureDocumentSimpleViewModel.EditButtonText;
        ShareWithActionBtn = itemView.FindViewById<ViewGroup>(Resource.Id.secure_file_share_with_btn)!;
        ShareWithActionBtn.ContentDescription = SecureDocumentSimpleViewModel.ShareWithButtonText;
        ViewRevisionTextBtn = itemView.FindViewById<ViewGroup>(Resource.Id.secure_file_view_revision_btn)!;
        ViewRevisionTextBtn.ContentDescription = SecureDocumentSimpleViewModel.ViewRevisionText;
        LockDocumentBtn = itemView.FindViewById<ViewGroup>(Resource.Id.secure_file_lock_btn)!;
        LockDocumentBtn.ContentDescription = SecureDocumentSimpleViewModel.LockDocumentText;
        MoreActionsDocumentBtn = itemView.FindViewById<ViewGroup>(Resource.Id.secure_file_more_btn)!;
        MoreActionsDocumentBtn.ContentDescription = SecureDocumentSimpleViewModel.MoreText;
        DownloadDocumentBtn = ItemView.FindViewById<ViewGroup>(Resource.Id.secure_file_download_btn)!;
        DownloadDocumentBtn.ContentDescription = SecureDocumentSimpleViewModel.ExportPdfText;
        DeleteDocumentBtn = ItemView.FindViewById<ViewGroup>(Resource.Id.secure_file_remove_btn)!;
        DeleteDocumentBtn.ContentDescription = SecureDocumentSimpleViewModel.DeleteText;
    }

    /// <summary>
    /// Each branch sets visibility either way, so a holder bound again for another document does
    /// not keep the buttons of the one before. Buttons are checked in a fixed order: edit, view
    /// revision, lock, share, export PDF, delete, more. colorIterator counts only the shown ones,
    /// so it gives each shown button its position. For example, with actions {Edit, Delete, More},
    /// edit gets 0, delete 1 and more 2.
    /// </summary>
    public override void SetData(SecureDocumentSimpleViewModel secureDocumentSimpleVm)
    {
        base.SetData(secureDocumentSimpleVm);
        OverviewSecureDocumentActionEnum[] swipeActions = secureDocumentSimpleVm.GetSwipeActions();

        LockDocumentBtnText.Text = secureDocumentSimpleVm.SecureDocumentDto.IsLocked
            ? SecureDocumentSimpleViewModel.UnLockDocumentText
            : SecureDocumentSimpleViewModel.LockDocumentText;

        // Position of the next shown button, passed to VisibilityAndColorSelector with the total
        // swipe action count.
        int colorIterator = 0;

        if (swipeActions.Contains(OverviewSecureDocumentActionEnum.Edit))
        {
            VisibilityAndColorSelector(EditActionBtn, colorIterator++, swipeActions.Length);
        }
        else
        {
            EditActionBtn.Visibility = ViewStates.Gone;
        }

        if (swipeActions.Contains(OverviewSecureDocumentActionEnum.ViewRevision))
        {
            VisibilityAndColorSelector(ViewRevisionTextBtn, colorIterator++, swipeActions.Length);
        }
        else
        {
            ViewRevisionTextBtn.Visibility = ViewStates.Gone;
        }

        if (swipeActions.Contains(OverviewSecureDocumentActionEnum.UpdateLockStatus))
        {
            VisibilityAndColorSelector(LockDocumentBtn, colorIterator++, swipeActions.Length);
        }
        else
        {
            LockDocumentBtn.Visibility = ViewStates.Gone;
        }

        if (swipeActions.Contains(OverviewSecureDocumentActionEnum.Share))
        {
            VisibilityAndColorSelector(ShareWithActionBtn, colorIterator++, swipeActions.Length);
        }
        else
        {
            ShareWithActionBtn.Visibility = ViewStates.Gone;
        }

        if (swipeActions.Contains(OverviewSecureDocumentActionEnum.ExportPdf))
        {
            VisibilityAndColorSelector(DownloadDocumentBtn, colorIterator++, swipeActions.Length);
        }
        else
        {
            DownloadDocumentBtn.Visibility = ViewStates.Gone;
        }

        if (swipeActions.Contains(OverviewSecureDocumentActionEnum.Delete))
        {
            VisibilityAndColorSelector(DeleteDocumentBtn, colorIterator++, swipeActions.Length);
        }
        else
        {
            DeleteDocumentBtn.Visibility = ViewStates.Gone;
        }

        // More is the last branch, so its position is passed without the increment that the
        // earlier branches need.
        if (swipeActions.Contains(OverviewSecureDocumentActionEnum.More))
        {
            VisibilityAndColorSelector(MoreActionsDocumentBtn, colorIterator, swipeActions.Length);
        }
        else
        {
            MoreActionsDocumentBtn.Visibility = ViewStates.Gone;
        }
    }

    /// <summary>
    /// allActionsCount is never zero here, because every caller is inside a Contains check that
    /// succeeded, so the modulo is safe. When each swipe action maps to one button, actionNumber is
    /// below the count, and the formula reduces to actionNumber + 3 - count. The last shown button
    /// therefore always gets 2 (Color2), the one before it 1 (Color3), and any earlier ones 0 or
    /// less (Color1, through default). For example, with 4 actions the positions 0 to 3 give -1, 0,
    /// 1, 2. With 1 action, position 0 gives 2.
    /// </summary>
    private void VisibilityAndColorSelector(ViewGroup view, int actionNumber, int allActionsCount)
    {
        // Only showing the button and setting its colour go through ExecuteOnMainThread. The Gone
        // branches in SetData set visibility directly.
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            view.Visibility = ViewStates.Visible;
            int colorIterator = actionNumber % allActionsCount + (3 - allActionsCount);
            switch (colorIterator)
            {
                case 2:
                    view.SetBackgroundColor(_parentContext.Resources.GetColor(Resource.Color.SwipeCardColor2, _parentContext.Theme));
                    break;
                case 1:
                    view.SetBackgroundColor(_parentContext.Resources.GetColor(Resource.Color.SwipeCardColor3, _parentContext.Theme));
                    break;
                case 0:
                default:
                    view.SetBackgroundColor(_parentContext.Resources.GetColor(Resource.Color.SwipeCardColor1, _parentContext.Theme));
                    break;
            }
        });
    }
}
