/*
 * Draws one grid cell for a local or remote media item, and its MediaCellType decides which
 * controls it shows. The choices are a selection checkbox, a delete button, or rotate buttons. All
 * click handlers are attached once in the constructor and read the item stored by the latest
 * SetData, so a recycled holder always acts on its current item. The item's IsSelected is the
 * source of selection state: the checkbox and the selected overlay follow it. In TagCell mode a
 * tap on the cell flips that flag and then reports the adapter position to the listener.
 */
using System;
using Android.Views;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Enums.Gallery;
using TellaRa.Locales;
using TellaRa.Models.Gallery;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;

namespace TellaRa.Droid.Activities.Album.ViewHolders
{
    public class MediaSelectionOtherItemViewHolder : BaseViewHolder
    {
        IMediaFileViewModel _physicalFileViewModel;
        AulaMediaControl _mediaControl;
        public Droid.Views.AulaCheckbox.AulaCheckbox CheckboxSelected;
        Android.Widget.RelativeLayout _deleteLayout;
        View _selectedOverlay;
        Android.Widget.RelativeLayout _rotateRightBtn;
        Android.Widget.RelativeLayout _rotateLeftBtn;
        AulaEditionMediaFileViewModel _aulaMediaFileViewModel;
        MediaCellType _cellType;
        readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        public MediaSelectionOtherItemViewHolder(View view, Action<int> listener, Action<AulaEditionMediaFileViewModel> deleteAction) : base(view)
        {
            // The views must be found before the accessibility and click setup, because both steps
            // use them.
            BindView(view);
            SetupAccessibility();
            SetupClickEvents(view, listener, deleteAction);
            if (CheckboxSelected != null)
            {
                CheckboxSelected.CustomUncheckMark = Resource.Drawable.ic_unselect_item_1;
            }
            // The checkbox cannot be clicked, so selection changes through taps on the whole cell.
            CheckboxSelected.Clickable = false;
        }

        private void SetupClickEvents(View view, Action<int> listener, Action<AulaEditionMediaFileViewModel> deleteAction)
        {
            // The handler built here captures the listener, so each holder reports to the listener
            // it was created with.
            view.Click += OnViewClicked(listener);
            CheckboxSelected.OnSelectedChanged += OnToggleCheckbox;
            // The delete action receives the item bound at click time, not the item bound at
            // construction.
            _deleteLayout.Click += (sender, e) => _stressClickHelper.Run(() => deleteAction.Invoke(_aulaMediaFileViewModel));
            _rotateRightBtn.Click += (s, e) => RotateRightClicked();
            _rotateLeftBtn.Click += (s, e) => RotateLeftClicked();
        }

        private void OnToggleCheckbox(bool isSelected)
        {
            // Sends the checkbox's change event into the same toggle that a cell tap uses.
            ToggleSelectionCheckbox();
        }

        private EventHandler OnViewClicked(Action<int> listener)
        {
            return (sender, e) =>
            {
                // Only TagCell cells toggle selection on tap. Other cell types just report the
                // position.
                if (_cellType == MediaCellType.TagCell)
                {
                    ToggleSelectionCheckbox();
                    _mediaControl.ContentDescription = CheckboxSelected.IsSelected ?
                        AccessibilityGenericTexts.AccessMediaDeSelectedText : AccessibilityGenericTexts.AccessMediaSelectedText;
                }

                // The listener may be null. The position is read at click time, so it matches the
                // cell's current place in the adapter.
                listener?.Invoke(base.Position);
            };
        }

        private void ToggleSelectionCheckbox()
        {
            // The model is flipped first, and the checkbox then copies it, so the two cannot
            // disagree after a toggle.
            _aulaMediaFileViewModel.IsSelected = !_aulaMediaFileViewModel.IsSelected;
            CheckboxSelected.IsSelected = _aulaMediaFileViewModel.IsSelected;
            // The overlay shows only when the checkbox is visible and the item is selected. In a
            // TaggedCell the checkbox is hidden, so a selected item shows no overlay.
            Utils.Utils.SetVisibility(_selectedOverlay, Utils.Utils.IsVisible(CheckboxSelected) && _aulaMediaFileViewModel.IsSelected);
        }

