using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoComplete.Interfaces;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Interfaces;
using TellaRa.Models.Institutions;
using TellaRa.Models.Search.RequestModels;
using TellaRa.ViewModels;
using I18NPortable;

namespace TellaRa.CustomViews.AutoCompleteControl
{
    /// <summary>
    /// View model of an autocomplete control and its selection page. OriginalSelectedData is what
    /// the control shows; SelectedData is the working copy the page edits until the user saves.
    /// </summary>
    public class AutoCompleteControlSelectionPageViewModel
    {
        public delegate Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> DataSourceDelegate(string text,
            CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null);

        public delegate Task<IEnumerable<IControlWithText>> FilterSelectedDataDelegate(IEnumerable<IControlWithText> selectedData);

        public delegate Task<bool> CellClickBeginningDelegate(IControlWithText data);

        public delegate Task<bool> PickingFinishedDelegate(IEnumerable<IControlWithText> selectedData);

        public static string SaveButtonText => "BUTTON_SAVE".Translate();
        public static string DeleteAccessbilityText => "DELETE".Translate();
        public static string DeleteSearchAccessibilityText => "ARIA_LABEL_CLEAR_SEARCH".Translate();

        public DataSourceDelegate DataSourceProvider;

        /// <summary>
        /// Applied to the page's selection when the user saves, before it is handed on.
        /// </summary>
        public FilterSelectedDataDelegate FilterSelectedData;

        /// <summary>
        /// Asked before a row that is not yet selected gets selected; false cancels the pick.
        /// </summary>
        public CellClickBeginningDelegate OnCellClickBeginning;

        /// <summary>
        /// Receives the saved selection; false keeps the page open.
        /// </summary>
        public event PickingFinishedDelegate OnPickingFinished;

        public List<IAutoCompleteGroupData<IControlWithText>> Data { get; set; } = new List<IAutoCompleteGroupData<IControlWithText>>();
        public List<IControlWithText> SelectedData { get; set; } = new List<IControlWithText>();
        public List<IControlWithText> OriginalSelectedData { get; set; } = new List<IControlWithText>();

        public string PageTitle { get; set; }
        public string LastQuery { get; protected set; }
        public bool SingleSelection { get; set; }

        /// <summary>
        /// Whether an empty query (the page just opened) already asks the data source.
        /// </summary>
        public bool AllowCallOnInitialFocus { get; set; }

        public List<PermissionEnum> Permissions { get; set; }

        /// <summary>
        /// When set, only results of this institution are offered.
        /// </summary>
        public string SelectedInstitutionCode { get; set; }

        public virtual async Task MakeSearch(string text, CancellationToken token)
        {
            LastQuery = text;
            if ((string.IsNullOrEmpty(text) && !AllowCallOnInitialFocus) || DataSourceProvider == null)
            {
                Data = new List<IAutoCompleteGroupData<IControlWithText>>();
                return;
            }

            var result = await DataSourceProvider(text, token);
            token.ThrowIfCancellationRequested();

            Data = (result ?? Enumerable.Empty<IAutoCompleteGroupData<IControlWithText>>())
                .Select(FilterByInstitution)
                .Where(group => group.Data?.Any() ?? false)
                .ToList();
        }

        private IAutoCompleteGroupData<IControlWithText> FilterByInstitution(IAutoCompleteGroupData<IControlWithText> group)
        {
            if (string.IsNullOrEmpty(SelectedInstitutionCode) || group?.Data == null)
            {
                return group;
            }

            // Items without an institution (free texts, resources of no institution) stay.
            var kept = group.Data.Where(x => x is not ISearchRecipientCellData recipient
                                             || string.IsNullOrEmpty(recipient.InstitutionCode)
                                             || recipient.InstitutionCode == SelectedInstitutionCode).ToList();
            if (kept.Count == group.Data.Count())
            {
                return group;
            }
            // A section of recipients stays one, so the recipient page can still read it as such.
            if (kept.All(x => x is ISearchRecipientCellData))
            {
                return new AutoCompleteGroupData<ISearchRecipientCellData> { Name = group.Name, Data = kept.Cast<ISearchRecipientCellData>().ToList() };
            }
            return new AutoCompleteGroupData<IControlWithText> { Name = group.Name, Data = kept };
        }

        /// <summary>
        /// Null when the section or row is out of range.
        /// </summary>
        public virtual IControlWithText GetItem(IndexPath indexPath)
        {
            if (indexPath == null || Data == null || indexPath.Section < 0 || indexPath.Section >= Data.Count)
            {
                return null;
            }
            return Data[indexPath.Section].Data?.ElementAtOrDefault(indexPath.Row);
        }

        /// <summary>
        /// Selects or deselects the row and returns whether it is now selected; null when nothing
        /// changed. In single selection a new pick replaces the previous one.
        /// </summary>
        public virtual async Task<bool?> RowSelected(IndexPath indexPath, bool? toggleSelected = null)
        {
            var item = GetItem(indexPath);
            if (item == null)
            {
                return null;
            }

            var isSelected = SelectedData.Contains(item);
            if (!isSelected && OnCellClickBeginning != null && !await OnCellClickBeginning(item))
            {
                return null;
            }

            // toggleSelected true deselects and false selects, as for the recipient rows.
            var deselect = toggleSelected ?? isSelected;
            if (deselect)
            {
                SelectedData.RemoveAll(x => x.Equals(item));
            }
            else
            {
                if (SingleSelection)
                {
                    SelectedData.Clear();
                }
                if (!SelectedData.Contains(item))
                {
                    SelectedData.Add(item);
                }
            }
            return SelectedData.Contains(item);
        }

        public virtual bool CheckIfDataIsSelected(IControlWithText data)
        {
            return SelectedData.Contains(data);
        }

        /// <summary>
        /// Filters the page's selection and hands it to OnPickingFinished, or binds it directly
        /// when nobody listens.
        /// </summary>
        public async Task<bool> OnPickingFinishedTrigger()
        {
            IEnumerable<IControlWithText> selected = SelectedData.ToList();
            if (FilterSelectedData != null)
            {
                selected = (await FilterSelectedData(selected))?.ToList() ?? new List<IControlWithText>();
            }

            if (OnPickingFinished == null)
            {
                return await StartBindingDataFromSelection(selected);
            }
            return await OnPickingFinished(selected);
        }

        public Task<bool> StartBindingDataFromSelection(IEnumerable<IControlWithText> selectedData)
        {
            OriginalSelectedData = selectedData?.ToList() ?? new List<IControlWithText>();
            SelectedData = OriginalSelectedData.ToList();
            return Task.FromResult(true);
        }

        public void SetDataFromOriginalSource(IEnumerable<IControlWithText> selectedData)
        {
            OriginalSelectedData = selectedData?.ToList() ?? new List<IControlWithText>();
            SelectedData = OriginalSelectedData.ToList();
        }

        /// <summary>
        /// Whether the item may be taken out of the selection: items that say they are not
        /// removable stay.
        /// </summary>
        public Task<bool> ShouldRemoveSelf(IControlWithText item)
        {
            return Task.FromResult(item is not IAutoCompleteRemovable removable || removable.Removable);
        }
    }
}
