using System.Collections.Generic;
using TellaRa.ViewModels;
using System.Linq;

namespace TellaRa.CustomViews.RichEditor.Html.Helpers
{
	public static class HtmlEditorResources
	{
		public static IList<SimplePickerViewModel<string>> CreateFontNameList()
		{
			// Questions about why we use CreateFontNameList instead of using a static list:
			//   Dropdown has a bug where if you go to a new page where the result needs
			//   to refer to a different list instance, then it will initially fail and
			//   not reference the new instance.  You need to recreate the list to be
			//   a new instance, or to use a different list (we use this method for that).
			var fonts = new List<SimplePickerViewModel<string>>()
			{
				new SimplePickerViewModel<string>
				{
					Text = "Arial",
					Value = "Arial"
				},
				new SimplePickerViewModel<string>
				{
					Text = "Calibri",
					Value = "Calibri"
				},
				new SimplePickerViewModel<string>
				{
					Text = "TypeWriter",
					Value = "TypeWriter"
				},
                new SimplePickerViewModel<string>
                {
                    Text = "Times New Roman",
                    Value = "Times New Roman"
                },
                new SimplePickerViewModel<string>
                {
                    Text = "Georgia",
                    Value = "Georgia"
                },
                new SimplePickerViewModel<string>
                {
                    Text = "Courier New",
                    Value = "Courier New"
                },
                new SimplePickerViewModel<string>
                {
                    Text = "Webdings",
                    Value = "Webdings"
                },
                new SimplePickerViewModel<string>
                {
                Text = "Century Gothic",
                Value = "Century Gothic"
                }
			};

			// Entries can be listed in any order, because the picker gets them sorted by display
			// text with the current culture's string comparison. For example, Century Gothic lands
			// between Calibri and Courier New.
			var sorted = fonts.OrderBy(x => x.Text).ToList();
			return sorted;
		}

		public static IList<SimplePickerViewModel<int>> CreateFontSizeList()
		{
			// Questions about why we use CreateFontSizeList instead of using a static list:
			//   Dropdown has a bug where if you go to a new page where the result needs
			//   to refer to a different list instance, then it will initially fail and
			//   not reference the new instance.  You need to recreate the list to be
			//   a new instance, or to use a different list (we use this method for that).
			var units = "pt";

			var sizeList = new List<SimplePickerViewModel<int>>();
			// Each size becomes both the stored value and, with the unit appended, the label.
			var sizes = new[] { 8, 10, 12, 14, 18, 24, 36 };
			foreach(var size in sizes)
			{
				// Text carries the "pt" suffix while Value keeps the bare number, so 14 gives Text
				// "14pt" and Value 14.
				sizeList.Add(new SimplePickerViewModel<int>{Text = size.ToString() + units, Value = size});
			}

			// Sorts numerically on Value rather than Text, so 8pt comes before 10pt. A text sort
			// would place "10pt" first.
			sizeList = sizeList.OrderBy(x => x.Value).ToList();
			return sizeList;
		}
	}
}
