/*
 * One fast-scroller letter: its label, its highlight flag, and its main-list index, which is
 * looked up on each read through one static function shared by every item.
 */
using System;
namespace TellaRa.Droid.CustomViews.AlphabetFastScrollView
{
    public class AlphabetItem
    {
        public string Text;
        public bool IsActive;

        public static Func<string, int> GetLocationOfChar;
        public int Possition => (int)GetLocationOfChar?.Invoke(Text);

        public AlphabetItem(string text, bool isActive)
        {
            this.Text = text;
            this.IsActive = isActive;
        }
    }
}
