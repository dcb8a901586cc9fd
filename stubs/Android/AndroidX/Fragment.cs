// Stand-in for the Android platform: the AndroidX Fragment, Activity and Lifecycle bindings. A
// fragment transaction attaches the fragment: it is created, its view made and put into the
// container, and it follows its activity's lifecycle.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Lifecycle
{
    public interface ILifecycleOwner : IJavaObject { Lifecycle Lifecycle { get; } }
    public interface ILifecycleObserver : IJavaObject { }
    public interface IDefaultLifecycleObserver : ILifecycleObserver
    {
        void OnCreate(ILifecycleOwner owner) { }
        void OnStart(ILifecycleOwner owner) { }
        void OnResume(ILifecycleOwner owner) { }
        void OnPause(ILifecycleOwner owner) { }
        void OnStop(ILifecycleOwner owner) { }
        void OnDestroy(ILifecycleOwner owner) { }
    }

    public class Lifecycle : Java.Lang.Object
    {
        private readonly List<ILifecycleObserver> _observers = new();
        private readonly ILifecycleOwner _owner;
        internal Lifecycle(ILifecycleOwner owner) { _owner = owner; }
        public State CurrentState { get; private set; } = State.Initialized;
        /// <summary>
        /// Adding does not replay past events in this stub, unlike AndroidX, which brings a new
        /// observer up to the current state at once.
        /// </summary>
        public void AddObserver(ILifecycleObserver observer) { lock (_observers) _observers.Add(observer); }
        public void RemoveObserver(ILifecycleObserver observer) { lock (_observers) _observers.Remove(observer); }

        internal void Move(State to)
        {
            List<IDefaultLifecycleObserver> observers;
            lock (_observers) observers = _observers.OfType<IDefaultLifecycleObserver>().ToList();
            var from = CurrentState;
            CurrentState = to;
            foreach (var o in observers)
            {
                if (from < State.Created && to >= State.Created) o.OnCreate(_owner);
                if (from < State.Started && to >= State.Started) o.OnStart(_owner);
                if (from < State.Resumed && to >= State.Resumed) o.OnResume(_owner);
                if (from >= State.Resumed && to < State.Resumed) o.OnPause(_owner);
                if (from >= State.Started && to < State.Started) o.OnStop(_owner);
                if (to == State.Destroyed) o.OnDestroy(_owner);
            }
        }

        public enum State { Destroyed = 0, Initialized = 1, Created = 2, Started = 3, Resumed = 4 }
    }

    /// <summary>The app's process as a whole: started while any activity is started.</summary>
    public class ProcessLifecycleOwner : Java.Lang.Object, ILifecycleOwner
    {
        private static readonly ProcessLifecycleOwner Instance = new ProcessLifecycleOwner();
        private int _started, _resumed;
        private ProcessLifecycleOwner() { Lifecycle = new Lifecycle(this); Lifecycle.Move(Lifecycle.State.Created); }
        public Lifecycle Lifecycle { get; }
        public static ILifecycleOwner Get() => Instance;
        internal static void ActivityStarted() { if (Instance._started++ == 0) Instance.Lifecycle.Move(Lifecycle.State.Started); }
        internal static void ActivityResumed() { if (Instance._resumed++ == 0) Instance.Lifecycle.Move(Lifecycle.State.Resumed); }
        /// <summary>
        /// The process moves back as soon as the count reaches zero here, while AndroidX sends
        /// pause and stop after a short delay, so that an activity recreated for a configuration
        /// change does not count.
        /// </summary>
        internal static void ActivityPaused() { if (--Instance._resumed == 0) Instance.Lifecycle.Move(Lifecycle.State.Started); }
        internal static void ActivityStopped() { if (--Instance._started == 0) Instance.Lifecycle.Move(Lifecycle.State.Created); }
    }
}

namespace AndroidX.Activity
{
    using AndroidX.Lifecycle;

    public abstract class OnBackPressedCallback : Java.Lang.Object
    {
        protected OnBackPressedCallback(bool enabled) { Enabled = enabled; }
        public virtual bool Enabled { get; set; }
        public abstract void HandleOnBackPressed();
        public void Remove() => Dispatcher?.Remove(this);
        internal OnBackPressedDispatcher Dispatcher { get; set; }
    }

