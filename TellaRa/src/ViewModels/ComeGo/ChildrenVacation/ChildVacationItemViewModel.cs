/*
 * Wraps one child's vacation result for a row in the children-vacation list, reading the note,
 * child id, profile image and display name straight from the wrapped model.
 */
using TellaRa.Models.ComeGo.ChildrenVacation;
using TellaRa.Services.Singleton;

namespace TellaRa.ViewModels.ComeGo.ChildrenVacation
{
    public class ChildVacationItemViewModel
    {
        private readonly ChildrenVacationChildResultModel _childVacationModel;

        public ChildVacationItemViewModel(ChildrenVacationChildResultModel childVacationModel)
        {
            _childVacationModel = childVacationModel;
        }

        public bool ShouldShowNoteString => string.IsNullOrEmpty(VacationNoteString);

        public string VacationNoteString => _childVacationModel.Note;

        public long ChildInstituteProfileId => _childVacationModel.Child.Id;

        /// <summary>
        /// Builds a new ImageViewModel on every read; when the model or its child is null, the
        /// uninitialised image model is returned.
        /// </summary>
        public ImageViewModel ProfilePicture
        {
            get
            {
                var imageViewModel = new ImageViewModel();
                var child = _childVacationModel?.Child;

                if (child == null)
                    return imageViewModel;

                imageViewModel.InitUser(child.ProfileId, TellaRa.Enums.PortalRole.Child, child.Name, child.ShortName, _childVacationModel.Child.ProfilePicture, child.Id);
                return imageViewModel;
            }
        }

        /// <summary>
        /// Metadata is appended in parentheses when it is non-empty, e.g. name Ida and metadata 3A
        /// give "Ida (3A)"; otherwise only the name is returned.
        /// </summary>
        public string DisplayNameWithMetaData
        {
            get
            {
                if (!string.IsNullOrEmpty(_childVacationModel.Child.Metadata))
                {
                    return _childVacationModel.Child.Name + " (" + _childVacationModel.Child.Metadata + ")";
                }

                return _childVacationModel.Child.Name;
            }
        }
    }
}
