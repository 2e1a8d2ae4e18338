using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Caching;
using Localization;

namespace FileBadger
{
    /// <summary>
    /// Virtual-mode grid: cells are read from itemList on demand, so the row count must be kept
    /// equal to itemList's count by ReloadItems.
    /// </summary>
    public class SearchFoldersGridView : BetterGridView
    {
        private int includedColumn;
        private int itemNoColumn;
        private int pathColumn;
        private int matchCountColumn;
        private List<SearchPath> itemList;

        public SearchFoldersGridView() : base()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            // SearchFoldersGridView

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        internal void ConfigureColumns()
        {
            this.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.RowTemplate.Height = 20;
            SetFont();

            this.DoubleBuffered = true;

            // Virtual mode makes the grid call OnCellValueNeeded instead of storing values in
            // cells.
            this.VirtualMode = true;

            this.Rows.Clear();
            this.Columns.Clear();

            includedColumn = AddStyledColumn(Strings.Get("HeaderExcluded"), 56, readOnly: true);
            AutoSizeColumn(includedColumn, Strings.Get("HeaderExcludedTooltip"));
            // Column indices are stored because the handlers below dispatch on them; their order
            // here sets the display order.
            itemNoColumn = AddStyledColumn(Strings.Get("HeaderItemNo"), 30, Strings.Get("HeaderItemHex"), DataGridViewContentAlignment.MiddleCenter);
            pathColumn = AddStyledColumn(Strings.Get("HeaderPath"), 100, Strings.Get("HeaderPathPrimaryTooltip") + Environment.NewLine + Strings.Get("HeaderPathTooltipKeyUsage"));
            matchCountColumn = AddStyledColumn(Strings.Get("HeaderPageRange"), 60, Strings.Get("HeaderPageRangeTooltip"), DataGridViewContentAlignment.MiddleCenter);

            RefreshGrid();
        }

        internal void Reset()
        {
        }

        #region Refresh

        /// <summary>
        /// Invalidate followed by Update forces an immediate synchronous repaint so virtual cells
        /// are fetched again.
        /// </summary>
        internal void RefreshGrid()
        {
            SetAutoSizeMode(pathColumn);
            this.Invalidate();
            this.Update();
        }

        internal void RefreshMatchCountColumn()
        {
            InvalidateColumn(matchCountColumn);
        }

        #endregion

        #region Cell Event Handling

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            RefreshGrid();
        }

