/*
 * Shows a text field for a new message folder name and opens the keyboard on it. CreateNewFolder
 * passes the typed name and parent folder id to MessageFolderViewModel, and raises
 * CreateNewFolderSuccess when that reports success. The parent folder arrives through static
 * members: NewInstance stores the folder in StaticFolder through the constructor and its Id in
 * ParentFolderId. OnCreate then moves StaticFolder into the view model's CurrentFolder and clears
 * it. NewInstance must therefore run before OnCreate, and CreateNewFolder only after OnViewCreated
 * has found the EditText.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Utils;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Message.MessageFolders.ListItems;

namespace TellaRa.Droid.Activities.Messages.MessageFolder
{
	public class MessageCreateNewFolderFragment : AulaBaseFragment
	{
		private TextView _tvCreateFolder;
		private EditText _etCreateFolder;
		/// <summary>
		/// Static, so it is shared by all instances. It holds a folder only between the constructor
		/// and the next OnCreate, which clears it.
		/// </summary>
		public static IMessageFolderListItem StaticFolder;

		public event OnCreateNewFolderSuccess CreateNewFolderSuccess;
		private CreateFolderPageViewModel _createFolderPageViewModel = new CreateFolderPageViewModel();
		MessageFolderViewModel _messageFolderViewModel;
		/// <summary>
		/// Static and never cleared here, so it keeps the last value given to NewInstance, across
		/// instances.
		/// </summary>
		private static long? ParentFolderId { get; set; }

		public static MessageCreateNewFolderFragment NewInstance(IMessageFolderListItem folder)
		{
			MessageCreateNewFolderFragment fragment = new MessageCreateNewFolderFragment(folder);
			ParentFolderId = folder.Id;
			return fragment;
		}

		public MessageCreateNewFolderFragment()
		{
		}

		public MessageCreateNewFolderFragment(IMessageFolderListItem folder)
		{
			StaticFolder = folder;
		}
		
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			_messageFolderViewModel = new MessageFolderViewModel(false);
			
			// When a new instance comes from the parameterless constructor after the folder was
			// cleared, CurrentFolder is left unset.
			if (StaticFolder == null)
			{
				return;
			}
			
			_messageFolderViewModel.CurrentFolder = StaticFolder;
			
            // Cleared so a later instance cannot pick up this folder.
            StaticFolder = null;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.MessageFolderList_CreateNewFolder, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			CreateView(view);
			CreateTextResource();
			_etCreateFolder.RequestFocus();
			AndroidKeyboardUtils.ShowKeyboard(Activity, _etCreateFolder);
		}

		private void CreateView(View view)
		{
			_tvCreateFolder = view.FindViewById<TextView>(Resource.Id.tvFolder);
			_etCreateFolder = view.FindViewById<EditText>(Resource.Id.etFolderName);
		}

		private void CreateTextResource()
		{
			_tvCreateFolder.Text = CreateFolderPageViewModel.CREATE_FOLDER_INFO;
			_etCreateFolder.Hint = CreateFolderPageViewModel.CREATE_FOLDER_PLACEHOLDER;
			_etCreateFolder.SetHintTextColor(Microsoft.Maui.ApplicationModel.Platform.AppContext.Resources.GetColor (Resource.Color.colorHintTextMessageFolder));
		}

		public async Task CreateNewFolder()
		{
			_createFolderPageViewModel.FolderName = _etCreateFolder.Text;
			CloseKeyBoard();

			bool isSuccess = await _messageFolderViewModel.CreateNewFolder(_createFolderPageViewModel, ParentFolderId);
			
			// Checked after the await because the fragment's state can change while the request
			// runs.
			if (!this.CheckIfShouldContinue()) return;
			
			if (isSuccess)
			{
				// Subscribers hear only about success; a failed creation raises nothing here.
				CreateNewFolderSuccess.Invoke();
			}
		}

        public void CloseKeyBoard()
        {
			// Without a focused view there is no window token to hide the keyboard from, so the
			// method returns early.
			if (Activity.CurrentFocus == null)
            {
				return;
            }
			var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
			inputMethodManager.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.NotAlways);
		}

		public delegate void OnCreateNewFolderSuccess();
	}
}
