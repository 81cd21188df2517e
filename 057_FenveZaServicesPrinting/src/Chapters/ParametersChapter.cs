/*
 * Prints a table of parameters under a single header row, with one row per parameter or per
 * compare item. One constructor takes live parameters and keeps only the visible ones with a
 * non-empty identifier. It takes its columns from the column manager's visible listing columns
 * when the manager is available, and otherwise uses a fixed set. The other constructor takes
 * compare items and always uses a fixed five-column layout with two value headings.
 * CreateDetailSections asks each column to create the cell for each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.PrintSections;
using FenveZa.Services.Printing.Tables;
using FenveZa.Virgo.Common.DriveControls.ParameterListings;
using NLog;

namespace FenveZa.Services.Printing.Chapters
{
    internal class ParametersChapter : PrintChapter
    {
        private readonly IEnumerable<IParameter> _parameters;
        private readonly IEnumerable<ParameterPrintingItem> _parameterPrintingItems;
        private readonly Table _table;

        public ParametersChapter(string title, IEnumerable<IParameter> parameters) : base(title)
        {
            // Where is deferred, so this filter runs whenever the parameters are enumerated, which
            // happens when the sections are built.
            _parameters = parameters.Where(p => p.Visible && !string.IsNullOrEmpty(p.Identifier));

            // If the column manager is missing, or any exception occurs while reading it, the code
            // falls back to DefineFixedColumns, so column setup never stops construction.
            var parameterListingColumnManager = IoC.TryGetInstance<ParameterListingColumnManager>();
            TableColumn[] columns;

            if (parameterListingColumnManager != null)
            {
                try
                {
                    columns = DefineCustomColumns(parameterListingColumnManager);
                }
                catch (Exception error)
                {
                    Logger.Warn("Failed to define custom array of print columns: " + error.Message);
                    Logger.Warn("Using hard-coded array of print columns.");
                    columns = DefineFixedColumns();
                }
            }
            else
            {
                Logger.Warn("Failed to import ParameterListingColumnManager therefore using hard-coded array of print columns.");
                columns = DefineFixedColumns();
            }

            _table = new Table(columns);
        }

        /// <summary>
        /// _parameters is left null here, so only the compare-item loop produces rows.
        /// compareSettings supplies the headings of the two value columns.
        /// </summary>
        public ParametersChapter(string title, IEnumerable<ParameterPrintingItem> parameterPrintingItems, ParameterCompareSettings compareSettings) : base(title)
        {
            _parameterPrintingItems = parameterPrintingItems;

            var columns = new TableColumn[]
            {
                new ParameterNumberColumn(),
                new ParameterCaptionColumn(0.4f),
                new ParameterCategoriesColumn(),
                new ParameterValueColumn(compareSettings.ValueHeading1),
                new ParameterCompareValueColumn(compareSettings.ValueHeading2),
            };

            _table = new Table(columns);
        }

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var sections = new List<PrintSection>();
            sections.Add(_table.CreateHeaderTableRowSection(0));

            // Every column must be a ParameterColumn, because Cast throws InvalidCastException
            // when ToArray reaches one that is not.
            ParameterColumn[] parameterColumns = _table.Columns.Cast<ParameterColumn>().ToArray();

            // Each constructor sets only one of the two sources, so at most one of these loops
            // adds rows.
            if (_parameters != null)
            {
                foreach (var parameter in _parameters)
                {
                    var cells = new List<TableCell>();

                    foreach (var column in parameterColumns)
                    {
                        cells.Add(column.CreateTableCell(parameter));
                    }

                    var section = new TableRowSection(cells.ToArray());
                    sections.Add(section);
                }
            }

            if (_parameterPrintingItems != null)
            {
                foreach (var parameterPrintingItem in _parameterPrintingItems)
                {
                    var cells = new List<TableCell>();

                    foreach (var column in parameterColumns)
                    {
                        var cell = column.CreateTableCell(parameterPrintingItem);
                        cells.Add(cell);
                    }

                    var section = new TableRowSection(cells.ToArray());
                    sections.Add(section);
                }
            }

            return sections;
        }

        private TableColumn[] DefineFixedColumns()
        {
            return new TableColumn[]
            {
                new ParameterNumberColumn(),
                new ParameterCaptionColumn(0.35f),
                new ParameterCategoriesColumn(),
                new ParameterValueColumn(),
                new TargetCaptionColumn(0.25f),
            };
        }

        /// <summary>
        /// Builds the columns from the manager's visible column ids in a fixed order: number,
        /// caption, keypad, categories, value, target. This order ignores the manager's own
        /// ordering. Number, value and categories carry no width, so 0.133 of the page is reserved
        /// for each of them. The explicit widths are scaled down in proportion when they do not fit
        /// in what is left.
        /// </summary>
        private TableColumn[] DefineCustomColumns(ParameterListingColumnManager parameterListingColumnManager)
        {
            var widths = new Dictionary<string, float?>();

            var visibleColumnIds = parameterListingColumnManager.Columns
                .Where(c => c.IsVisible)
                .Select(c => c.ColumnId)
                .ToArray();

            if (visibleColumnIds.Contains("caption"))
            {
                widths.Add("caption", 0.35f);
            }

            if (visibleColumnIds.Contains("keypad"))
            {
                widths.Add("keypad", 0.35f);
            }

            if (visibleColumnIds.Contains("categories"))
            {
                widths.Add("categories", null);
            }

            if (visibleColumnIds.Contains("target"))
            {
                widths.Add("target", 0.25f);
            }

            // With caption, keypad, categories and target visible, 3 × 0.133 = 0.399 is reserved,
            // which leaves 0.601. The widths 0.35 + 0.35 + 0.25 = 0.95 exceed that, so each is
            // multiplied by about 0.633, giving about 0.221, 0.221 and 0.158. With only caption
            // and target visible, their 0.6 fits within 0.734 and nothing changes.
            var remainingWidth = (widths.ContainsKey("categories") ? 3 : 2) * 0.133f;
            var availableWidth = 1f - remainingWidth;

            // ToArray copies the entries, so the loop below reads a fixed list while it overwrites
            // values in the dictionary.
            var populatedColumns = widths.Where(w => w.Value != null).ToArray();

            // If no width is set, the sum is zero and no scaling happens.
            var sum = populatedColumns.Sum(w => w.Value);

            if (sum > availableWidth)
            {
                var multiplier = availableWidth / sum;

                foreach (var column in populatedColumns)
                {
                    widths[column.Key] = column.Value * multiplier;
                }
            }

            var columns = new List<TableColumn>();
            columns.Add(new ParameterNumberColumn());

            if (widths.ContainsKey("caption"))
            {
                var width = widths["caption"];
                columns.Add(new ParameterCaptionColumn(width));
            }

            if (widths.ContainsKey("keypad"))
            {
                var width = widths["keypad"];
                columns.Add(new ParameterKeypadColumn(width));
            }

            if (widths.ContainsKey("categories"))
            {
                columns.Add(new ParameterCategoriesColumn());
            }

            columns.Add(new ParameterValueColumn());

            if (widths.ContainsKey("target"))
            {
                var width = widths["target"];
                columns.Add(new TargetCaptionColumn(width));
            }

            return columns.ToArray();
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
