/*
 * Runs SQL against the database named by the web.config connection string "connectionstring". Each
 * call opens its own connection and disposes of it before returning, except ExeDataReader, whose
 * connection stays open until the reader is closed. Every command is built by Command, which sets
 * the timeout and turns null input values into DBNull.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>SQL Server access through the web.config connection string "connectionstring".</summary>
public class DBHelper
{
    /// <summary>
    /// A single shared instance; the class has no other fields, so all pages share it.
    /// </summary>
    public static readonly DBHelper Instance = new DBHelper();

    private SqlCommand Command(SqlConnection con, string sql, SqlParameter[] parameters)
    {
        SqlCommand cmd = new SqlCommand(sql, con);
        // 300 seconds instead of the SqlCommand default of 30, so long statements can run for up
        // to five minutes.
        cmd.CommandTimeout = 300;
        if (parameters != null)
        {
            foreach (SqlParameter p in parameters)
            {
                // ADO.NET treats a parameter whose Value is null as not supplied rather than as
                // SQL NULL, so input values that are null become DBNull; output parameters are
                // left as they are.
                if (p.Value == null && p.Direction == ParameterDirection.Input) p.Value = DBNull.Value;
                cmd.Parameters.Add(p);
            }
        }
        return cmd;
    }

    public DataSet ExeDataSet(string sql)
    {
        return ExeDataSet(sql, null);
    }

    public DataSet ExeDataSet(string sql, SqlParameter[] parameters)
    {
        DataSet ds = new DataSet();
        using (SqlConnection con = new SqlConnection(Helper.GetCon()))
        using (SqlDataAdapter da = new SqlDataAdapter(Command(con, sql, parameters)))
        {
            // Fill opens and closes the connection itself, so no Open is needed; each result set
            // becomes one table, in order.
            da.Fill(ds);
        }
        return ds;
    }

    public int ExeNonquery(string sql)
    {
        return ExeNonquery(sql, null);
    }

    public int ExeNonquery(string sql, SqlParameter[] parameters)
    {
        using (SqlConnection con = new SqlConnection(Helper.GetCon()))
        {
            SqlCommand cmd = Command(con, sql, parameters);
            con.Open();
            int n = cmd.ExecuteNonQuery();
            // A SqlParameter may belong to only one collection at a time; clearing lets the caller
            // add the same parameter objects to another command later.
            cmd.Parameters.Clear();
            return n;
        }
    }

    public object ExeScalar(string sql)
    {
        return ExeScalar(sql, null);
    }

    public object ExeScalar(string sql, SqlParameter[] parameters)
    {
        using (SqlConnection con = new SqlConnection(Helper.GetCon()))
        {
            SqlCommand cmd = Command(con, sql, parameters);
            con.Open();
            object o = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return o;
        }
    }

    /// <summary>An open reader; closing it closes its connection.</summary>
    public SqlDataReader ExeDataReader(string sql)
    {
        SqlConnection con = new SqlConnection(Helper.GetCon());
        try
        {
            con.Open();
            // CloseConnection ties the connection to the reader: the caller must close or dispose
            // of the reader, or the connection stays open.
            return Command(con, sql, null).ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch
        {
            // When Open or ExecuteReader throws, there is no reader to close the connection, so it
            // is closed here before rethrowing.
            con.Close();
            throw;
        }
    }
}
