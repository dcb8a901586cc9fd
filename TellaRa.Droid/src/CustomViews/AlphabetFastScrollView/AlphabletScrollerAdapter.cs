/*
 * Shows the letter column of the fast scroller, one row per AlphabetItem, bound through the view
 * holder. Tapping a row passes both that item's main-list index and the row index to
 * OnAlphabetItemClicked. The adapter holds the scroller's list by reference, so IsActive changes
 * made there appear once refreshDataChange redraws the rows.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using System.Collections.Generic;
using System.Linq;
using System;

namespace TellaRa.Droid.CustomViews.AlphabetFastScrollView
{
    public class AlphabletScrollerAdapter : RecyclerView.Adapter
    {
        Context _context;
        List<AlphabetItem> _dataArray;
        public Action<int, int> OnAlphabetItemClicked;

        public AlphabletScrollerAdapter(Context context, List<AlphabetItem> dataSet)
        {
            _context = context;
            _dataArray = dataSet;
        }

        /// <summary>
        /// Swapping the reference and reporting a full change rebinds every visible row. Passing
        /// the same list again just redraws it.
        /// </summary>
        public void refreshDataChange(List<AlphabetItem> newDataSet)
        {
            _dataArray = newDataSet;
            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is CharacterViewHolder charHolder)
            {
                charHolder.BindData(_dataArray[position], position);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;
            itemView = LayoutInflater.From(parent.Context)
                                     .Inflate(Resource.Layout.lyt_row_alphabet_item, parent, false);
            var charHolder = new CharacterViewHolder(itemView);
            // The handler is added once per view and reads the current position on each tap.
            charHolder._textView.Click += (o, e) =>
            {
                int position = charHolder.AdapterPosition;
                if (position != RecyclerView.NoPosition)
                    OnAlphabetItemClicked?.Invoke(_dataArray[position].Possition, position);
            };
            return charHolder;
        }

        public override int ItemCount => _dataArray.Count();

        /// <summary>
        /// Returns null for an index outside the list or for a row with empty text, so the caller
        /// can skip the bubble update.
        /// </summary>
        public string GetTextToShowInBubble(int pos)
        {
            if (pos < 0 || pos >= ItemCount)
                return null;

            var text = _dataArray[pos].Text;
            if (text == null || text.Length < 1)
                return null;

            return text.ToString();
        }
    }
    
}
