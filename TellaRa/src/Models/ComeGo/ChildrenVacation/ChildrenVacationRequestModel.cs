using System;
namespace TellaRa.Models.ComeGo.ChildrenVacation
{
    /// <summary>
    /// Paged request for children on vacation on one date in a department.
    /// </summary>
    public class ChildrenVacationRequestModel
    {
        /// <summary>
        /// Gets or sets the department identifier.
        /// </summary>
        public long DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the group ids.
        /// </summary>
        public long[] GroupIds { get; set; }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Gets or sets the limit.
        /// </summary>
        public int Limit { get; set; }
    }
}
