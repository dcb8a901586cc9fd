/*
 * Building blocks for validation. PropertyList gathers property selector expressions, including
 * ones built from a property name at run time. ValidationResult wraps per-field
 * ValidationPropertyResult entries, each holding prioritized ValidationMessageResult items, and
 * derives success, the first popup message and a joined message text, all sorted so lower priority
 * numbers come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace TellaRa.Utils.ValidationPattern.Models
{
    public class PropertyList<T> : List<Expression<Func<T, object>>>
    {
        public void Add(string propertyName)
        {
            var item = Expression.Parameter(typeof(T));
            // PropertyOrField throws when T has no member with this name, so a misspelt name fails
            // while the list is being filled.
            var prop = Expression.PropertyOrField(item, propertyName);
            var exp = Expression.Lambda<Func<T, object>>(prop, item);
            Add(exp);
        }
    }
    
    public class ValidationResult
    {
        /// <summary>
        /// True, if there are no validation results, which means no error occurs.
        /// </summary>
        public bool Success => Results != null && !Results.Any();
        
        /// <summary>
        /// Success needs a non-null, empty list, so a null list counts as failure.
        /// </summary>
        public List<ValidationPropertyResult> Results { get; }

        /// <summary>
        /// The first validation message from all validations shown in the popup, ordered by priority
        /// </summary>
        public string FirstMessageInPopup =>
            Results
                .Where(x => x.ShowInPopupError)
                .SelectMany(x => x.MessageResults)
                .OrderBy(x => x.Priority)
                .FirstOrDefault()?.Message;

        /// <summary>
        /// Creates a joined string of all the validations, ordered by priority.
        /// </summary>
        public string AllMessages => string.Join("\n", Results
            .SelectMany(x => x.MessageResults)
            .OrderBy(x => x.Priority)
            .Select(x => x.Message));

        /// <summary>
        /// Internal, so only code in this assembly can create results.
        /// </summary>
        internal ValidationResult(List<ValidationPropertyResult> results)
        {
            Results = results;
        }
    }
    
    public class ValidationPropertyResult
    {
        public ValidationPropertyResult(string fieldName, List<ValidationMessageResult> messages)
        {
            FieldName = fieldName;
            MessageResults = messages;
        }

        /// <summary>
        /// Defaults to true, so every field's messages feed FirstMessageInPopup unless a caller
        /// opts out.
        /// </summary>
        public bool ShowInPopupError { get; set; } = true;
        
        public List<ValidationMessageResult> MessageResults { get; set; }
        
        /// <summary>
        /// Orders this field's messages by priority and returns an empty list instead of null when
        /// MessageResults is null.
        /// </summary>
        public List<string> Message => MessageResults?
            .OrderBy(x => x.Priority)
            .Select(x => x.Message).ToList() ?? new List<string>();

        public string FieldName { get; }
    }

    public class ValidationMessageResult
    {
        public ValidationMessageResult(int priority, string message)
        {
            Priority = priority;
            Message = message;
        }

        public string Message { get; set; }
        /// <summary>
        /// Lower values sort first in every ordering above, e.g. priority 1 comes before 5.
        /// </summary>
        public int Priority { get; set; }
    }
}
