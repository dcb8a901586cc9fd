using System;
using Android.Content;
using Android.Widget;
using TellaRa.Utils;
using TellaRa.ViewModels.Gallery;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// One button of the bulk-action bar shown while several media are selected: the action's icon
    /// above its title. A tap runs the action only while the view model's Enabled value is true.
    /// </summary>
    public class MediaActionOptionItem : LinearLayout
    {
        private readonly ImageView _imageView;
        private readonly TextView _titleView;
        private MediaActionOptionViewModel _viewModel;
        private IDisposable _enabledSubscription;

        public MediaActionOptionItem(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
            _imageView = new ImageView(context);
            _titleView = new TextView(context);
            AddView(_imageView);
            AddView(_titleView);
            Click += (_, _) =>
            {
                if (_viewModel != null && _viewModel.Enabled.Value)
                {
                    _viewModel.OnTriggered?.Invoke(_viewModel.Option);
                }
            };
        }

        public void SetData(MediaActionOptionViewModel viewModel)
        {
            _enabledSubscription?.Dispose();
            _viewModel = viewModel;
            _titleView.Text = viewModel.Title;
            ContentDescription = viewModel.Title;
            if (viewModel.ImageResource is int imageResource && imageResource != 0)
            {
                _imageView.SetImageResource(imageResource);
            }
            Enabled = viewModel.Enabled.Value;
            _enabledSubscription = viewModel.Enabled.Subscribe(new Observer<bool> { OnNextAction = enabled => Enabled = enabled });
        }
    }
}
