using System.Collections.Generic;
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.ComeGo.ChildrenVacation
{
    /// <summary>
    /// One page of vacation entries; Count may exceed Children.Count.
    /// </summary>
    public class ChildrenVacationResultModel
    {
        /// <summary>
        /// Gets or sets the total count.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        public List<ChildrenVacationChildResultModel> Children { get; set; }
    }

    /// <summary>
    /// Child on vacation together with the note entered for them.
    /// </summary>
    public class ChildrenVacationChildResultModel
    {
        /// <summary>
        /// Gets or sets the child.
        /// </summary>
        /// <value>
        /// The child.
        /// </value>
        public ChildrenVacationChildProfileResultModel Child { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        /// <value>
        /// The note.
        /// </value>
        public string Note { get; set; }
    }

    /// <summary>
    /// Child profile data for vacation lists; ProfileId and Id are separate identifiers.
    /// </summary>
    public class ChildrenVacationChildProfileResultModel
    {
        /// <summary>
        /// Gets or sets the profile identifier.
        /// </summary>
        /// <value>
        /// The profile identifier.
        /// </value>
        public long ProfileId { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the short name.
        /// </summary>
        /// <value>
        /// The short name.
        /// </value>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the metadata.
        /// </summary>
        /// <value>
        /// The metadata.
        /// </value>
        public string Metadata { get; set; }

        /// <summary>
        /// Gets or sets the profile picture.
        /// </summary>
        /// <value>
        /// The profile picture.
        /// </value>
        public DownloadFileFromAulaArguments ProfilePicture { get; set; }
    }
}
