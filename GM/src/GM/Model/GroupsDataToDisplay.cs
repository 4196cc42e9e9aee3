/*
 * A list of per-group display records; the second constructor copies the items of the given list.
 */
using System.Collections.Generic;

namespace GM.Model
{
    public class GroupsDataToDisplay : List<GroupDataToDisplay>
    {
        public GroupsDataToDisplay()
        { }

        public GroupsDataToDisplay( List<GroupDataToDisplay> v )
        {
            this.AddRange( v );
        }
    }
}