        private void BindView(View view)
        {
            _mediaControl = view.FindViewById<AulaMediaControl>(Resource.Id.mediaControl);
            CheckboxSelected = view.FindViewById<Droid.Views.AulaCheckbox.AulaCheckbox>(Resource.Id.checkbox_item_selected);
            _deleteLayout = view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.layout_delete_item);
            _rotateRightBtn = view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.btn_rotate_media_right);
            _rotateLeftBtn = view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.btn_rotate_media_left);
            _selectedOverlay = view.FindViewById<View>(Resource.Id.selected_overlay);
        }

        private void SetupAccessibility()
        {
            _rotateRightBtn.ContentDescription = ProfilePictureValidateAndRotatePageViewModel.ACCESS_ROTATE_MEDIA_RIGHT;
            _rotateLeftBtn.ContentDescription  = ProfilePictureValidateAndRotatePageViewModel.ACCESS_ROTATE_MEDIA_LEFT;
        }

        public override void SetData(AulaEditionMediaFileViewModel aulaMediaFileViewModel, MediaCellType cellType)
        {
            // The item and cell type are stored before SetupMediaItemType, which reads CanRotate
            // from the stored item, and before any later click.
            _aulaMediaFileViewModel = aulaMediaFileViewModel;
            _cellType = cellType;
            var isSelected = aulaMediaFileViewModel.IsSelected;
            if (aulaMediaFileViewModel.PhysicalFileViewModel != null)
            {
                _mediaControl.SetLocalData(aulaMediaFileViewModel.PhysicalFileViewModel);
                _physicalFileViewModel = aulaMediaFileViewModel.PhysicalFileViewModel;
            }
            else
            {
                // Remote items use the small cache and the minimum thumbnail size, so the control
                // is configured before SetData loads the image.
                _mediaControl.SetupCachingManager(CacheType.small);
                _mediaControl.SetData(aulaMediaFileViewModel.RemoteFileViewModel, null, ThumbnailSizeEnum.MIN);
            }

            // This uses the checkbox visibility as it stands now, before SetupMediaItemType below
            // sets it for this cell type.
            Utils.Utils.SetVisibility(_selectedOverlay, Utils.Utils.IsVisible(CheckboxSelected) & isSelected);
            CheckboxSelected.IsSelected = isSelected;
            SetupMediaItemType(cellType);
            _deleteLayout.ContentDescription = AccessibilityGenericTexts.AccessDeleteImageText;
        }

        private void SetupMediaItemType(MediaCellType cellType)
        {
            // TagCell shows only the checkbox. TaggedCell shows the rotate buttons when CanRotate
            // is true. EditCell shows delete plus rotate when CanRotate is true. NonTagCell shows
            // nothing. Any other value leaves the visibility from the previous bind.
            switch (cellType)
            {
                case MediaCellType.TagCell:
                    Utils.Utils.SetVisibility(_deleteLayout, false);
                    Utils.Utils.SetVisibility(_rotateLeftBtn, false);
                    Utils.Utils.SetVisibility(_rotateRightBtn, false);
                    Utils.Utils.SetVisibility(CheckboxSelected, true);
                    break;
                case MediaCellType.TaggedCell:
                    Utils.Utils.SetVisibility(_deleteLayout, false);
                    Utils.Utils.SetVisibility(CheckboxSelected, false);
                    Utils.Utils.SetVisibility(_rotateLeftBtn, _aulaMediaFileViewModel.CanRotate);
                    Utils.Utils.SetVisibility(_rotateRightBtn, _aulaMediaFileViewModel.CanRotate);
                    break;
                case MediaCellType.EditCell:
                    Utils.Utils.SetVisibility(CheckboxSelected, false);
                    Utils.Utils.SetVisibility(_deleteLayout, true);
                    Utils.Utils.SetVisibility(_rotateLeftBtn, _aulaMediaFileViewModel.CanRotate);
                    Utils.Utils.SetVisibility(_rotateRightBtn, _aulaMediaFileViewModel.CanRotate);
                    break;
                case MediaCellType.NonTagCell:
                    Utils.Utils.SetVisibility(CheckboxSelected, false);
                    Utils.Utils.SetVisibility(_deleteLayout, false);
                    Utils.Utils.SetVisibility(_rotateLeftBtn, false);
                    Utils.Utils.SetVisibility(_rotateRightBtn, false);
                    break;
                default:
                    break;
            }
        }

        private void RotateLeftClicked()
        {
            // The rotation model changes first, then the control is given the same model to
            // redraw.
            _physicalFileViewModel.ImageRotationModel.RotateLeft();
            _mediaControl.HandleRotation(_physicalFileViewModel);
        }

        private void RotateRightClicked()
        {
            _physicalFileViewModel.ImageRotationModel.RotateRight();
            _mediaControl.HandleRotation(_physicalFileViewModel);
        }
    }
}
