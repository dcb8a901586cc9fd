/*
 * A full-screen overlay of creation shortcuts. Init inflates the layout into this view and looks
 * up six rows, each a LinearLayout holding a FloatingActionButton. It gives every row an icon from
 * the responsible style set, an accessibility description and an upper-cased translated label.
 * Rows the PermissionManager denies are then hidden, and only after that does
 * SetButtonIconVisibility count the visible rows to decide whether icons still fit. No click
 * handlers are attached here; the rows, buttons and CloseButton are public members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.FloatingActionButton;
using I18NPortable;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Overview;

namespace TellaRa.Droid.Activities.Posts
{
    public class PostOverviewMultiCreationLayout : RelativeLayout
    {
        public FloatingActionButton HomeImageView { get; private set; }

        public LinearLayout HomeLayout;

        public FloatingActionButton CalendarImageView { get; private set; }

        public LinearLayout CalendarLayout;

        public FloatingActionButton MessageImageView { get; private set; }

        public LinearLayout MessageLayout;

        public FloatingActionButton GalleryImageView { get; private set; }

        public LinearLayout GalleryLayout;

        public LinearLayout ConversationMeetingLayout;
        public FloatingActionButton ConversationMeetingIv;

        public FloatingActionButton SecureDocumentImageView { get; private set; }

        public LinearLayout SecureDocumentLayout;
        /// <summary>
        /// Rows in insertion order: home, calendar, conversation meeting, message, gallery, secure
        /// note. SetButtonIconVisibility counts and walks only this list, so a row not added here
        /// is ignored by that check; CloseButton and AllCreation are not in it.
        /// </summary>
        List<LinearLayout> MultiCreateButtons = new List<LinearLayout>();

        public ImageView CloseButton { get; set; }

        public LinearLayout AllCreation;

        public PostOverviewMultiCreationLayout(Context context) : base(context)
        {
            Init();
        }

        public PostOverviewMultiCreationLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public PostOverviewMultiCreationLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        /// <summary>
        /// JNI wrapping constructor: it skips Init, so the view fields stay null and
        /// MultiCreateButtons stays empty when the instance wraps an existing Java object.
        /// </summary>
        protected PostOverviewMultiCreationLayout(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        void Init()
        {
            // Passing this with attachToRoot true makes the inflated rows children of this
            // RelativeLayout, which is what lets the FindViewById calls below resolve them.
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.view_post_overview_multicreation, this, true);

            this.SetBackgroundResource(Resource.Color.multicreate_overlay);

            HomeLayout = FindViewById<LinearLayout>(Resource.Id.home_layout);
            HomeImageView = FindViewById<FloatingActionButton>(Resource.Id.home_image);
            MultiCreateButtons.Add(HomeLayout);


            CalendarLayout = FindViewById<LinearLayout>(Resource.Id.calendar_layout);
            CalendarImageView = FindViewById<FloatingActionButton>(Resource.Id.calendar_image);
            MultiCreateButtons.Add(CalendarLayout);

            ConversationMeetingLayout = FindViewById<LinearLayout>(Resource.Id.conversation_meeting_layout);
            ConversationMeetingIv = FindViewById<FloatingActionButton>(Resource.Id.conversation_meeting_image);
            MultiCreateButtons.Add(ConversationMeetingLayout);

            MessageLayout = FindViewById<LinearLayout>(Resource.Id.message_layout);
            MessageImageView = FindViewById<FloatingActionButton>(Resource.Id.message_image);
            MultiCreateButtons.Add(MessageLayout);

            GalleryLayout = FindViewById<LinearLayout>(Resource.Id.galleri_layout);
            GalleryImageView = FindViewById<FloatingActionButton>(Resource.Id.galleri_image);
            MultiCreateButtons.Add(GalleryLayout);

            SecureDocumentLayout = FindViewById<LinearLayout>(Resource.Id.secure_note_layout);
            SecureDocumentImageView = FindViewById<FloatingActionButton>(Resource.Id.secure_note_image);
            MultiCreateButtons.Add(SecureDocumentLayout);

            CloseButton = FindViewById<ImageView>(Resource.Id.close_button);

            AllCreation = FindViewById<LinearLayout>(Resource.Id.all_creation_menu);

            // Icons are the unselected (false) tab-bar images, and the conversation meeting row
            // reuses the calendar image.
            var styleSetResponsible = Utils.Styles.StyleSet.AulaStyleSetManager.ResponsibleSet;

            HomeImageView.SetImageResource(styleSetResponsible.GetImageForTabBar("overview", false));
            CalendarImageView.SetImageResource(styleSetResponsible.GetImageForTabBar("calendar", false));
            ConversationMeetingIv.SetImageResource(styleSetResponsible.GetImageForTabBar("calendar", false));
            MessageImageView.SetImageResource(styleSetResponsible.GetImageForTabBar("messages", false));
            SecureDocumentImageView.SetImageResource(styleSetResponsible.GetImageForTabBar("documents", false));
            GalleryImageView.SetImageResource(styleSetResponsible.GetImageForTabBar("gallery", false));

            // Descriptions go on the row layouts rather than the inner buttons, and the close
            // button and the whole menu get their own.
            HomeLayout.ContentDescription = MultiCreateBtnViewModel.AccessCreatePostLabel;
            CalendarLayout.ContentDescription = MultiCreateBtnViewModel.AccessCreateEventLabel;
            ConversationMeetingLayout.ContentDescription = MultiCreateBtnViewModel.AccessCreateCommunicationEventLabel;
            MessageLayout.ContentDescription = MultiCreateBtnViewModel.AccessCreateMessageLabel;
            GalleryLayout.ContentDescription = MultiCreateBtnViewModel.AccessCreateAlbumLabel;
            SecureDocumentLayout.ContentDescription = MultiCreateBtnViewModel.AccessCreateSecureNoteLabel;
            CloseButton.ContentDescription = MultiCreateBtnViewModel.AccessCloseLabel;
            AllCreation.ContentDescription = MultiCreateBtnViewModel.AccessCreatePageLabel;

            FindViewById<TextView>(Resource.Id.newpost_home_text).Text = "POSTS_MENU_LABEL_HOME".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.newpost_calendar_text).Text = "CALENDAR_EVENT".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.newpost_message_text).Text = "MESSAGE_LABEL_CONTENTS".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.newpost_galleri_text).Text = "OVERVIEW_MENU_LABEL_GALLERY".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.conversation_meeting_title).Text = "EVENT_COMMUNICATION_EVENT_TYPE_TITLE".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.secure_note_title).Text = "DOCUMENTS_SECURE_CREATE_TITLE".Translate().ToUpper();

            // Only four rows are permission-gated; calendar and gallery stay visible regardless.
            // Hidden rows use Gone, so they take no space and drop out of the visible count in
            // SetButtonIconVisibility.
            if (!Services.Singleton.PermissionManager.Instance.CanBookConversationMeeting())
            {
                ConversationMeetingLayout.Visibility = ViewStates.Gone;
            }

            if (!Services.Singleton.PermissionManager.Instance.CanWritePost())
            {
                HomeLayout.Visibility = ViewStates.Gone;
            }

            if (!Services.Singleton.PermissionManager.Instance.CanWriteMessage())
            {
                MessageLayout.Visibility = ViewStates.Gone;
            }

            if (!Services.Singleton.PermissionManager.Instance.CanCreateFiles())
            {
                SecureDocumentLayout.Visibility = ViewStates.Gone;
            }

            // Must run after the permission checks above. Called earlier, every row would still be
            // Visible and the count would always be six.
            SetButtonIconVisibility();
        }

        /// <summary>
        /// On phones in landscape, hides the icon inside every row when more than four rows are
        /// visible, leaving text-only rows. Example: all permissions granted gives six visible
        /// rows, and 6 &gt; 4, so the icons go. Without post and message rights four rows remain, 4
        /// is not &gt; 4, so the icons stay. Tablets and portrait are never changed, and Init is
        /// the only caller.
        /// </summary>
        void SetButtonIconVisibility()
        {
            if (!Services.Singleton.DeviceManager.Instance.IsTablet)
            {
                if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
                {
                    int numberOfVisibleItems = MultiCreateButtons.Where(x => x.Visibility == ViewStates.Visible).ToList().Count;
                    if (numberOfVisibleItems > 4)
                    {
                        // The loop covers every row, including Gone ones, and expects each row
                        // layout to contain a child tagged button_image.
                        foreach (var button in MultiCreateButtons)
                        {
                            button.FindViewWithTag("button_image").Visibility = ViewStates.Gone;
                        }
                    }
                }
            }
        }
    }
}
