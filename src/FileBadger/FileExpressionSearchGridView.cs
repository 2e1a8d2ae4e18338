using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Caching;
using Localization;

namespace FileBadger
{
    public class FileExpressionSearchGridView : BetterGridView
    {
        #region Variables

        //Designer
        private System.ComponentModel.IContainer components;

        //Resultsets
        private int _NumberColumnIndex;
        private int _NameColumnIndex;
        private int _PathColumnIndex;
        private int _SizeColumnIndex;
        private int _CreationColumnIndex;
        private int _ModificationColumnIndex;
        private int _AccessColumnIndex;
        private int _AttributesColumnIndex;

        //Sorting
        private int _PreviousSortedColNumber = -1;
        private bool _Ascending = true;
        
        //Constants
        private const int CURRENT_ROW_COLUMN_INDEX = 0;

        //Results
        private ResultList<FileEntry> _Results = null;
        /// <summary>
        /// Maps each shown entry to its row index; rebuilt from the results list after every load
        /// or sort, so it is only valid while the grid rows mirror the items in order.
        /// </summary>
        private System.Collections.Generic.Dictionary<FileEntry, int> _ResultRows = new System.Collections.Generic.Dictionary<FileEntry, int>();
        private EventHandler<EntryEventArgs> _EntrySelectedEvent;
        private EventHandler<EntryEventArgs> _EntryActivatedEvent;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public FileExpressionSearchGridView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Designer initialization.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Return the result of the current cell.
        /// </summary>
        /// <returns></returns>
        internal FileEntry GetCurrentEntry()
        {
            FileEntry fsi = null;

            // The results list is shared with the background scanner, so every read of it takes
            // the same lock; this method assumes results have been set and would throw on a null
            // list.
            lock (_Results)
            {
                // The grid row count can lag behind or run ahead of the item list, so the index is
                // checked against the list and not only against the grid.
                if ((CurrentRow != null) && (CurrentRow.Index >= 0) && (CurrentRow.Index < _Results.items.Count))
                {
                    fsi = _Results.items[CurrentRow.Index];
                }
            }

            return fsi;
        }

        /// <summary>
        /// Set the current cell.
        /// </summary>
        /// <param name="fsi"></param>
        /// <returns></returns>
        internal void SelectEntry(FileEntry fsi)
        {
            // Entries not present in the current result set are ignored rather than raising an
            // error.
            if ((fsi != null) && (_ResultRows.ContainsKey(fsi)))
            {
                SelectRow(_ResultRows[fsi], CURRENT_ROW_COLUMN_INDEX);
            }
        }

        /// <summary>
        /// Initialize the grid view.
        /// </summary>
        internal void ConfigureGrid()
        {
            //Start with a clean slate
            BackgroundColor = SystemColors.Control;
            DefaultCellStyle.BackColor = BackgroundColor;
            HorizontalScrollBar.Visible = false;
            RowTemplate.Height = 20;
            // Current cell updates are suspended while columns are rebuilt and re-enabled just
            // before the final resize.
            DisableCurrentCellUpdate();
            SelectionMode = DataGridViewSelectionMode.CellSelect;
            StandardTab = true;
            DoubleBuffered = true;
            // Virtual mode means cells hold no data; every value is pulled through
            // OnCellValueNeeded from the results list.
            VirtualMode = true;

            Rows.Clear();
            Columns.Clear();

            //Add columns
            _NumberColumnIndex = AddColumn(Strings.NumberColumnHeader(), 20, Strings.NumberColumnDescription(), DataGridViewContentAlignment.MiddleCenter);
            _PathColumnIndex = AddColumn(Strings.DirectoryColumnHeader(), 100, Strings.DirectoryColumnDescription());
            Columns[_PathColumnIndex].MinimumWidth = 60;
            _NameColumnIndex = AddColumn(Strings.FileNameColumnHeader(), 100, Strings.FileNameColumnDescription());
            Columns[_NameColumnIndex].MinimumWidth = 60;
            _SizeColumnIndex = AddColumn(Strings.SizeColumnHeader(), 100, Strings.SizeColumnDescription(), DataGridViewContentAlignment.MiddleCenter);
            _ModificationColumnIndex = AddColumn(Strings.ModificationColumnHeader(), 100, Strings.ModificationColumnDescription());
            _CreationColumnIndex = AddColumn(Strings.CreationColumnHeader(), 100, Strings.CreationColumnDescription());
            _AccessColumnIndex = AddColumn(Strings.AccessColumnHeader(), 100, Strings.AccessColumnDescription());
            _AttributesColumnIndex = AddColumn(Strings.AttributesColumnHeader(), 100, Strings.AttributesColumnDescription());

            // Path and name are the two stretchable columns; ResizeColumns gives them whatever
            // width is left over.
            SetMinimumColumnWidth(_PathColumnIndex);
            SetMinimumColumnWidth(_NameColumnIndex);
            EnableCurrentCellUpdate(true);

            ResizeColumns();
        }

