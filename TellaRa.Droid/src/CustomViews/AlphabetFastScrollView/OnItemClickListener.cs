/*
 * Click callback reporting both the alphabet position and the item position.
 */
namespace TellaRa.Droid.CustomViews.AlphabetFastScrollView
{
    public interface OnItemClickListener
    {
        void OnItemClicked(int alphabetPosition, int position);
    }
}