        /// <summary>
        /// Also bounds-checks against itemList, since the grid can ask for rows before the first
        /// ReloadItems or while rows are being rebuilt.
        /// </summary>
        private bool IsValidRowColumn(int rowIndex, int columnIndex)
        {
            return (rowIndex < this.Rows.Count &&
                    rowIndex >= 0 &&
                    columnIndex < this.Columns.Count &&
                    columnIndex >= 0 &&
                    this.itemList != null &&
                    rowIndex < this.itemList.Count);
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (!IsValidRowColumn(e.RowIndex, e.ColumnIndex))
            {
                return;
            }

            var cell = this.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var item = this.itemList[e.RowIndex];

            if (e.ColumnIndex == includedColumn)
            {
                e.Value = item.Included;
                return;
            }
            else if (e.ColumnIndex == itemNoColumn)
            {
                // A negative index is turned into a placeholder string in OnCellFormatting.
                e.Value = Session.IndexOfEntry(item);
                return;
            }
            else if (e.ColumnIndex == pathColumn)
            {
                e.Value = item.FolderPath;
                return;
            }
            else if (e.ColumnIndex == matchCountColumn)
            {
                e.Value = item.MatchCount;
            }
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value != null)
            {
                if (!IsValidRowColumn(e.RowIndex, e.ColumnIndex))
                {
                    return;
                }
                var cell = this.Rows[e.RowIndex].Cells[e.ColumnIndex];
                var item = this.itemList[e.RowIndex];

                if (e.ColumnIndex == itemNoColumn)
                {
                    // Shows the index one-based; 0 is displayed as "1".
                    e.Value = ((int)e.Value >= 0) ? ((int)e.Value + 1).ToString() : Strings.Get("StarredNan");
                }
                else if (e.ColumnIndex == matchCountColumn &&
                            e.Value is int && (int)e.Value < 0)
                {
                    e.Value = string.Empty;
                    e.FormattingApplied = true;
                }
            }
            base.OnCellFormatting(e);
        }

        protected override void OnCellToolTipTextNeeded(DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (!IsValidRowColumn(e.RowIndex, e.ColumnIndex))
            {
                return;
            }

            var cell = this.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var search = this.itemList[e.RowIndex];
        }

        protected override void OnCellContentClick(DataGridViewCellEventArgs e)
        {
            base.OnCellContentClick(e);

            // Row -1 is the header. The toggle changes the item directly; the grid repaints the
            // cell when it next asks for its value.
            if (e.RowIndex >= 0) // Not header
            {
                var item = itemList[e.RowIndex];
                if (e.ColumnIndex == includedColumn)
                {
                    item.Included = !item.Included;
                }
            }
        }
        #endregion

        #region List Management

        internal SearchPath GetCurrentItem()
        {
            SearchPath item = null;
            if (this.CurrentRow != null &&
                this.CurrentRow.Index >= 0 &&
                this.CurrentRow.Index < this.itemList.Count)
            {
                item = itemList[this.CurrentRow.Index];
            }
            return item;
        }

        /// <summary>
        /// Returns false and warns when there is no current item or the move is refused. On success
        /// it reloads and keeps the same column on the moved item's new row.
        /// </summary>
        internal bool TryMoveCurrent(bool up)
        {
            var selectionSuccess = false;
            var item = GetCurrentItem();

            if (item == null || !Session.MoveEntry(item, up))
            {
                Session.PlayWarningSound(false);
                return selectionSuccess;
            }
            else
            {
                selectionSuccess = true;
            }

            if (this.CurrentCell != null)
            {
                int columnIndex = this.CurrentCell.ColumnIndex;
                // Reloading replaces itemList, so the item is located again by reference to
                // restore the selection.
                ReloadItems();
                var newIdx = this.itemList.IndexOf(item);
                if (newIdx > -1)
                {
                    this.CurrentCell = this.Rows[newIdx].Cells[columnIndex];
                }
            }

            return selectionSuccess;
        }

        /// <summary>
        /// Double clicks on the included column are ignored so toggling does not also open the
        /// folder.
        /// </summary>
        protected override void OnCellContentDoubleClick(DataGridViewCellEventArgs e)
        {
            if (this.CurrentCell != null && this.CurrentCell.ColumnIndex == includedColumn)
            {
                return;
            }
            
            var item = GetCurrentItem();
            if (item != null &&
                !Formatting.StartItem(item.FolderPath))
            {
                    Session.PlayWarningSound(false);
            }

            base.OnCellContentDoubleClick(e);
        }

        /// <summary>
        /// Rows.Clear must come before AddRows so the virtual row count matches the new snapshot
        /// exactly.
        /// </summary>
        internal void ReloadItems()
        {
            this.itemList = Session.GetEntriesSnapshot();
            this.Rows.Clear();
            this.AddRows(this.itemList.Count);
            RefreshGrid();
        }

        private void SelectRow(int rowIndex, int columnIndex = 0)
        {
            if (rowIndex >= 0)
            {
                var row = Rows[rowIndex];
                row.Selected = true;
                this.CurrentCell = row.Cells[columnIndex];
                OnHasSelectionChanged();
            }
        }

        /// <summary>
        /// Removes and saves before reloading so the grid shows the persisted list.
        /// </summary>
        internal void RemoveCurrent()
        {
            var item = GetCurrentItem();
            if (item != null)
            {
                Session.RemoveEntry(item);
                Session.SaveSettings();
                ReloadItems();
            }
            else
            {
                Session.PlayWarningSound(false);
            }
        }

        internal void SelectLastRow()
        {
            if (this.RowCount > 0)
            {
                this.CurrentCell = this.Rows[this.RowCount - 1].Cells[0];
            }
        }
        #endregion
    }
}
