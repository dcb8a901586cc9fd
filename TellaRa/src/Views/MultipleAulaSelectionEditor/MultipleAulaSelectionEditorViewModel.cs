/*
 * Backs a field that shows a multiple selection as one comma-joined line and opens a separate page
 * to edit it. SetPresenter and SetSource must be called before OnClick. OnClick hands the source
 * and current selection to a new page view model, with this object as its delegate. When the page
 * finishes, OnFinish stores the result, rebinds the text and raises OnSelectedItemsChange.
 */
using TellaRa.Interfaces;

namespace TellaRa.Views.MultipleAulaSelectionEditor
{
    public class MultipleAulaSelectionEditorViewModel : MultipleAulaSelectionPageViewModel.IMultipleAulaSelectionPageDelegate
    {
        private IMultipleAulaSectionEditorPresenter _presenter;
        /// <summary>
        /// Starts empty and never becomes null, because SetSelected replaces a null input with an
        /// empty array.
        /// </summary>
        private IControlWithText[] _selectedItems = new IControlWithText[] {};
        private IControlWithText[] _source;

        public System.Action<IControlWithText[]> OnSelectedItemsChange;
        
        public void SetPresenter(IMultipleAulaSectionEditorPresenter presenter)
        {
            _presenter = presenter;
        }

        public void SetSource(IEnumerable<IControlWithText> source)
        {
            // ToArray takes a snapshot, so later changes to the passed sequence do not reach the
            // page; a null source throws.
            this._source = source.ToArray();
        }

        /// <summary>
        /// Get selected items by using generic type. Items of other types are skipped.
        /// </summary>
        public TData[] GetSelectedItem<TData>() where TData: IControlWithText
        {
            return _selectedItems.OfType<TData>().ToArray();
        }

        /// <summary>
        /// Get selected item with Dynamic type. Better to use GetSelectedItem.
        /// </summary>
        public IControlWithText[] GetSelectedItem()
        {
            return _selectedItems;
        }
        
        public void SetSelected(IEnumerable<IControlWithText> selectedItems, bool invokeSelected = false)
        {
            _selectedItems = selectedItems?.ToArray() ?? new IControlWithText[] {};
            // Items with texts "A" and "B" bind "A, B", and an empty selection binds an empty
            // string.
            var selectedText = string.Join(", ", _selectedItems.Select((x) => x.Text));
            
            //Bind selected texts
            _presenter.BindSelectedText(selectedText);

            // Selection made on the page raises the event through OnFinish; other SetSelected
            // calls stay silent unless they pass true.
            if (invokeSelected)
            {
                OnSelectedItemsChange?.Invoke(_selectedItems);
            }
            
        }

        public void OnClick()
        {
            var multipleAulaSelectionPageViewModel = new MultipleAulaSelectionPageViewModel(_source, _selectedItems, this);
            _presenter.NavigateToSelectionPage(multipleAulaSelectionPageViewModel);
        }

        public void OnFinish(IControlWithText[] selectedItems)
        {
            SetSelected(selectedItems, invokeSelected: true);
        }
    }
}