        /// <summary>
        /// Handle (key) events.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Key handling is skipped entirely until results exist, and runs under the results
            // lock so navigation cannot read the list while the scanner adds to it.
            if (_Results != null)
            {
                lock (_Results)
                {
                    base.OnKeyPress(e);
                }
            }
        }

        /// <summary>
        /// Handle (key) events.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_Results != null)
            {
                lock (_Results)
                {
                    base.OnKeyDown(e);
                }
            }
        }

        /// <summary>
        /// Check if given row and column indexes are valid.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        private bool AreValidIndices(int rowIndex, int columnIndex)
        {
            bool b = false;

            if (_Results != null)
            {
                lock (_Results)
                {
                    // The row must exist both in the grid and in the results list, since the grid
                    // can hold more rows than items during a reset.
                    b = ((rowIndex < Rows.Count) && (rowIndex >= 0) && (columnIndex < Columns.Count) && (columnIndex >= 0) && (rowIndex < _Results.items.Count));
                }
            }

            return b;
        }

        /// <summary>
        /// Handle cell value needed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (!AreValidIndices(e.RowIndex, e.ColumnIndex)) return;

            lock (_Results)
            {
                FileEntry fsi = _Results.items[e.RowIndex];
                // The number column holds the folder's raw zero-based index from the session;
                // Number turns it into a one-based label at formatting time.
                if (e.ColumnIndex == _NumberColumnIndex) e.Value = Session.IndexOfEntry(fsi.rootFolder);
                else if (e.ColumnIndex == _NameColumnIndex) e.Value = fsi.fileName;
                else if (e.ColumnIndex == _PathColumnIndex) e.Value = fsi.directory;
                else if (e.ColumnIndex == _SizeColumnIndex) e.Value = fsi.size;
                else if (e.ColumnIndex == _CreationColumnIndex) e.Value = fsi.creationTime;
                else if (e.ColumnIndex == _ModificationColumnIndex) e.Value = fsi.lastWriteTime;
                else if (e.ColumnIndex == _AccessColumnIndex) e.Value = fsi.lastAccessTime;
                else if (e.ColumnIndex == _AttributesColumnIndex) e.Value = fsi.attributes;
            }
        }

        /// <summary>
        /// Clear the results.
        /// </summary>
        internal void ClearResults()
        {
            // Sorting state is cleared first so no stale sort arrow remains over an empty grid;
            // the results list itself is left untouched.
            ResetColumnSorting();
            Rows.Clear();
            _ResultRows.Clear();
        }

        /// <summary>
        /// Handle cell tool tip text needed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCellToolTipTextNeeded(DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (!AreValidIndices(e.RowIndex, e.ColumnIndex)) return;

            lock (_Results)
            {
                FileEntry fsi = _Results.items[e.RowIndex];
                if (e.ColumnIndex == _NumberColumnIndex) e.ToolTipText = fsi.rootFolder.FolderPath;
                else if (e.ColumnIndex == _SizeColumnIndex) e.ToolTipText = fsi.size.ToString(Strings.SizeFormat()) + Strings.FileSizeSuffix();
                else if (e.ColumnIndex == _AttributesColumnIndex) e.ToolTipText = Formatting.FormatAttributes(fsi.attributes);
            }

            base.OnCellToolTipTextNeeded(e);
        }

        /// <summary>
        /// Handle column header mouse clicks to sort.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // The selected entry is captured before the list is reordered so the same file, not
            // the same row position, stays selected afterwards.
            base.OnColumnHeaderMouseClick(e);

            //Remember currently selected item
            FileEntry currentSelectedItem = null;
            int currentColumnIndex = -1;
            if ((CurrentRow != null) && (CurrentRow.Index >= 0) && (CurrentRow.Index < RowCount))
            {
                lock (_Results)
                {
                    currentSelectedItem = _Results.items[CurrentRow.Index];
                }

                //Remember the column as well
                currentColumnIndex = CurrentCell.ColumnIndex;
            }

            //Do the sorting
            lock (_Results)
            {
                // Each click sorts ascending from scratch and the direction flip below reverses
                // the list when needed; attributes sort by their formatted text, not their numeric
                // flags.
                if (e.ColumnIndex == _NumberColumnIndex) SortResultRows(r => Session.IndexOfEntry(r.rootFolder));
                else if (e.ColumnIndex == _NameColumnIndex) SortResultRows(r => r.fileName);
                else if (e.ColumnIndex == _PathColumnIndex) SortResultRows(r => r.directory);
                else if (e.ColumnIndex == _SizeColumnIndex) SortResultRows(r => r.size);
                else if (e.ColumnIndex == _CreationColumnIndex) SortResultRows(r => r.creationTime);
                else if (e.ColumnIndex == _ModificationColumnIndex) SortResultRows(r => r.lastWriteTime);
                else if (e.ColumnIndex == _AccessColumnIndex) SortResultRows(r => r.lastAccessTime);
                else if (e.ColumnIndex == _AttributesColumnIndex) SortResultRows(r => Formatting.FormatAttributes(r.attributes));
                else
                {
                    //Not a normal column
                    return;
                }
            }

            _PreviousSortedColNumber = e.ColumnIndex;
            // The flag starts true and is flipped on every click, so the first click on any column
            // leaves it false and reverses the list; it toggles across columns, not per column.
            _Ascending = !_Ascending;

            //Update UI and row indexing
            UpdateColumnSorting();
            if (!_Ascending)
            {
                lock (_Results)
                {
                    // Reversing after a stable OrderBy turns it into a descending order; with
                    // equal keys the tie order is reversed as well.
                    _Results.items.Reverse();
                }
            }
            // Row indexes change with every sort, so the entry-to-row map must be rebuilt before
            // restoring the selection.
            UpdateRowResultDictionary();

            //Try to maintain the originally selected item
            if (currentSelectedItem != null)
            {
                if (_ResultRows.ContainsKey(currentSelectedItem))
                {
                    int row = _ResultRows[currentSelectedItem];
                    SelectRow(row, currentColumnIndex);
                }
            }
        }

        /// <summary>
        /// Sort the results by a given field.
        /// </summary>
        /// <param name="field"></param>
        private void SortResultRows<TSortField>(Func<FileEntry, TSortField> field)
        {
            // OrderBy builds a new list and replaces the reference; callers hold the results lock
            // because the scanner adds to the same field.
            _Results.items = _Results.items.OrderBy(field).ToList();
        }

        /// <summary>
        /// Update the UI reflecting column sorting.
        /// </summary>
        private void UpdateColumnSorting()
        {
            //Reset all icons
            foreach (DataGridViewColumn column in Columns)
            {
                column.HeaderCell.SortGlyphDirection = SortOrder.None;
            }

            //Add arrow
            if (_PreviousSortedColNumber > -1)
            {
                Columns[_PreviousSortedColNumber].HeaderCell.SortGlyphDirection = (_Ascending) ? SortOrder.Ascending : SortOrder.Descending;
            }
        }

        /// <summary>
        /// Reset the column sorting.
        /// </summary>
        private void ResetColumnSorting()
        {
            _PreviousSortedColNumber = -1;
            _Ascending = true;

            UpdateColumnSorting();
        }

        /// <summary>
        /// Update the row index dictionary based on the current set of results.
        /// </summary>
        private void UpdateRowResultDictionary()
        {
            lock (_Results)
            {
                _ResultRows.Clear();
                for (int index = 0; index < Rows.Count; index++)
                {
                    // Indexes only up to the grid row count, which must not exceed the item count,
                    // and a duplicate entry in the list would make Add throw.
                    _ResultRows.Add(_Results.items[index], index);
                }
            }
        }

        /// <summary>
        /// Reset to an empty set of results.
        /// </summary>
        internal void ResetResults()
        {
            ClearResults();
            // A fresh empty list replaces the old one so later lock and count checks have an
            // object to work with.
            _Results = new ResultList<FileEntry>();
        }

        /// <summary>
        /// Set the specified results.
        /// </summary>
        /// <param name="results"></param>
        internal void SetResults(ResultList<FileEntry> results)
        {
            ResetColumnSorting();
            _Results = results;
            Rows.Clear();
            LoadRows();
            ResizeColumns();
        }

        #endregion

        #region View

        /// <summary>
        /// Update the current results.
        /// </summary>
        internal void LoadRows()
        {
            // Records whether the user had moved away from the last row; if not, the view follows
            // new results to the bottom.
            bool currentRowIsBeforeLast = (CurrentRow != null) && (CurrentRow.Index < RowCount-1);
            DataGridViewCell cellBeforeUpdate = CurrentCell;

            lock (_Results)
            {
                int oldRowCount = RowCount;
                int newRowCount = _Results.items.Count;

                // Only the difference is added, so rows already shown keep their position as the
                // scanner appends more items.
                AddRows(newRowCount - oldRowCount);

                UpdateRowResultDictionary();
            }

            //Reset current cell
            if (RowCount > 0)
            {
                if ((!currentRowIsBeforeLast) || (cellBeforeUpdate == null))
                {
                    // With no earlier cell, or one on the last row, the view jumps to the newest
                    // result.
                    CurrentCell = Rows[RowCount-1].Cells[0];
                }
                else
                {
                    CurrentCell = cellBeforeUpdate;
                }
            }

            RefreshView();
        }

        /// <summary>
        /// Set the current row index and selects it.
        /// </summary>
        /// <param name="newCurrentRowIndex"></param>
        internal void SelectRow(int newCurrentRowIndex, int currentCellColumnIndex = CURRENT_ROW_COLUMN_INDEX)
        {
            // Callers must pass a row index below RowCount; only the lower bound and an empty grid
            // are checked here.
            if ((newCurrentRowIndex >= 0) && (RowCount > 0))
            {
                DataGridViewRow currentRow = Rows[newCurrentRowIndex];
                currentRow.Selected = true;
                CurrentCell = currentRow.Cells[currentCellColumnIndex];
                RefreshView();
            }
        }

        /// <summary>
        /// Selection changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCurrentCellChanged(EventArgs e)
        {
            FileEntry fsi = GetCurrentEntry();
            if (fsi != null)
            {
                NotifyEntrySelected(fsi);
            }

            base.OnCurrentCellChanged(e);
        }

        /// <summary>
        /// Set the visible property of a specific column, and remember its width.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="width"></param>
        /// <param name="resultColumn"></param>
        /// <returns></returns>
        private int SetColumnVisibility(int columnIndex, int width, ResultColumns resultColumn)
        {
            int columnWidth = 0;

            // VisibleResultColumns is a flag set; a hidden column contributes zero width to the
            // fixed total.
            bool isConfiguredVisible = (Session.CurrentSettings.VisibleResultColumns & resultColumn) != 0;
            if (isConfiguredVisible) columnWidth = Columns[columnIndex].Width = width;
            Columns[columnIndex].Visible = isConfiguredVisible;

            return columnWidth;
        }

        /// <summary>
        /// Update the column widths.
        /// </summary>
        internal void ResizeColumns()
        {
            if (Columns.Count <= 0) return; //Not yet initialized

            //No layout yet?
            int width = this.ClientRectangle.Width;
            if (width <= 0) return;

            //Determine optimum column sizes, but stretching resizable columns
            int runningColumnWidth = 0;

            int numberColumnWidth = 0;
            int sizeColumnWidth = 0;
            int dateColumnWidth = 0;
            int attributeColumnWidth = 0;

            using (Graphics g = CreateGraphics())
            {
                // The number column is sized from a sample prefix plus the digit count of the
                // folder total, so ten folders reserve two digits.
                numberColumnWidth = (int)g.MeasureString(Strings.NumberColumnSample() + Session.GetEntriesSnapshot().Count.ToString() + Strings.ColumnPadding(), Font).Width;
                sizeColumnWidth = (int)g.MeasureString(Strings.SizeColumnSample(), Font).Width;
                // The widest possible date is measured so no real timestamp is clipped in the date
                // columns.
                DateTime worseCaseForDateColumnWidth = new DateTime(9999, 12, 31, 23, 59, 59);
                dateColumnWidth = (int)g.MeasureString(Strings.ColumnPadding() + ToString(worseCaseForDateColumnWidth) + Strings.ColumnPadding(), Font).Width;
                attributeColumnWidth = (int)g.MeasureString(Strings.AttributesColumnSample(), Font).Width;
            }

            Columns[_NumberColumnIndex].Width = numberColumnWidth;
            runningColumnWidth += numberColumnWidth;

            runningColumnWidth += SetColumnVisibility(_SizeColumnIndex, sizeColumnWidth, ResultColumns.FileSize);
            runningColumnWidth += SetColumnVisibility(_CreationColumnIndex, dateColumnWidth, ResultColumns.FileCreationTime);
            runningColumnWidth += SetColumnVisibility(_ModificationColumnIndex, dateColumnWidth, ResultColumns.FileLastWriteTime);
            runningColumnWidth += SetColumnVisibility(_AccessColumnIndex, dateColumnWidth, ResultColumns.FileLastAccessTime);
            runningColumnWidth += SetColumnVisibility(_AttributesColumnIndex, attributeColumnWidth, ResultColumns.FileAttributes);

            //Vertical scroll bar visible?
            VScrollBar vsb = Controls.OfType<VScrollBar>().First();
            bool verticalScrollBarVisible = (vsb != null) && vsb.Visible;

            // Remaining width after fixed columns, the scroll bar and one pixel per column border,
            // plus a slack of five; for example a width of 800 with 400 fixed, no scroll bar and 8
            // columns leaves 397.
            int flexibleWidth = width - runningColumnWidth - (verticalScrollBarVisible ? SystemInformation.VerticalScrollBarWidth : 0) - Columns.Count + 5;
            int divideWidth = 0;
            // The name column gets a third of the flexible space and the path column the rest;
            // with 397 that is 132 and 265.
            Columns[_NameColumnIndex].Width = divideWidth = flexibleWidth / 3;
            Columns[_PathColumnIndex].Width = flexibleWidth - divideWidth;

            // If the current cell sits in a column just hidden, it moves to the name column, which
            // is always visible.
            if ((CurrentCell != null) && (!(Columns[CurrentCell.ColumnIndex].Visible)))
            {
                CurrentCell = CurrentRow.Cells[_NameColumnIndex];
            }
        }

        /// <summary>
        /// Handle size change.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ResizeColumns();
        }

        /// <summary>
        /// Handle value formatting.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (!AreValidIndices(e.RowIndex, e.ColumnIndex)) return;
            // Virtual cells can be requested before a value is supplied; a null value is left for
            // default formatting.
            if (e.Value == null) return;

            if (e.ColumnIndex == _NumberColumnIndex) e.Value = Number((int)e.Value);
            else if (e.ColumnIndex == _SizeColumnIndex)
            {
                // The size is formatted to one decimal place.
                e.Value = Formatting.FormatSize((long)e.Value, 1);
                e.FormattingApplied = true;
            }
            else if ((e.ColumnIndex == _CreationColumnIndex) || (e.ColumnIndex == _ModificationColumnIndex) || (e.ColumnIndex == _AccessColumnIndex))
            {
                DateTime dateTime = (DateTime)e.Value;
                e.Value = ToString(dateTime);
                e.FormattingApplied = true;
            }
            else if (e.ColumnIndex == _AttributesColumnIndex)
            {
                e.Value = Formatting.FormatAttributes((FileAttributes)e.Value);
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Data string conversion of date and time.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private string ToString(DateTime dateTime)
        {
            return DateFormatting.ToDateTimeString(dateTime);
        }

        /// <summary>
        /// Presentation string conversion of number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private string Number(int number)
        {
            // Negative indexes, meaning the entry's folder is not found in the session list, show
            // a fixed label instead of a number.
            if (number < 0) return Strings.CurrentRowNumberString();
            return (number + 1).ToString();
        }

        /// <summary>
        /// Export result columns.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="columnIndices"></param>
        internal override void WriteExportContent(StreamWriter writer, int[] columnIndices = null)
        {
            // Columns are written in grid order and the attributes value is appended last with the
            // final flag set to false.
            ExportColumnHeaders(writer, columnIndices);

            lock (_Results)
            {
                foreach (FileEntry fsi in _Results.items)
                {
                    StringBuilder sb = new StringBuilder(1024);

                    int folderNumber = Session.IndexOfEntry(fsi.rootFolder);
                    AppendColumnValue(sb, _NumberColumnIndex, Number(folderNumber), columnIndices);
                    AppendColumnValue(sb, _PathColumnIndex, fsi.directory, columnIndices);
                    AppendColumnValue(sb, _NameColumnIndex, fsi.fileName, columnIndices);
                    AppendColumnValue(sb, _SizeColumnIndex, Formatting.FormatSize(fsi.size, 1), columnIndices);
                    AppendColumnValue(sb, _ModificationColumnIndex, ToString(fsi.lastWriteTime), columnIndices);
                    AppendColumnValue(sb, _CreationColumnIndex, ToString(fsi.creationTime), columnIndices);
                    AppendColumnValue(sb, _AccessColumnIndex, ToString(fsi.lastAccessTime), columnIndices);
                    AppendColumnValue(sb, _AttributesColumnIndex, Formatting.FormatAttributes(fsi.attributes), columnIndices, false);

                    writer.WriteLine(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Handle a double click.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            if (!AreValidIndices(e.RowIndex, e.ColumnIndex)) return;

            FileEntry fsi = GetCurrentEntry(); ;
            if (fsi != null) NotifyEntryActivated(fsi);
        }

        /// <summary>
        /// Subscribe to selection events.
        /// </summary>
        /// <param name="e"></param>
        internal event EventHandler<EntryEventArgs> EntrySelected
        {
            add
            {
                _EntrySelectedEvent += value;
            }
            remove
            {
                _EntrySelectedEvent -= value;
            }
        }

        /// <summary>
        /// Handle a selection.
        /// </summary>
        /// <param name="e"></param>
        private void NotifyEntrySelected(EntryEventArgs e)
        {
            if (_EntrySelectedEvent != null)
            {
                _EntrySelectedEvent(this, e);
            }
        }

        /// <summary>
        /// Handle a selection.
        /// </summary>
        /// <param name="entry"></param>
        private void NotifyEntrySelected(FileEntry entry)
        {
            NotifyEntrySelected(new EntryEventArgs(entry));
        }

        /// <summary>
        /// Subscribe to double click events.
        /// </summary>
        /// <param name="e"></param>
        internal event EventHandler<EntryEventArgs> EntryActivated
        {
            add
            {
                _EntryActivatedEvent += value;
            }
            remove
            {
                _EntryActivatedEvent -= value;
            }
        }

        /// <summary>
        /// Handle a double click.
        /// </summary>
        /// <param name="e"></param>
        internal void RaiseEntryActivated(EntryEventArgs e)
        {
            if (_EntryActivatedEvent != null)
            {
                _EntryActivatedEvent(this, e);
            }
        }

        /// <summary>
        /// Handle a double click.
        /// </summary>
        /// <param name="entry"></param>
        private void NotifyEntryActivated(FileEntry entry)
        {
            RaiseEntryActivated(new EntryEventArgs(entry));
        }

        #endregion
    }
}