    public class OnBackPressedDispatcher : Java.Lang.Object
    {
        private readonly List<OnBackPressedCallback> _callbacks = new();
        private readonly Action _fallback;
        internal OnBackPressedDispatcher(Action fallback) { _fallback = fallback; }
        public void AddCallback(OnBackPressedCallback callback) { callback.Dispatcher = this; _callbacks.Add(callback); }
        /// <summary>
        /// The owner is ignored in this stub, so the callback stays until removed, unlike AndroidX,
        /// which adds it when the owner starts, takes it out when the owner stops and drops it when
        /// the owner is destroyed.
        /// </summary>
        public void AddCallback(ILifecycleOwner owner, OnBackPressedCallback callback) => AddCallback(callback);
        internal void Remove(OnBackPressedCallback callback) => _callbacks.Remove(callback);
        public bool HasEnabledCallbacks => _callbacks.Any(c => c.Enabled);
        /// <summary>The newest enabled callback handles the back press; with none, the activity's default runs.</summary>
        public void OnBackPressed()
        {
            var callback = _callbacks.LastOrDefault(c => c.Enabled);
            if (callback != null) callback.HandleOnBackPressed(); else _fallback();
        }
    }

    public class ComponentActivity : Android.App.Activity, ILifecycleOwner
    {
        private OnBackPressedDispatcher _dispatcher;
        private readonly Dictionary<int, (Result.IActivityResultCallback Callback, Result.Contract.ActivityResultContract Contract)> _launchers = new();
        public ComponentActivity() { Lifecycle = new Lifecycle(this); }
        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : this() { }
        public Lifecycle Lifecycle { get; }
        public OnBackPressedDispatcher OnBackPressedDispatcher => _dispatcher ??= new OnBackPressedDispatcher(() => base.OnBackPressed());
        public override void OnBackPressed() => OnBackPressedDispatcher.OnBackPressed();

        /// <summary>
        /// No lifecycle check in this stub, while AndroidX throws if an activity registers once it
        /// has reached started.
        /// </summary>
        public Result.ActivityResultLauncher RegisterForActivityResult(Result.Contract.ActivityResultContract contract, Result.IActivityResultCallback callback)
        {
            var requestCode = 0x10000 + _launchers.Count;
            _launchers[requestCode] = (callback, contract);
            return new Result.ActivityResultLauncher(this, requestCode, contract);
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (_launchers.TryGetValue(requestCode, out var launcher))
                launcher.Callback.OnActivityResult(launcher.Contract.ParseResult((int)resultCode, data));
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); Lifecycle.Move(Lifecycle.State.Created); }
        protected override void OnStart() { base.OnStart(); Lifecycle.Move(Lifecycle.State.Started); ProcessLifecycleOwner.ActivityStarted(); }
        protected override void OnResume() { base.OnResume(); Lifecycle.Move(Lifecycle.State.Resumed); ProcessLifecycleOwner.ActivityResumed(); }
        protected override void OnPause() { base.OnPause(); Lifecycle.Move(Lifecycle.State.Started); ProcessLifecycleOwner.ActivityPaused(); }
        protected override void OnStop() { base.OnStop(); Lifecycle.Move(Lifecycle.State.Created); ProcessLifecycleOwner.ActivityStopped(); }
        protected override void OnDestroy() { base.OnDestroy(); Lifecycle.Move(Lifecycle.State.Destroyed); }
    }
}

namespace AndroidX.Activity.Result
{
    public interface IActivityResultCallback : IJavaObject { void OnActivityResult(Java.Lang.Object result); }

    public class ActivityResult : Java.Lang.Object
    {
        public ActivityResult(int resultCode, Intent data) { ResultCode = resultCode; Data = data; }
        public int ResultCode { get; }
        public Intent Data { get; }
    }

