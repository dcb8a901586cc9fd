/*
 * Builds the on-screen block for one institution profile: a header with the institution name, the
 * profile name and an image or initials, followed by one response view for each additional-data
 * response. Everything is built in the constructor from the profile view model. The response views
 * are added to this layout below the inflated header and are kept in a list, so that mode changes
 * can be passed on to each of them. Edit mode shows a dark blue title with white text, and view
 * mode shows a gray title with dark blue text.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.AdditionalMasterData;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.AdditionalMasterData
{
    public class AdditionalMasterDataInstitutionProfileView : LinearLayout
    {
        private ViewGroup _parentContainer;
        InstitutionProfileAdditionalMasterDataViewModel _instProfileData;
        private TextView _instProfTitleTextView;
        private TextView _instProfNameTextView;
        private Views.AulaImageAbbreviation.AulaImageAbbreviation _instProfImageImageView;
        private LinearLayout _singleConsentsLinearLayout;

        /// <summary>
        /// Child response views in the same order as AdditionalDataResponses; SetToViewMode and
        /// SetToEditMode iterate it to forward mode changes.
        /// </summary>
        List<AdditionalMasterDataSingleResponseView> _contentListModel;

        /// <summary>
        /// Mode at build time; only decides the title colors applied in CreateView, later switches
        /// go through SetToViewMode/SetToEditMode.
        /// </summary>
        bool _isEditMode;
        /// <summary>
        /// Shared view model that decides, per response, whether that response may be edited; the
        /// answer is handed to each child view.
        /// </summary>
        AdditionalMasterDataViewModel _baseVm;



        /// <summary>
        /// All fields are assigned before CreateView runs because CreateView reads every one of
        /// them, so the view is fully built when the constructor returns.
        /// </summary>
        public AdditionalMasterDataInstitutionProfileView(Context context, InstitutionProfileAdditionalMasterDataViewModel instProfileData, ViewGroup parentContainer, bool isEditMode = true, AdditionalMasterDataViewModel baseVm = null) : base(context)
        {
            _instProfileData = instProfileData;
            _parentContainer = parentContainer;
            _isEditMode = isEditMode;
            _baseVm = baseVm;

            CreateView();
        }

        private void CreateView()
        {
            _contentListModel = new List<AdditionalMasterDataSingleResponseView>();
            // Inflated with attachToRoot false so the parent container's layout params are used
            // without attaching it there; the header then becomes this layout's first child.
            AddView(LayoutInflater.From(_parentContainer.Context).Inflate(Resource.Layout.AdditionalMasterDataInstitutionProfileWidget, _parentContainer, false));
            this.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            this.Orientation = Orientation.Vertical;

            _instProfTitleTextView = FindViewById<TextView>(Resource.Id.AdditionalMasterDatInstitutionProfWidgetTitleView);
            _instProfNameTextView = FindViewById<TextView>(Resource.Id.AdditionalMasterDatInstitutionProfWidgetProfNameTextView);
            _instProfImageImageView = FindViewById<Views.AulaImageAbbreviation.AulaImageAbbreviation>(Resource.Id.AdditionalMasterDatInstitutionProfWidgetImgView);
            _singleConsentsLinearLayout = FindViewById<LinearLayout>(Resource.Id.AdditionalMasterDatInstitutionProfWidgetConsetsLayout);

            _instProfTitleTextView.Text = _instProfileData.InstitutionProfile.InstitutionName;
            // Only edit mode is recolored here; in view mode the title keeps the colors from the
            // layout resource until SetToViewMode is called.
            if (_isEditMode)
            {
                _instProfTitleTextView.SetBackgroundColor(Context.Resources.GetColor(Resource.Color.DarkBlue, Context.Theme));
                _instProfTitleTextView.SetTextColor(Context.Resources.GetColor(Resource.Color.White, Context.Theme));
            }
            _instProfNameTextView.Text = _instProfileData.InstitutionProfile.Name;
            SetImage();

            foreach (var data in _instProfileData.AdditionalDataResponses)
            {
                // Each response gets its own view, and its editability is asked of _baseVm per
                // response rather than taken from _isEditMode.
                _contentListModel.Add(new AdditionalMasterDataSingleResponseView(Context, data, this, _baseVm.CanEditResponse(data)));
                AddView(_contentListModel.Last());
            }
        }

        private void SetImage()
        {
            var imageViewModel = _instProfileData.InstitutionProfile.ImageViewModel;
            _instProfImageImageView.SetProfileImageOrInitials(imageViewModel, true);
        }

        /// <summary>
        /// Recolors the title gray with dark blue text and switches every child response view to
        /// view mode.
        /// </summary>
        public void SetToViewMode()
        {
            _isEditMode = false;
            _instProfTitleTextView.SetBackgroundColor(Context.Resources.GetColor(Resource.Color.Gray, Context.Theme));
            _instProfTitleTextView.SetTextColor(Context.Resources.GetColor(Resource.Color.DarkBlue, Context.Theme));
            _contentListModel.ForEach(x => x.SetToViewMode());
        }

        /// <summary>
        /// Mirror of SetToViewMode: dark blue title with white text, and every child response view
        /// is switched to edit mode.
        /// </summary>
        public void SetToEditMode()
        {
            _isEditMode = true;
            _instProfTitleTextView.SetBackgroundColor(Context.Resources.GetColor(Resource.Color.DarkBlue, Context.Theme));
            _instProfTitleTextView.SetTextColor(Context.Resources.GetColor(Resource.Color.White, Context.Theme));
            _contentListModel.ForEach(x => x.SetToEditMode());
        }
    }
}
