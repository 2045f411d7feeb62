/*
 * A small in-memory table. DataTable keeps an ordered column list and a list of rows, and each
 * DataRow is a dictionary keyed by column name. The two attribute classes have no members and
 * serve only as markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UsableProperty : Attribute {}
public class NotQueryProperty : Attribute {}

public class DataRow : Dictionary<string,object>
{
    public new object this[string column]
    {
        get
        {
            // A missing column yields null instead of the KeyNotFoundException the base indexer
            // would throw.
            return ContainsKey(column) ? base[column] : null;
        }
        set
        {
            if(ContainsKey(column))
                base[column] = value;
            else
                this.Add(column, value);
        }
    }
}

public class DataTable
{
    public DataTable ()
    {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }

    public List<string> Columns { get; set; }

    public List<DataRow> Rows { get; set; }

    public DataRow this[int row] { get { return Rows[row]; } }

    public void AddRow (object[] values)
    {
        if(values.Length != Columns.Count)
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");

        var dataRow = new DataRow();
        for(var i=0; i<values.Length; i++)
        {
            // Values pair with columns by position: columns [id, name] and values [7, "a"] give
            // the row {id: 7, name: "a"}. A repeated column name keeps the later value.
            dataRow[Columns[i]] = values[i];
        }

        Rows.Add(dataRow);
    }
}
