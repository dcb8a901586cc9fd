/*
 * Keeps a grouped list of selectable items and the current choice, and opens AulaSelectionActivity
 * with them. SetSource fills Source from a flat or grouped list, and must run before
 * OpenSelectionPage, which copies Source. The Selected setter marks one matching item selected
 * across all groups. The activity receives the private OnItemSelected and OnBeforeItemSelected
 * wrappers, which forward to the public delegates the caller assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    public class SelectionPageUtil
    {
        private ISelection _selected;
        /// <summary>
        /// Optional; when null, a chosen item is only stored.
        /// </summary>
        public Func<ISelection, Task> OnItemSelectedFromAulaSelectionActivity;
        /// <summary>
        /// Optional; when null, every choice is allowed.
        /// </summary>
        public Func<ISelection, Task<bool>> OnBeforeItemSelectedFromAulaSelectionActivity;
        public EventHandler OnSelectedItemChange;
        private readonly Context _androidContext;
        private Action<object> _selectionPageViewControllerOnOnItemSelected;
        private bool _activateSaveButton;
        public string PageTitle { get; set; }
        public string PageDescription { get; set; }

        public ISelection Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Without a Source the assignment is dropped entirely and Selected keeps its old
                // value.
                if (Source == null)
                {
                    return;
                }

                // The value is stored even if no item matches; the IsSelected flags are then left
                // unchanged.
                _selected = value;

                var selectables = Source.SelectMany(x => x).ToArray();

                // Matching uses the items' Equals, and the first match in group order wins.
                // Example: with groups [a, b] and [c], setting c clears a and b, then marks c.
                var selectable = selectables.FirstOrDefault(x => x.Equals(value));

                if (selectable != null)
                {
                    foreach (var selectableBuffer in selectables)
                    {
                        selectableBuffer.IsSelected = false;
                    }

                    selectable.IsSelected = true;
                }
            }
        }

        public List<SelectionTableDataGroup<ISelection>> Source { get; set; }

        public bool ShouldHaveWhiteBackground { get; set; }

        public SelectionPageUtil(bool activateSaveButton, Context parentActivity)
        {
            _activateSaveButton = activateSaveButton;
            this._androidContext = parentActivity;
        }

        public void SetSource(IEnumerable<ISelection> selections)
        {
            Source = SelectionTableDataGroup<ISelection>.MapOldData(selections);
        }

        public void SetSource<TModel>(List<SelectionTableDataGroup<TModel>> selections) where TModel : ISelection
        {
            // Each group keeps its name while its items are viewed as ISelection, giving a single
            // common list type.
            Source = selections.Select(x => new SelectionTableDataGroup<ISelection>(x.Name, x.OfType<ISelection>())).ToList();
        }

        public void OpenSelectionPage()
        {
            Android.Content.Intent intent = AulaSelectionActivity.NewIntent(this._androidContext, new AulaSelectionActivity.AulaSelectionActivityArguments
            {
                OnItemSelected = OnItemSelected,
                OnBeforeItemSelected = OnBeforeItemSelected,
                Source = Source.ToList(),
                ToolbarTitle = PageTitle,
                ContentDescription = PageDescription,
                ActivateSaveButton = _activateSaveButton,
                ShouldHaveWhiteBackground = ShouldHaveWhiteBackground
            });
            
            this._androidContext.StartActivity(intent);
        }

        // On item selected from selection page.
        private async Task OnItemSelected(ISelection chosenItem)
        {
            // Assigns the field directly, bypassing the setter, so IsSelected flags are not
            // updated here.
            _selected = chosenItem;
            await (OnItemSelectedFromAulaSelectionActivity?.Invoke(chosenItem) ?? Task.CompletedTask);
        }

        private async Task<bool> OnBeforeItemSelected(ISelection chosenItem)
        {
            // Short-circuits: a missing delegate allows the choice without awaiting anything.
            return OnBeforeItemSelectedFromAulaSelectionActivity == null ||
                   (await OnBeforeItemSelectedFromAulaSelectionActivity.Invoke(chosenItem));
        }
    }
}
