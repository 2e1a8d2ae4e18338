using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Caching;

namespace FileBadger
{
    /// <summary>
    /// Base of the program's grids: read-only virtual rows, column set-up and the text export
    /// (tab-separated, one header line, then one line a row).
    /// </summary>
    public class BetterGridView : DataGridView
    {
        const char ExportSeparator = '\t';
        static readonly bool onMono = Type.GetType("Mono.Runtime") != null;
        bool currentCellUpdateEnabled = true;

        public BetterGridView()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            ReadOnly = true;
        }

        internal int AddColumn(string header, int width, string toolTip, DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleLeft)
        {
            return AddStyledColumn(header, width, toolTip, alignment);
        }

        /// <summary>
        /// A read-only column holds a check box, which the grid toggles itself on a click.
        /// </summary>
        internal int AddStyledColumn(string header, int width, string toolTip = null, DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleLeft, bool readOnly = false)
        {
            DataGridViewColumn column = readOnly ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
            column.HeaderText = header;
            column.Width = width;
            column.ToolTipText = toolTip;
            column.ReadOnly = true;
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
            column.DefaultCellStyle.Alignment = alignment;
            return Columns.Add(column);
        }

        internal void AutoSizeColumn(int columnIndex, string toolTip)
        {
            Columns[columnIndex].ToolTipText = toolTip;
            AutoResizeColumn(columnIndex, DataGridViewAutoSizeColumnMode.ColumnHeader);
        }

        // The column takes the width the others leave.
        internal void SetAutoSizeMode(int columnIndex)
        {
            if (columnIndex < Columns.Count)
            {
                Columns[columnIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }

        // The column never gets narrower than its header.
        internal void SetMinimumColumnWidth(int columnIndex)
        {
            DataGridViewColumn column = Columns[columnIndex];
            column.MinimumWidth = Math.Max(column.MinimumWidth, TextRenderer.MeasureText(column.HeaderText, Font).Width);
        }

        internal void SetFont()
        {
            Formatting.ApplyProgramColors(this);
        }

        internal void AddRows(int count)
        {
            if (count > 0)
            {
                Rows.Add(count);
            }
        }

        internal void RefreshView()
        {
            Invalidate();
        }

        internal void DisableCurrentCellUpdate()
        {
            currentCellUpdateEnabled = false;
        }

        internal void EnableCurrentCellUpdate(bool refresh)
        {
            currentCellUpdateEnabled = true;
            if (refresh)
            {
                RefreshView();
            }
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            if (currentCellUpdateEnabled)
            {
                base.OnCurrentCellChanged(e);
            }
        }

        /// <summary>
        /// Mono raises no content double click for a text cell; there a double click on the cell
        /// stands for it.
        /// </summary>
        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            if (onMono && e.RowIndex >= 0 && e.ColumnIndex >= 0 && Columns[e.ColumnIndex] is DataGridViewTextBoxColumn)
            {
                OnCellContentDoubleClick(e);
            }
        }

        protected virtual void OnHasSelectionChanged()
        {
            RefreshView();
        }

        internal void ExportColumnHeaders(StreamWriter writer, int[] columnIndices)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataGridViewColumn column in Columns)
            {
                AppendColumnValue(sb, column.Index, column.HeaderText, columnIndices, column.Index < Columns.Count - 1);
            }
            writer.WriteLine(sb.ToString());
        }

        /// <summary>
        /// Appends a column's value when the column is exported: all columns, or those listed.
        /// </summary>
        internal void AppendColumnValue(StringBuilder sb, int columnIndex, string value, int[] columnIndices, bool appendSeparator = true)
        {
            if (columnIndices != null && !columnIndices.Contains(columnIndex)) return;

            sb.Append(value);
            if (appendSeparator)
            {
                sb.Append(ExportSeparator);
            }
        }

        internal virtual void WriteExportContent(StreamWriter writer, int[] columnIndices = null)
        {
            ExportColumnHeaders(writer, columnIndices);
        }
    }
}