    public class ActivityResultLauncher : Java.Lang.Object
    {
        private readonly Android.App.Activity _activity;
        private readonly int _requestCode;
        private readonly Contract.ActivityResultContract _contract;
        internal ActivityResultLauncher(Android.App.Activity activity, int requestCode, Contract.ActivityResultContract contract) { _activity = activity; _requestCode = requestCode; _contract = contract; }
        public void Launch(Java.Lang.Object input) => _activity.StartActivityForResult(_contract.CreateIntent(_activity, input), _requestCode);
        /// <summary>
        /// Does nothing here, so the callback stays registered, unlike AndroidX, which removes it.
        /// </summary>
        public void Unregister() { }
    }
}

namespace AndroidX.Activity.Result.Contract
{
    public abstract class ActivityResultContract : Java.Lang.Object
    {
        public abstract Intent CreateIntent(Context context, Java.Lang.Object input);
        public abstract Java.Lang.Object ParseResult(int resultCode, Intent intent);
    }

    public static class ActivityResultContracts
    {
        public class StartActivityForResult : ActivityResultContract
        {
            public override Intent CreateIntent(Context context, Java.Lang.Object input) => (Intent)input;
            public override Java.Lang.Object ParseResult(int resultCode, Intent intent) => new ActivityResult(resultCode, intent);
        }
    }
}

namespace AndroidX.Fragment.App
{
    using AndroidX.Lifecycle;

    public class Fragment : Java.Lang.Object, ILifecycleOwner
    {
        private View _view;
        private FragmentManager _childFragmentManager;

        public Fragment() { Lifecycle = new Lifecycle(this); }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        public Lifecycle Lifecycle { get; }
        public Bundle Arguments { get; set; }
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Fragment ParentFragment { get; internal set; }
        public FragmentManager ParentFragmentManager { get; internal set; }
        public FragmentManager FragmentManager => ParentFragmentManager;
        public FragmentManager ChildFragmentManager => _childFragmentManager ??= new FragmentManager(Activity, this);
        public View View => _view;
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && _view != null;
        public bool IsHidden { get; internal set; }
        /// <summary>As on Android, true from the start of OnResume to the start of OnPause.</summary>
        public bool IsResumed { get; private set; }
        public bool IsDetached { get; internal set; }
        public bool IsRemoving { get; internal set; }
        public bool UserVisibleHint { get; set; } = true;
        public bool RetainInstance { get; set; }
        public bool HasOptionsMenu { get; private set; }
        public Android.Content.Res.Resources Resources => Activity?.Resources ?? Android.Content.Res.Resources.System;
        public LayoutInflater LayoutInflater => new LayoutInflater(Activity);
        public Fragment TargetFragment { get; private set; }

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException($"Fragment {GetType().Name} not attached to an activity.");
        public Context RequireContext() => RequireActivity();
        public View RequireView() => _view ?? throw new Java.Lang.IllegalStateException("Fragment did not return a View from onCreateView.");
        public Bundle RequireArguments() => Arguments ?? throw new Java.Lang.IllegalStateException("Fragment does not have any arguments.");
        public string GetString(int resId) => Resources.GetString(resId);
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        /// <summary>
        /// The request code is dropped in this stub, while AndroidX keeps it as the target request
        /// code.
        /// </summary>
        public void SetTargetFragment(Fragment fragment, int requestCode) => TargetFragment = fragment;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnLowMemory() { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void SetMenuVisibility(bool menuVisible) { }

        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            // The result comes back to this fragment, however deep it is nested.
            RequireActivity().ResultFragments[requestCode] = this;
            RequireActivity().StartActivityForResult(intent, requestCode);
        }
        /// <summary>
        /// Shows no prompt here: the result comes back at once with each permission's current
        /// state, while AndroidX asks the user and answers later.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(PermissionState.Check).ToArray());

        internal void Attach(FragmentActivity activity, FragmentManager manager, ViewGroup container)
        {
            Activity = activity;
            ParentFragmentManager = manager;
            IsAdded = true;
            OnAttach(activity);
            OnCreate(null);
            Lifecycle.Move(Lifecycle.State.Created);
            _view = OnCreateView(new LayoutInflater(activity), container, null);
            if (_view != null)
            {
                if (_view.Parent is ViewGroup parent) parent.RemoveView(_view);
                container?.AddView(_view);
                // Children added while this view was being made go into their containers now.
                _childFragmentManager?.PlaceViews(_view);
                OnViewCreated(_view, null);
            }
            OnActivityCreated(null);
            if (activity != null && activity.IsStarted)
            {
                Start();
                if (activity.IsActivityResumed) Resume();
            }
        }

