/*
 * Adds a typed presenter to the edit form data so a section can forward visibility changes to its
 * view.
 */
using TellaRa.Interfaces;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data
{
    public class AbstractComeGoActivityEditFormSectionContentData<TPresenter> : AbstractComeGoActivityEditFormData
        where TPresenter : IComeGoActivityEditFormSectionPresenter
    {
        protected TPresenter Presenter;

        protected AbstractComeGoActivityEditFormSectionContentData()
        {
            
        }
        
        protected AbstractComeGoActivityEditFormSectionContentData(IComeGoServiceManager comeGoServiceManager) : base(
            comeGoServiceManager)
        {
        }

        public void SetPresenter(TPresenter presenter)
        {
            Presenter = presenter;
        }

        public void SetSectionVisibility(ComeGoEditTypeSectionState state)
        {
            // The null-conditional call makes visibility changes a no-op until SetPresenter has
            // been called.
            Presenter?.SetSectionVisibility(state);
        }
        
    }
}
