/*
 * Result wrapping the list of children available to go home with.
 */
using System.Collections.Generic;

namespace TellaRa.Models.ComeGo.ParentsRegisterActivity
{
    public class GetChildGoHomeWithResultModel
    {
        public List<ChildGoHomeWithResultModel> Children { get; set; }
    }
}