        internal void ConfigurationChanged(Android.Content.Res.Configuration newConfig) { OnConfigurationChanged(newConfig); _childFragmentManager?.DispatchConfigurationChanged(newConfig); }
        internal void Start() { if (Lifecycle.CurrentState >= Lifecycle.State.Started || !IsAdded) return; OnStart(); Lifecycle.Move(Lifecycle.State.Started); _childFragmentManager?.DispatchStart(); }
        /// <summary>Kept at started by a pager that resumes only its current page, as on Android.</summary>
        internal bool HeldAtStarted;
        internal void Resume() { if (Lifecycle.CurrentState >= Lifecycle.State.Resumed || !IsAdded || HeldAtStarted) return; IsResumed = true; OnResume(); Lifecycle.Move(Lifecycle.State.Resumed); _childFragmentManager?.DispatchResume(); }
        internal void Pause() { if (Lifecycle.CurrentState < Lifecycle.State.Resumed) return; _childFragmentManager?.DispatchPause(); IsResumed = false; OnPause(); Lifecycle.Move(Lifecycle.State.Started); }
        internal void Stop() { Pause(); if (Lifecycle.CurrentState < Lifecycle.State.Started) return; _childFragmentManager?.DispatchStop(); OnStop(); Lifecycle.Move(Lifecycle.State.Created); }

        internal void Detach()
        {
            Stop();
            _childFragmentManager?.DispatchDestroy();
            IsRemoving = true;
            if (_view != null)
            {
                OnDestroyView();
                (_view.Parent as ViewGroup)?.RemoveView(_view);
                _view = null;
            }
            OnDestroy();
            Lifecycle.Move(Lifecycle.State.Destroyed);
            OnDetach();
            IsAdded = false;
            Activity = null;
        }

        public static Fragment Instantiate(Context context, string fname) => (Fragment)Activator.CreateInstance(Type.GetType(fname));
    }

