namespace TellaRa.Droid.Views.DateTimePicker
{
    /// <summary>
    /// Ties a picker to another one: this picker's date must compare with the related picker's date
    /// as the constraint says, at least MinuteDifference minutes apart for the strict constraints.
    /// </summary>
    public class RelatedDatePickerParams
    {
        public IDateTimePicker RelatedDatePicker { get; set; }

        public RelatedDatePickerConstraint ConstraintRelatedToDatePicker { get; set; }

        public int MinuteDifference { get; set; }
    }
}
