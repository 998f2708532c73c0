// Stand-in for Microsoft SQL Server (see README): the contract between the TDS front (Tds*.cs)
// and the T-SQL engine (Engine*.cs) that does the work in SQLite.
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    /// <summary>One result set: column names, their CLR types (int, long, double, decimal, bool,
    /// string, DateTime, byte[]), and rows (DBNull.Value for NULL).</summary>
    public class ResultSet
    {
        public List<string> Columns = new List<string>();
        public List<Type> Types = new List<Type>();
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>What one statement of a batch gave back: rows (a SELECT), or a row count
    /// (INSERT / UPDATE / DELETE; -1 when the statement counts nothing).</summary>
    public class StatementResult
    {
        public ResultSet Rows;
        public int RecordsAffected = -1;
    }

    /// <summary>A statement failed: the TDS front turns it into an ERROR token.</summary>
    public class SqlFailure : Exception
    {
        public int Number;
        public SqlFailure(string message, int number = 50000) : base(message) { Number = number; }
    }
}
