/*
 * Android wrapper for post filter options. It copies selection state, text and type from a shared
 * filter model and adds an optional image resource, which the copy leaves null.
 */
using TellaRa.ViewModels.Post;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.ViewModels.Post
{
    public class AndroidPostFilterSelectionModel : PostFilterSelectionModel, IAndroidSelection
    {
        public int? Image { get; set; }

        public AndroidPostFilterSelectionModel(PostFilterSelectionModel baseObj)
        {
            IsSelected = baseObj.IsSelected;
            Text = baseObj.Text;
            Type = baseObj.Type;
        }

        /// <summary>
        /// Hides the base static method and wraps each default filter in this type, keeping the
        /// same order.
        /// </summary>
        public new static List<AndroidPostFilterSelectionModel> GetDefaultFilterList()
        {
            return PostFilterSelectionModel.GetDefaultFilterList()
                .Select(x => new AndroidPostFilterSelectionModel(x)).ToList();
        }

    }
}
