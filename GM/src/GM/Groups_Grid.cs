/*
 * Shows the drawing's groups in a grid, one row per group, with a hidden ID column that holds each
 * group's handle as text and maps rows back to ObjectIds. Rows are filled from a DataReader
 * snapshot or from single Group objects. Edits to name, description and the Selectable checkbox
 * are written back through GroupExpander, and selecting rows makes all entities of those groups
 * the drawing's pick-first selection. The static _isInitializing flag and the GM_Mediator lock
 * make the event handlers return early while the grid is filled by code or a write is running, so
 * changes are not echoed back. Writes also raise GM_Reactors.IsRunning for their duration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GM.Model;
using GM.Services;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.ApplicationServices;
using ZWLibrary;

namespace GM
{
    public class Groups_Grid : DataGridView, IMediable
    {
        /// <summary>
        /// Column names double as cell keys; the ID_NAME cell holds the handle string that GetId
        /// parses back into an ObjectId.
        /// </summary>
        public static String ID_NAME = "ID";
        public static String ID_LABEL = "ID";

        public static String NAME = "Name";
        public static String SELECTABLE = "Selectable";
        public static String DESCRIPTION = "Description";

        public Groups_Grid() : base()
        {
            GM_Mediator.Add(this);
        }

        /// <summary>
        /// Clearing first makes MiUpdate insert every group anew; Display never removes rows, so
        /// without the clear, rows of deleted groups would stay.
        /// </summary>
        public void RefreshGroups()
        {
            Rows.Clear();
            MiUpdate();
        }

        /// <summary>
        /// On failure the exception is printed and the grid keeps whatever rows it already had.
        /// </summary>
        public void MiUpdate()
        {
            try
            {
                GroupsDataToDisplay datas = DataReader.GetGroups();
                Display(datas);
            }
            catch (System.Exception e)
            {
                ZWPrinter.Print(e);
            }
        }

        /// <summary>
        /// While _isInitializing is set, cell and selection events are ignored, so filling cells
        /// here never writes back to the drawing. Rows whose group is missing from datas are kept,
        /// not removed. The flag is cleared and the progress bar stopped even when filling fails.
        /// </summary>
        public void Display(GroupsDataToDisplay datas)
        {
            _isInitializing = true;
            ZWLibrary.ProgressBar prgrBar = new ZWLibrary.ProgressBar("", datas.Count);
            try
            {
                Dictionary<ObjectId, int> ids = GetIdsMap();
                foreach(GroupDataToDisplay data in datas)
                {
                    prgrBar.Step();
                    if(ids.ContainsKey(data.Id))
                    {
                        Update(ids[data.Id], data);
                    }
                    else
                    {
                        Insert(data);
                    }
                }
            }
            finally
            {
                prgrBar.Stop();
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Maps each row's ObjectId to its row index. Two rows that resolve to the same id make Add
        /// throw; for example, two rows with an empty ID cell both resolve to ObjectId.Null.
        /// </summary>
        Dictionary<ObjectId, int> GetIdsMap()
        {
            Dictionary<ObjectId, int> ids = new Dictionary<ObjectId, int>();
            for(int i = 0; i < RowCount; i++)
            {
                ObjectId id = GetId(this[ID_NAME, i]);
                ids.Add(id, i);
            }
            return ids;
        }


        /// <summary>
        /// Adds an empty row first so that Update can address it by index.
        /// </summary>
        void Insert(GroupDataToDisplay data)
        {
            int index = Rows.Add();
            Update(index, data);
        }

        void Update(int row, GroupDataToDisplay data)
        {
            // The handle is stored as a string, and GetId turns it back into an ObjectId through
            // ZWObjectId.
            Rows[row].Cells[ID_NAME].Value = data.Id.Handle.ToString();

            Rows[row].Cells[NAME].Value = data.Name;
            Rows[row].Cells[DESCRIPTION].Value = data.Description;
            Rows[row].Cells[SELECTABLE].Value = data.Selectable;
        }

        /// <summary>
        /// A group already open for read is shown directly. Otherwise it is opened for read in a
        /// new transaction under the mediator lock, so OnCellChanged ignores the cell writes.
        /// Errors on that path are swallowed, and the lock is released in finally.
        /// </summary>
        public void MiUpdate(Group group)
        {
            if(group.IsReadEnabled)
            {
                display(group);
            }
            else
            {
                GM_Mediator.Lock();
                Database db = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                try
                {
                    _tr = db.TransactionManager.StartTransaction();
                    using (_tr)
                    {
                        Group gr = (Group)_tr.GetObject(group.ObjectId, OpenMode.ForRead, false);
                        if(gr != null)
                        {
                            display(gr);
                        }
                        _tr.Commit();
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    GM_Mediator.UnLock();
                }
            }
        }

        Transaction _tr;
        /// <summary>
        /// The ObjectIds are compared by their string form. Only the first matching row is removed,
        /// and the loop stops there instead of going on over the collection it just changed.
        /// </summary>
        public void Erased(Group gr)
        {
            foreach(DataGridViewRow row in Rows)
            {
                ObjectId id = GetId(row);
                if (id.ToString().Equals(gr.ObjectId.ToString()))
                {
                    Rows.Remove(row);
                    break;
                }
            }
        }

        /// <summary>
        /// Only the ID cell is filled. Name, description and Selectable stay empty until
        /// MiUpdate(Group) fills them through display.
        /// </summary>
        public void Created(Group group)
        {
            int row = Rows.Add();
            Rows[row].Cells[ID_NAME].Value = group.Id.Handle.ToString();
        }

        /// <summary>
        /// Every row whose id equals the group's is updated. If no row matches, nothing changes.
        /// </summary>
        void display(Group group)
        {
            foreach (DataGridViewRow row in Rows)
            {
                ObjectId forRow = GetId(row);
                if (group.ObjectId.Equals(forRow))
                {
                    displayed(row, group);
                }
            }
        }

        /// <summary>
        /// A failure while writing a cell is printed and leaves the remaining cells of that row
        /// unset.
        /// </summary>
        void displayed(DataGridViewRow row, Group group)
        {
            try
            {
	            row.Cells[NAME].Value = group.Name;
	            row.Cells[DESCRIPTION].Value = group.Description;
	            row.Cells[SELECTABLE].Value = group.Selectable;
            }
            catch (Exception e)
            {
                ZWPrinter.Print(e);
            }
        }

        /// <summary>
        /// Stored column state, when present, is reused as is. Otherwise four columns are built in
        /// the order ID, Name, Selectable, Description, which gives the indexes 0 to 3 that
        /// MarkSelected relies on.
        /// </summary>
        public void InitGroupColumns()
        {
            if (Groups_ColumnState_mem.IsInitialized()) { foreach (DataGridViewColumn col in Groups_ColumnState_mem.Get()) { Columns.Add(col); } }
            else
            {
                RowHeadersWidth = 20;
                ensureIDColumn();
                ensureNameColumn();
                ensureSelectableColumn();
                ensureDescriptionColumn();
            }
        }

        /// <summary>
        /// The ID column is hidden and read-only, because its text is the only link between a row
        /// and its group.
        /// </summary>
        private void ensureIDColumn()
        {
            int col = Columns.Add(ID_NAME, ID_LABEL);
            Columns[col].Width = 30;
            Columns[col].ReadOnly = true;
            Columns[col].Visible = false;
        }

        private void ensureNameColumn()
        {
            int col = Columns.Add(NAME, GMText.Get("IDS_Name_Column_Header"));
            Columns[col].Width = 100;
            Columns[col].SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        private void ensureDescriptionColumn()
        {
            int iCol = Columns.Add(DESCRIPTION, GMText.Get("IDS_Description_Column_Header"));
            Columns[iCol].Width = 150;
        }

        /// <summary>
        /// Boolean true and false values let SetSelectable cast cell.Value to Boolean. Inserting at
        /// Columns.Count appends the column.
        /// </summary>
        private void ensureSelectableColumn()
        {
            DataGridViewCheckBoxColumn checkCol = new DataGridViewCheckBoxColumn();
            checkCol.Name = SELECTABLE;
            checkCol.HeaderText = GMText.Get("IDS_Selectable_Column_Header");
            checkCol.FalseValue = false;
            checkCol.TrueValue = true;
            checkCol.Width = 30;
            Columns.Insert(Columns.Count, checkCol);
        }


        /// <summary>
        /// Static, so filling one grid instance silences the handlers of every instance.
        /// </summary>
        private static bool _isInitializing = false;

        /// <summary>
        /// Returns null when no cell is selected. When cells are selected but none of their rows
        /// has a valid id, it returns an empty collection, so callers must handle both cases.
        /// </summary>
        public ObjectIdCollection SelectedGroups()
        {
            using (DocumentLock loc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                ObjectIdCollection res = new ObjectIdCollection();
                DataGridViewSelectedCellCollection cells = SelectedCells;
                if (cells.Count == 0) { return null; }

                foreach (DataGridViewCell cell in cells)
                {
                    ObjectId grId = GetId(cell);

                    if (grId.IsValid) { res.Add(grId); }
                }
                return res;
            }
        }

        /// <summary>
        /// The id check happens before Lock, so an early return leaves nothing to undo. ResetName
        /// and ResetDescription catch their own exceptions, so UnLock is reached after either of
        /// them. Cells in other columns are ignored.
        /// </summary>
        public void OnCellChanged(DataGridViewCell cell)
        {
            if (GM_Mediator.IsLocked()) { return; }
            if (_isInitializing) { return; }
            using (DocumentLock loc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument() )
            {
                if (!GetId(cell).IsValid) { return; }
                GM_Mediator.Lock();
                if (cell.ColumnIndex == Columns[NAME].Index)
                {
                    ResetName(cell);
                }
                else if (cell.ColumnIndex == Columns[DESCRIPTION].Index)
                {
                    ResetDescription(cell);
                }
                GM_Mediator.UnLock();
            }
        }

        /// <summary>
        /// Unlike OnCellChanged, this does not test the mediator lock here; SetSelectable takes the
        /// lock itself.
        /// </summary>
        public void OnCheckBoxClicked(DataGridViewCell cell)
        {
            if (_isInitializing) { return; }
            if (cell.ColumnIndex == Columns[SELECTABLE].Index)
            {
                SetSelectable(cell);
            }
        }

        /// <summary>
        /// Any cell resolves through the ID cell of its own row. An empty ID cell, such as one in a
        /// newly added row, yields ObjectId.Null, which the callers reject by checking IsValid or
        /// by getting no group back.
        /// </summary>
        public ObjectId GetId(DataGridViewCell cell)
        {
            DataGridViewCell idCell = Rows[cell.RowIndex].Cells[ID_NAME];
            if (idCell.Value == null) { return ObjectId.Null; }

            ZWObjectId _id = new ZWObjectId(idCell.Value.ToString());
            return _id.Id();
        }

        public ObjectId GetId(DataGridViewRow row)
        {
            return GetId(row.Cells[ID_NAME]);
        }

        public ObjectId GetId(int row)
        {
            return GetId(Rows[row]);
        }

        /// <summary>
        /// IsRunning is raised for the whole rename and cleared in finally, including the early
        /// return on a null value. Names that fail NameIsValid are ignored, and the cell keeps the
        /// rejected text.
        /// </summary>
        public void ResetName(DataGridViewCell cell)
        {
            GM_Reactors.IsRunning = true;
                try
                {
                    if (cell.Value == null) { return ; }
                    String n = cell.Value.ToString();
                    if(GroupExpander.NameIsValid(n))
                    {
                        Group gr = GroupFactory.Get(GetId(cell));
                        if (gr != null)
                        {
                            GroupExpander.Rename(gr, n);
                        }
                    }
                }
                catch (Exception e)
                {
                    ZWPrinter.Print(e);
                }
                finally
                {
                    GM_Reactors.IsRunning = false;
                }
        }

        /// <summary>
        /// IsRunning is cleared on every path: the null-group return, a normal finish and a caught
        /// exception.
        /// </summary>
        public void ResetDescription(DataGridViewCell cell)
        {
            GM_Reactors.IsRunning = true;

                try
                {
                    Group gr = GroupFactory.Get(GetId(cell));
                    if (gr == null) { GM_Reactors.IsRunning = false; return; }

                    // An empty cell makes ToString throw. The exception is printed, the
                    // description is left unchanged and IsRunning is still cleared below.
                    GroupExpander.SetDescription(gr, cell.Value.ToString());
                }
                catch (Exception e)
                {
                    ZWPrinter.Print(e);
                }
            GM_Reactors.IsRunning = false;
            return;
        }

        /// <summary>
        /// Holds the document lock, IsRunning and the mediator lock for the whole write. The cast
        /// needs a Boolean cell value, which ensureSelectableColumn provides through its TrueValue
        /// and FalseValue.
        /// </summary>
        public void SetSelectable(DataGridViewCell cell)
        {
            using (DocumentLock loc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                GM_Reactors.IsRunning = true;
                GM_Mediator.Lock();

                try
                {
                    Group gr = GroupFactory.Get(GetId(cell));
                    if (gr == null) { GM_Reactors.IsRunning = false; return; }

                    GroupExpander.SetSelectable(gr, (Boolean)cell.Value);
                }
                catch (Exception e)
                {
                    ZWPrinter.Print(e);
                }
                finally
                {
                    GM_Mediator.UnLock();
                    GM_Reactors.IsRunning = false;
                }
            }
        }

        /// <summary>
        /// Entities of every selected group are gathered into one selector and applied with a
        /// single SetPickFirst. Cells whose row no longer resolves to a group are skipped.
        /// </summary>
        public void OnSelChanged()
        {
            if (_isInitializing) { return; }
            if (GM_Mediator.IsLocked()) { return; }
            DataGridViewSelectedCellCollection cells = SelectedCells;
            if (cells.Count == 0) { return; }
            
            SelectorByObjectIds selector = new SelectorByObjectIds();

            foreach (DataGridViewCell cell in cells)
            {
                Group group = GroupFactory.Get(GetId(cell));
                if (group == null) { continue; }
                selector.Add(group.GetAllEntityIds());
            }
            selector.SetPickFirst();
        }

        /// <summary>
        /// Raising _isInitializing makes OnSelChanged ignore the selection this method creates, so
        /// marking rows does not change the drawing's selection. Existing selected cells are not
        /// cleared. Example: matches at rows 4 and 7 give top = 4, and if row 4's name cell is off
        /// screen, row 4 becomes the first displayed row.
        /// </summary>
        public void MarkSelected(ObjectIdCollection groups)
        {
            if (groups == null) { return; }
            if (groups.Count == 0) { return; }
            _isInitializing = true;
            try
            {
                // Starts one past the last row. If no group matches, top stays equal to
                // Rows.Count and nothing is scrolled.
                int top = Rows.Count;
                Dictionary<ObjectId, int> ids = GetIdsMap();
                foreach(ObjectId gId in groups)
                {
                    if(ids.ContainsKey(gId))
                    {
                        int row = ids[gId];
                        // Cells 1 to 3 are Name, Selectable and Description in the default column
                        // layout; the hidden ID cell is left out.
                        Rows[row].Cells[1].Selected = true;
                        Rows[row].Cells[2].Selected = true;
                        Rows[row].Cells[3].Selected = true;
                        if(top > row) { top = row; }
                    }
                }
                if (top < Rows.Count && !Rows[top].Cells[1].Displayed) { FirstDisplayedScrollingRowIndex = top; }
            }
            catch(Exception e)
            {
                ZWPrinter.Print(e);
            }
            finally
            {
                _isInitializing = false;

            }
        }

        /// <summary>
        /// Enter commits the current edit and is consumed here, so the grid's own Enter handling
        /// does not run.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return) { EndEdit(); return true; }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// SelectedGroups takes and releases its own document lock before this one. The ids are
        /// null when no cell is selected.
        /// </summary>
        internal void ZoomSelected()
        {
            ObjectIdCollection ids = SelectedGroups();
            using (DocumentLock loc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Zoom.Groups(ids);
                loc.Dispose();
            }
        }
    }
}
