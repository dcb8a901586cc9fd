/*
 * State for the page that edits a multiple selection. It works on its own list copy of the
 * incoming selection, toggles items in that list and asks the presenter to redraw the changed row.
 * GoBack navigates back and reports the final selection to the delegate in the completion handler.
 */
using System.Linq;
using TellaRa.Interfaces;

namespace TellaRa.Views.MultipleAulaSelectionEditor
{
    public class MultipleAulaSelectionPageViewModel
    {
        private IMultipleAulaSelectionPagePresenter _presenter;
        public readonly IControlWithText[] Source;
        public readonly List<IControlWithText> SelectedItems;
        private readonly IMultipleAulaSelectionPageDelegate _delegate;

        public MultipleAulaSelectionPageViewModel(IControlWithText[] source,
            IControlWithText[] selectedItems,
            IMultipleAulaSelectionPageDelegate @delegate)
        {
            this.Source = source;
            this.SelectedItems = selectedItems.ToList();
            this._delegate = @delegate;
        }

        public void SetPresenter(IMultipleAulaSelectionPagePresenter presenter)
        {
            _presenter = presenter;
        }

        public void ToggleSelected(IControlWithText item)
        {
            // The row is the item's index in Source by default equality, so an item not in Source
            // gives -1, which is then passed to ReloadRow.
            var row = Source.ToList().IndexOf(item);
            
            if (IsSelecting(item))
            {
                // The last selected item cannot be deselected, so a selection that holds one item
                // never drops to zero; this early return also skips the row reload.
                if (SelectedItems.Count == 1)
                {
                    return;
                }
                SelectedItems.Remove(item);
            }
            else
            {
                SelectedItems.Add(item);
            }

            _presenter.ReloadRow(row);
        }

        public bool IsSelecting(IControlWithText item)
        {
            return SelectedItems.Contains(item);
        }


        public void GoBack()
        {
            // OnFinish runs only in the completion handler, after navigation back completes, and
            // receives an array copy of the list.
            _presenter.NavigateBack(() =>
            {
                _delegate.OnFinish(SelectedItems.ToArray());
            });
        }

        

        public interface IMultipleAulaSelectionPageDelegate
        {
            void OnFinish(IControlWithText[] selectedItems);
        }

        public interface IMultipleAulaSelectionPagePresenter
        {
            void NavigateBack(System.Action completionHandler);
            void ReloadRow(int row);
        }
    }
}
