using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace TellaRa.Droid.Activities.Menu
{
    /// <summary>
    /// A sheet with a title over a list of entries; the current entry is marked, and a tapped
    /// entry is handed to OnItemClicked with its position.
    /// </summary>
    public class ModalBottomSheet<T> : DialogFragment where T : IBottomSheetData
    {
        private readonly string _title;
        private readonly List<T> _items;
        private readonly T _selectedItem;

        public event Action<T, int> OnItemClicked;

        public ModalBottomSheet(string title, List<T> items, T selectedItem)
        {
            _title = title;
            _items = items ?? new List<T>();
            _selectedItem = selectedItem;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            root.AddView(new TextView(Context) { Text = _title });
            for (var i = 0; i < _items.Count; i++)
            {
                var position = i;
                var item = _items[i];
                var row = new TextView(Context)
                {
                    Text = item.ItemTitle,
                    Selected = _selectedItem != null && item.ItemTitle == _selectedItem.ItemTitle
                };
                row.Click += (_, _) => OnItemClicked?.Invoke(item, position);
                root.AddView(row);
            }

            return root;
        }
    }
}
