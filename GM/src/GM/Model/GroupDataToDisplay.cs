/*
 * Copies a group's id, name, description and selectable flag into a plain object for display.
 */
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;


namespace GM.Model
{
    public class GroupDataToDisplay
    {
        public ObjectId Id;
        public string Description;
        public string Name;
        public bool Selectable;


        public GroupDataToDisplay( 
            ObjectId groupId,
            Transaction tr )
        {
            Id = groupId;

            Group group = tr.GetObject( groupId, OpenMode.ForRead ) as Group;

            // If the id does not open as a Group, only Id is set: Name and Description stay null
            // and Selectable stays false.
            if( group == null ) return;

            Description = group.Description;
            Selectable = group.Selectable;
            Name = group.Name;
        }
    }
}