    public class DialogFragment : Fragment, IDialogInterface
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public virtual void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
            Dialog = OnCreateDialog(null);
            if (View != null) { (View.Parent as ViewGroup)?.RemoveView(View); Dialog.SetContentView(View); }
            Dialog.Show();
        }
        /// <summary>
        /// OnDismiss and OnCancel are never called in this stub, while AndroidX calls OnDismiss
        /// when the dialog goes away.
        /// </summary>
        public virtual void Dismiss() { Dialog?.Dismiss(); ParentFragmentManager?.BeginTransaction().Remove(this).Commit(); }
        public void DismissAllowingStateLoss() => Dismiss();
        public void Cancel() => Dismiss();
        public virtual void OnDismiss(IDialogInterface dialog) { }
        public virtual void OnCancel(IDialogInterface dialog) { }
        /// <summary>
        /// Style and theme are ignored here, unlike AndroidX, which uses them when it makes the
        /// dialog.
        /// </summary>
        public void SetStyle(int style, int theme) { }
    }

    /// <summary>A fragment around a list: the list is the view with the platform's id "list" in its view.</summary>
    public class ListFragment : Fragment
    {
        private Android.Widget.IListAdapter _adapter;
        private Android.Widget.ListView _list;
        public Android.Widget.IListAdapter ListAdapter { get => _adapter; set { _adapter = value; if (ListView != null) ListView.Adapter = value; } }
        public Android.Widget.ListView ListView
        {
            get
            {
                if (_list != null || View == null) return _list;
                _list = View as Android.Widget.ListView ?? View.FindViewById<Android.Widget.ListView>(Android.Resource.Id.List);
                if (_list != null) _list.ItemClick += (s, e) => OnListItemClick(_list, e.View, e.Position, e.Id);
                return _list;
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
            new Android.Widget.ListView(inflater.Context) { Id = Android.Resource.Id.List, Adapter = ListAdapter };
        public virtual void OnListItemClick(Android.Widget.ListView l, View v, int position, long id) { }
    }

    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        private FragmentManager _fragmentManager;
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public FragmentManager SupportFragmentManager => _fragmentManager ??= new FragmentManager(this, null);
        internal bool IsStarted => Lifecycle.CurrentState >= Lifecycle.State.Started;
        internal bool IsActivityResumed => Lifecycle.CurrentState >= Lifecycle.State.Resumed;

        /// <summary>As on Android, the activity's fragments hear of the change too.</summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { base.OnConfigurationChanged(newConfig); _fragmentManager?.DispatchConfigurationChanged(newConfig); }
        protected override void OnStart() { base.OnStart(); _fragmentManager?.DispatchStart(); }
        protected override void OnResume() { base.OnResume(); _fragmentManager?.DispatchResume(); }
        protected override void OnPause() { _fragmentManager?.DispatchPause(); base.OnPause(); }
        protected override void OnStop() { _fragmentManager?.DispatchStop(); base.OnStop(); }
        protected override void OnDestroy() { _fragmentManager?.DispatchDestroy(); base.OnDestroy(); }

        protected override IMenu CreateOptionsMenu()
        {
            var menu = base.CreateOptionsMenu();
            foreach (var fragment in _fragmentManager?.Fragments ?? new List<Fragment>())
                if (fragment.HasOptionsMenu && fragment.IsVisible) fragment.OnCreateOptionsMenu(menu, new MenuInflater());
            return menu;
        }

        public override bool PerformOptionsItemSelected(IMenuItem item) =>
            base.PerformOptionsItemSelected(item) ||
            (_fragmentManager?.Fragments ?? new List<Fragment>()).Any(f => f.HasOptionsMenu && f.IsVisible && f.OnOptionsItemSelected(item));

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (ResultFragments.Remove(requestCode, out var requester)) { requester.OnActivityResult(requestCode, (int)resultCode, data); return; }
            foreach (var fragment in _fragmentManager?.Fragments ?? new List<Fragment>()) fragment.OnActivityResult(requestCode, (int)resultCode, data);
        }

        /// <summary>The fragments that started an activity for a result, by request code.</summary>
        internal Dictionary<int, Fragment> ResultFragments { get; } = new();
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _activity;
        private readonly Fragment _parent;
        private readonly List<Fragment> _added = new();
        private readonly Stack<List<(Op Op, Fragment Fragment, int ContainerId, string Tag)>> _backStack = new();
        private readonly List<IOnBackStackChangedListener> _backStackListeners = new();

        internal FragmentManager(FragmentActivity activity, Fragment parent) { _activity = activity; _parent = parent; }
        internal bool HostResumed => _parent != null ? _parent.IsResumed : _activity?.IsActivityResumed == true;

        public IList<Fragment> Fragments => _added.ToList();
        public int BackStackEntryCount => _backStack.Count;
        public bool IsDestroyed => _activity?.IsDestroyed ?? false;
        /// <summary>
        /// Always false here, while AndroidX gives true once the host has saved its state.
        /// </summary>
        public bool IsStateSaved => false;
        public event EventHandler BackStackChanged;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.Id == id);
        public Fragment FindFragmentByTag(string tag) => _added.LastOrDefault(f => f.Tag == tag);
        /// <summary>
        /// Transactions run during Commit in this stub, so nothing is ever pending, while AndroidX
        /// runs commits later on the main thread.
        /// </summary>
        public bool ExecutePendingTransactions() => false;
        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) => _backStackListeners.Add(listener);
        public void RemoveOnBackStackChangedListener(IOnBackStackChangedListener listener) => _backStackListeners.Remove(listener);

        public void PopBackStack() => PopBackStackImmediate();
        /// <summary>
        /// The name is ignored in this stub: nonzero flags pop every entry and zero flags pop only
        /// the top one, while AndroidX pops back to the named entry.
        /// </summary>
        public void PopBackStack(string name, int flags) { while (PopBackStackImmediate() && flags != 0) { } }
        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0) return false;
            var ops = _backStack.Pop();
            foreach (var (op, fragment, containerId, tag) in Enumerable.Reverse(ops))
                switch (op)
                {
                    case Op.Add: Remove(fragment); break;
                    case Op.Remove: Add(fragment, containerId, tag); break;
                }
            BackStackChangedNow();
            return true;
        }

        private void BackStackChangedNow()
        {
            foreach (var listener in _backStackListeners.ToList()) listener.OnBackStackChanged();
            BackStackChanged?.Invoke(this, EventArgs.Empty);
        }

        private ViewGroup Container(int containerId) =>
            containerId == 0 ? null : (_parent?.View?.FindViewById(containerId) ?? _activity?.FindViewById(containerId)) as ViewGroup;

        internal void Add(Fragment fragment, int containerId, string tag)
        {
            fragment.Id = containerId;
            fragment.Tag = tag;
            fragment.ParentFragment = _parent;
            fragment.IsRemoving = false;
            _added.Add(fragment);
            fragment.Attach(_activity, this, Container(containerId));
        }

        internal void Remove(Fragment fragment)
        {
            if (!_added.Remove(fragment)) return;
            fragment.Detach();
        }

        internal void Execute(List<(Op Op, Fragment Fragment, int ContainerId, string Tag)> ops, bool addToBackStack)
        {
            var done = new List<(Op, Fragment, int, string)>();
            foreach (var (op, fragment, containerId, tag) in ops)
            {
                switch (op)
                {
                    case Op.Add: Add(fragment, containerId, tag); done.Add((Op.Add, fragment, containerId, tag)); break;
                    case Op.Remove: var at = fragment.Id; var t = fragment.Tag; Remove(fragment); done.Add((Op.Remove, fragment, at, t)); break;
                    case Op.Replace:
                        // As on Android, a fragment that the container already holds stays as it is.
                        foreach (var old in _added.Where(f => f.Id == containerId && f != fragment).ToList()) { Remove(old); done.Add((Op.Remove, old, containerId, old.Tag)); }
                        if (!_added.Contains(fragment)) { Add(fragment, containerId, tag); done.Add((Op.Add, fragment, containerId, tag)); }
                        break;
                    // Hide, Show, Detach and Attach are not put in the back stack record, so
                    // popping does not undo them, unlike AndroidX.
                    case Op.Hide: fragment.IsHidden = true; if (fragment.View != null) fragment.View.Visibility = ViewStates.Gone; fragment.OnHiddenChanged(true); break;
                    case Op.Show: fragment.IsHidden = false; if (fragment.View != null) fragment.View.Visibility = ViewStates.Visible; fragment.OnHiddenChanged(false); break;
                    // Only takes the view out of its container in this stub, while AndroidX
                    // destroys the fragment's view and Attach makes a new one.
                    case Op.Detach: if (fragment.View != null) (fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View); fragment.IsDetached = true; break;
                    case Op.Attach: if (fragment.View != null && fragment.View.Parent == null) Container(fragment.Id)?.AddView(fragment.View); fragment.IsDetached = false; break;
                }
            }
            if (addToBackStack) { _backStack.Push(done); BackStackChangedNow(); }
        }

        internal void PlaceViews(View parentView)
        {
            foreach (var f in _added.Where(f => f.View != null && f.View.Parent == null)) (parentView.FindViewById(f.Id) as ViewGroup)?.AddView(f.View);
        }

        internal void DispatchStart() { foreach (var f in _added.ToList()) f.Start(); }
        internal void DispatchConfigurationChanged(Android.Content.Res.Configuration newConfig) { foreach (var f in _added.ToList()) f.ConfigurationChanged(newConfig); }
        internal void DispatchResume() { foreach (var f in _added.ToList()) f.Resume(); }
        internal void DispatchPause() { foreach (var f in _added.ToList()) f.Pause(); }
        internal void DispatchStop() { foreach (var f in _added.ToList()) f.Stop(); }
        internal void DispatchDestroy() { foreach (var f in _added.ToList()) Remove(f); }

        internal enum Op { Add, Remove, Replace, Hide, Show, Detach, Attach }

        public interface IOnBackStackChangedListener : IJavaObject { void OnBackStackChanged(); }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitFragmentOpen = 4097;
        public const int TransitFragmentClose = 8194;
        public const int TransitFragmentFade = 4099;
        private readonly FragmentManager _manager;
        private readonly List<(FragmentManager.Op, Fragment, int, string)> _ops = new();
        private bool _addToBackStack;
        private bool _committed;
        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { _ops.Add((FragmentManager.Op.Add, fragment, containerViewId, tag)); return this; }
        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { _ops.Add((FragmentManager.Op.Replace, fragment, containerViewId, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { _ops.Add((FragmentManager.Op.Remove, fragment, 0, null)); return this; }
        public FragmentTransaction Hide(Fragment fragment) { _ops.Add((FragmentManager.Op.Hide, fragment, 0, null)); return this; }
        public FragmentTransaction Show(Fragment fragment) { _ops.Add((FragmentManager.Op.Show, fragment, 0, null)); return this; }
        public FragmentTransaction Detach(Fragment fragment) { _ops.Add((FragmentManager.Op.Detach, fragment, 0, null)); return this; }
        public FragmentTransaction Attach(Fragment fragment) { _ops.Add((FragmentManager.Op.Attach, fragment, 0, null)); return this; }
        public FragmentTransaction AddToBackStack(string name) { _addToBackStack = true; return this; }
        /// <summary>
        /// Transitions and animations set here and below are ignored in this stub.
        /// </summary>
        public FragmentTransaction SetTransition(int transit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;
        public FragmentTransaction DisallowAddToBackStack() { _addToBackStack = false; return this; }
        public int Commit()
        {
            if (_committed) throw new Java.Lang.IllegalStateException("commit already called");
            _committed = true;
            _manager.Execute(_ops, _addToBackStack);
            // Gives the back stack size after the push, so the first entry gets 1, while AndroidX
            // gives the entry's index, 0 for the first; without the back stack both give -1.
            return _addToBackStack ? _manager.BackStackEntryCount : -1;
        }
        public int CommitAllowingStateLoss() => Commit();
        public void CommitNow() => Commit();
        public void CommitNowAllowingStateLoss() => Commit();
    }

    /// <summary>A pager adapter that hands out fragments: each page's fragment is attached to the pager.</summary>
    public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorResumeOnlyCurrentFragment = 1;
        private readonly FragmentManager _manager;
        private readonly Dictionary<int, Fragment> _pages = new();
        private readonly int _behavior;
        private Fragment _primary;
        protected FragmentPagerAdapter(FragmentManager fm) { _manager = fm; }
        protected FragmentPagerAdapter(FragmentManager fm, int behavior) { _manager = fm; _behavior = behavior; }
        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // Cached by position in this stub, while AndroidX looks up an existing fragment by its
            // tag in the manager and reattaches it.
            if (_pages.TryGetValue(position, out var existing)) return existing;
            var fragment = GetItem(position);
            _pages[position] = fragment;
            // With BehaviorResumeOnlyCurrentFragment a page that is not the current one stays started.
            if (_behavior == BehaviorResumeOnlyCurrentFragment && fragment != _primary) fragment.HeldAtStarted = true;
            // A pager with no id gets a generated one in this stub, while AndroidX throws for a
            // pager without an id.
            if (container.Id == View.NoId) container.Id = View.GenerateViewId();
            _manager.BeginTransaction().Add(container.Id, fragment, "android:switcher:" + container.Id + ":" + GetItemId(position)).Commit();
            return fragment;
        }
        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (_behavior != BehaviorResumeOnlyCurrentFragment || fragment == _primary) return;
            if (_primary != null) { _primary.HeldAtStarted = true; _primary.Pause(); }
            _primary = fragment;
            if (fragment == null) return;
            fragment.HeldAtStarted = false;
            if (_manager.HostResumed) fragment.Resume();
        }
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            _pages.Remove(position);
            // Removes the fragment even for this adapter, while AndroidX's FragmentPagerAdapter
            // only detaches it and keeps it in the manager for later reuse.
            if (@object is Fragment fragment) _manager.BeginTransaction().Remove(fragment).Commit();
        }
    }

    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior) : base(fm, behavior) { }
        /// <summary>
        /// Saves nothing here, unlike AndroidX, which keeps each page's saved fragment state.
        /// </summary>
        public override IParcelable SaveState() => null;
    }
}
