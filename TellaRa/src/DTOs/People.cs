/*
 * Wraps a list of recipient persons. The constructor stores the given list reference directly.
 */
using TellaRa.DTOs.SearchRecipientsDtos;
using System.Collections.Generic;

namespace TellaRa.DTOs
{
    public class People
    {
        public List<Person> people { get; set; }
        
        public People(List<Person> personList)
        {
            people = personList;
        }
    }
}
