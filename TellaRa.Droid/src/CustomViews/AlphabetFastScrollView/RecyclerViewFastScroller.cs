/*
 * Side fast-scroll strip made of a letter column and a bubble label that follows the finger. The
 * host passes the main list to SetRecyclerView and the letters to SetUpAlphabet, and each letter's
 * Possition is the main-list index it jumps to. Touching the column runs OnTouch: it highlights
 * the letter under the finger, scrolls the main list there, shows the bubble at finger height, and
 * maps that height to a letter again. Lifting the finger or cancelling fades the bubble out.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace TellaRa.Droid.CustomViews.AlphabetFastScrollView
{
    public class RecyclerViewFastScroller : LinearLayout, View.IOnTouchListener
    {
        public interface BubbleTextGetter
        {
            string GetTextToShowInBubble(int pos);
        }

        private RecyclerView _recyclerView;
        private List<AlphabetItem> _alphabets;
        private RecyclerView _alphabetRecyclerView;
        private AlphabletScrollerAdapter _alphabetAdapter;
        private bool _isInitialized = false;
        /// <summary>
        /// Strip height from the last layout pass; SetPosition uses it to keep the bubble inside
        /// the strip.
        /// </summary>
        private int _height;
        /// <summary>
        /// Only one fade runs at a time, because each new fade cancels the previous one first.
        /// </summary>
        private ObjectAnimator _currentAnimator = null;
        private static int BUBBLE_ANIMATION_DURATION = 10;
        private TextView _bubble;
        public bool AllowBubble;

        /// <summary>
        /// Both end and cancel leave the bubble invisible with no animator recorded. Cancelling a
        /// hide fade therefore hides the bubble too, and OnTouch relies on that Invisible state to
        /// fade it back in.
        /// </summary>
        internal class BubbleEventListener : AnimatorListenerAdapter
        {
            private RecyclerViewFastScroller _scroll;
            public BubbleEventListener(RecyclerViewFastScroller scroller) => _scroll = scroller;

            public override void OnAnimationEnd(Animator animation)
            {
                base.OnAnimationEnd(animation);
                _scroll._bubble.Visibility = ViewStates.Invisible;
                _scroll._currentAnimator = null;
            }

            public override void OnAnimationCancel(Animator animation)
            {
                base.OnAnimationCancel(animation);
                _scroll._bubble.Visibility = ViewStates.Invisible;
                _scroll._currentAnimator = null;
            }
        }

        public RecyclerViewFastScroller(Android.Content.Context context) : base(context)
        {
            Initialize(context);
        }

        public RecyclerViewFastScroller(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public RecyclerViewFastScroller(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        private void Initialize(Android.Content.Context context)
        {
            if (_isInitialized)
                return;
            _isInitialized = true;

            // Turning off child clipping lets children such as the bubble draw outside their own
            // bounds.
            Orientation = Android.Widget.Orientation.Horizontal;
            SetClipChildren(false);
            Inflate(context, Resource.Layout.lyt_fast_scroller, this);
            _alphabetRecyclerView = FindViewById<RecyclerView>(Resource.Id.fastscroller_alphabet_recyclerview);
            _alphabetRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(context));
            _bubble = FindViewById<TextView>(Resource.Id.fastscroller_bubble);
            _bubble.Visibility = ViewStates.Invisible;
            // Touches on the column reach OnTouch first, which forwards them to the column after
            // doing its own work.
            _alphabetRecyclerView.SetOnTouchListener(this);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            _height = h;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Move)
            {
                var y = e.GetY();
                SetRecyclerViewPosition(y);
                return true;
            }
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// SetUpAlphabet must have run once a main list is set, because the letter list is indexed
        /// directly here.
        /// </summary>
        private void SetRecyclerViewPosition(float y)
        {   
            if (_recyclerView != null)
            {
                int itemCount = _alphabetRecyclerView.GetAdapter().ItemCount;
                // The finger height becomes a fraction of the column height, capped at 1 at or
                // below the bottom edge. For 26 letters in a 520-pixel column, y = 130 gives 0.25
                // and letter 6. y = 600 gives 1.0 and 26, which is clamped to 25. A negative y
                // clamps to 0.
                float proportion = y < _alphabetRecyclerView.Height ? y / (_alphabetRecyclerView.Height) : 1.0f;
                int targetPos = GetValueInRange(0, itemCount - 1, (int)(proportion * itemCount));
                TakeRecyclerViewScrollToAlphabetPosition(_alphabets[targetPos].Possition);
                // The bubble text is matched back to a letter by its text, which also highlights
                // that letter and scrolls the column.
                var bubbleText = _alphabetAdapter.GetTextToShowInBubble(targetPos);
                SetAlphabetWordSelected(bubbleText);
            }
        }

        public void OnItemClicked(int alphabetPosition, int position)
        {
            PerformSelectedAlphabetWord(position);
            TakeRecyclerViewScrollToAlphabetPosition(alphabetPosition);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            var action = e.ActionMasked;
            switch (action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.Move:
                    var rv_bounds = new Rect();
                    var recyclerview_item_count = _alphabetRecyclerView.ChildCount;
                    var pos_recyclerview = new int[2];
                    _alphabetRecyclerView.GetLocationOnScreen(pos_recyclerview);
                    // Raw coordinates are screen-based. Subtracting the column's screen location
                    // makes them column-relative, the same frame the child hit rectangles use.
                    var touch_x = (int)e.RawX - pos_recyclerview[0];
                    var touch_y = (int)e.RawY - pos_recyclerview[1];
                    for (var i = 0; i < recyclerview_item_count; i++)
                    {
                        _alphabetRecyclerView.GetChildAt(i).GetHitRect(rv_bounds);
                        if (rv_bounds.Contains(touch_x, touch_y))
                        {
                            // Child indices count only rows on screen, so the first visible
                            // adapter position is added. With position 3 at the top, the third
                            // child (i = 2) is letter 5.
                            var start = ((OutOfBoundCatchingLinearLayoutManager)_alphabetRecyclerView.GetLayoutManager()).FindFirstVisibleItemPosition();
                            var pos = i + start;
                            PerformSelectedAlphabetWord(pos);
                            AlphabetTouchEventOnItem(pos);
                            break;
                        }
                    }
                    // Forwarded so the column still scrolls under the finger even though this
                    // listener consumes the event.
                    v.OnTouchEvent(e);

                    // Cancelling a running hide fade sets the bubble to Invisible through its
                    // listener, so the check below fades it back in.
                    if (_currentAnimator != null)
                        _currentAnimator.Cancel();
                    if (_bubble.Visibility == ViewStates.Invisible)
                        ShowBubble();
                    
                    SetPosition(e.GetY());
                    // This runs after the hit test and scrolls the main list again, so where the
                    // two differ, the proportional letter is the one that stays.
                    SetRecyclerViewPosition(e.GetY());
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    HideBubble();
                    return true;
            }
            return true;
        }

        private void SetPosition(float y)
        {
            var bubbleHeight = _bubble.Height;
            // Clamps the finger height so the bubble stays inside the strip. With a 600-pixel
            // strip and a 60-pixel bubble, y = 580 places it at 540.
            int position = GetValueInRange(0, _height - bubbleHeight, (int)(y));
            // Heights below the column's bottom leave the bubble where it was.
            if (position <= _alphabetRecyclerView.Height)
                _bubble.SetY(position);
        }
        
        private void ShowBubble()
        {
            if (!AllowBubble)
                return;
            _bubble.Visibility = ViewStates.Visible;
            if (_currentAnimator != null)
                _currentAnimator.Cancel();
            // The fade-in has no listener, so cancelling it leaves the bubble visible at whatever
            // alpha it had reached.
            _currentAnimator = (ObjectAnimator)ObjectAnimator.OfFloat(_bubble, "alpha", 0f, 1f).SetDuration(BUBBLE_ANIMATION_DURATION);
            _currentAnimator.Start();
        }

        private void HideBubble()
        {            
            if (_currentAnimator != null)
                _currentAnimator.Cancel();           
            _currentAnimator = (ObjectAnimator)ObjectAnimator.OfFloat(_bubble, "alpha", 1f, 0f).SetDuration(BUBBLE_ANIMATION_DURATION);
            _currentAnimator.AddListener(new BubbleEventListener(this));
            _currentAnimator.Start();
        }
                
        public void SetRecyclerView(RecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
        }

        public void SetUpAlphabet(List<AlphabetItem> alphabetItems)
        {
            // Null or empty input keeps the current letters and adapter.
            if (alphabetItems == null || alphabetItems.Count <= 0)
                return;
            _alphabets = alphabetItems;
            _alphabetAdapter = new AlphabletScrollerAdapter(Context, _alphabets);
            // Taps on a single row take the same path as OnItemClicked: highlight the row, then
            // jump the main list.
            _alphabetAdapter.OnAlphabetItemClicked += OnSingleItemClicked;
            _alphabetRecyclerView.SetAdapter(_alphabetAdapter);
        }

        private void OnSingleItemClicked(int alphabetPosition, int position)
        {
            PerformSelectedAlphabetWord(position);
            TakeRecyclerViewScrollToAlphabetPosition(alphabetPosition);
        }

        /// <summary>
        /// Clamps value into the range from min to max. When max is below min, the result is max
        /// because Min runs last.
        /// </summary>
        private int GetValueInRange(int min, int max, int value)
        {
            var minimum = System.Math.Max(min, value);
            return System.Math.Min(minimum, max);
        }

        /// <summary>
        /// Clears every highlight before setting one, so exactly one letter is active afterwards.
        /// An out-of-range position changes nothing.
        /// </summary>
        private void PerformSelectedAlphabetWord(int position)
        {
            if (position < 0 || position >= _alphabets.Count)
                return;

            foreach (var item in _alphabets)
            {
                item.IsActive = false;
            }

            _alphabets[position].IsActive = true;
            _alphabetAdapter.refreshDataChange(_alphabets);
        }

        private void AlphabetTouchEventOnItem(int position)
        {
            if (_alphabets == null || position >= _alphabets.Count || position < 0)
            {
                return;
            }

            TakeRecyclerViewScrollToAlphabetPosition(_alphabets[position].Possition);
        }

        private void TakeRecyclerViewScrollToAlphabetPosition(int position)
        {
            // Does nothing until a main list with an adapter is set. The main list must use a
            // LinearLayoutManager for the cast below, and offset 0 puts the target item flush with
            // the top edge.
            if (_recyclerView == null || _recyclerView.GetAdapter() == null)
                return;
            var totalItem = _recyclerView.GetAdapter().ItemCount;
            if (position < 0 || position > totalItem)
                return;

            ((LinearLayoutManager)_recyclerView.GetLayoutManager()).ScrollToPositionWithOffset(position, 0);
        }

        private void SetAlphabetWordSelected(string bubbleText)
        {
            // Blank text is ignored. Otherwise the first letter whose text matches exactly wins,
            // so duplicate labels always resolve to the earliest one.
            if (bubbleText == null || string.IsNullOrEmpty(bubbleText.Trim()))
                return;
            for (var i = 0; i < _alphabets.Count; i++)
            {
                var alphabetModel = _alphabets[i];
                if (alphabetModel != null && !string.IsNullOrEmpty(alphabetModel.Text.Trim()) && alphabetModel.Text.Equals(bubbleText))
                {
                    _bubble.Text = bubbleText;
                    PerformSelectedAlphabetWord(i);
                    _alphabetRecyclerView.SmoothScrollToPosition(i);
                    return;
                }
            }
        }
    }
}
