/*
 * Turns tab- or comma-separated text into objects: header names are matched to public properties
 * of T by reflection, and each cell is converted to its property's type with that type's
 * TypeConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace IronCity.Common
{
    /// <summary>
    /// Reads a text table: the first non-empty line names T's properties, each further line is one
    /// item; columns are separated by tabs or commas.
    /// </summary>
    public static class TableReader<T> where T : new()
    {
        private static readonly char[] Separators = { '\t', ',' };

        public static List<T> ReadItems(string text)
        {
            // Blank and whitespace-only lines are dropped, so empty text yields an empty list.
            var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(l => l.Trim().Length > 0).ToList();
            var items = new List<T>();
            if (lines.Count == 0)
            {
                return items;
            }

            // An unknown header name gives null here and fails only when a data row is read, so a
            // header-only table returns an empty list.
            var columns = lines[0].Split(Separators).Select(name => typeof(T).GetProperty(name.Trim())).ToArray();
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split(Separators);
                if (cells.Length != columns.Length)
                {
                    throw new FormatException("Row has " + cells.Length + " cells, header has " + columns.Length + ": " + line);
                }

                var item = new T();
                for (int i = 0; i < columns.Length; i++)
                {
                    if (columns[i] == null)
                    {
                        throw new FormatException("Unknown column in table header: " + lines[0]);
                    }
                    var converter = TypeDescriptor.GetConverter(columns[i].PropertyType);
                    // Cells are trimmed and parsed with the invariant culture, e.g. "12.5" into a
                    // double property or "Completed" into an enum property.
                    columns[i].SetValue(item, converter.ConvertFromString(null, CultureInfo.InvariantCulture, cells[i].Trim()));
                }
                items.Add(item);
            }
            return items;
        }
    }
}
