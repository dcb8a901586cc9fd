/*
 * Shows a grouped selection list as a dialog and passes picks back to the caller through two
 * events. The caller builds it with a source, subscribes to OnBeforeItemSelected, which can veto a
 * pick asynchronously, and to OnItemSelected. On a confirmed pick the dialog dismisses itself,
 * marks the item selected and raises OnItemSelected. The source is held only in memory. When
 * Android recreates the fragment through the parameterless constructor, Source is null and the
 * dialog closes itself.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.Droid.Views.SelectionListView;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    public class AulaSelectionDialogFragment: DialogFragment
    {
        public static string Tag = "AulaSelectionDialogFragment";

        SelectionListView.SelectionListView _selectionListView;

        public List<SelectionTableDataGroup<ISelection>> Source { get; }

        /// <summary>
        /// Android uses this constructor when it recreates the fragment, and in that case Source
        /// stays null.
        /// </summary>
        public AulaSelectionDialogFragment()
        {
        }

        public AulaSelectionDialogFragment(List<SelectionTableDataGroup<ISelection>> source)
        {
            this.Source = source;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With no source there is nothing to show. ShowsDialog is set to false so no empty
            // window appears, and DismissAllowingStateLoss is used because this can run after
            // state has been saved.
            if (Source == null)
            {
                ShowsDialog = false;
                DismissAllowingStateLoss();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Source == null)
            {
                // Returning no view matches the self-dismiss in OnCreate for a fragment without a
                // source.
                return null;
            }

            var view = inflater.Inflate(Resource.Layout.fragment_selection_dialog, container, false);

            _selectionListView = view.FindViewById<SelectionListView.SelectionListView>(Resource.Id.fragment_selection_dialog_selectionView);
            _selectionListView.SetData(Source);

            // The list view awaits this result before selecting, so the caller's handler can
            // refuse an item.
            _selectionListView.OnBeforeItemSelected += async (ISelection selection) => 
            {
                return await OnBeforeItemSelectedInvoke(selection);
            };

            _selectionListView.OnItemSelected += (ISelection selection) =>
            {
                OnItemSelectedInvoke(selection);
            };

            return view;
        }

        public delegate Task<bool> OnBeforeItemSelectedDelegate(ISelection chosenItem);
        public event OnBeforeItemSelectedDelegate OnBeforeItemSelected;

        async Task<bool> OnBeforeItemSelectedInvoke(ISelection selection)
        {
            // Copying the event to a local keeps it from becoming null between the check and the
            // call. With no subscriber a pick is always allowed. With several subscribers, only
            // the last handler's task is awaited.
            var handler = OnBeforeItemSelected;
            if (handler == null)
            {
                return true;
            }
            return await handler.Invoke(selection);
        }

        public delegate void OnItemSelectedDelegate(ISelection chosenItem);
        public event OnItemSelectedDelegate OnItemSelected;

        void OnItemSelectedInvoke(ISelection data)
        {
            // The dialog is dismissed before the item is marked and the event is raised, so
            // subscribers run after the dismiss has been requested.
            this.Dismiss();

            data.IsSelected = true;
            OnItemSelected?.Invoke(data);
        }
    }
}
