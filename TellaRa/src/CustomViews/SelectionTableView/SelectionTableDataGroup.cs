/*
 * Groups models under a name; MapOldData turns a flat sequence into a single group.
 */
using System.Collections.Generic;

namespace TellaRa.CustomViews.SelectionTableView
{
    public class SelectionTableDataGroup<TModel> : List<TModel>
    {
        /// <summary>
        /// The models are copied into the list, and a null sequence throws.
        /// </summary>
        public SelectionTableDataGroup(string name, IEnumerable<TModel> models) : base(models)
        {
            Name = name;
        }

        public string Name { get; set; }

        public static List<SelectionTableDataGroup<TModel>> MapOldData(IEnumerable<TModel> models)
        {
            // The result always holds exactly one group, whose name is empty.
            return new List<SelectionTableDataGroup<TModel>>()
            {
                new SelectionTableDataGroup<TModel>(string.Empty, models)
            };
        }
    }
}
