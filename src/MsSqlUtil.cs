using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.SqlClient;
using System.Data.Objects;
using Webdiyer.WebControls.Mvc;
using System.Data.EntityClient;
using System.Data;
using System.Data.Common;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
	/// SqlDbType 类型（可用于创建参数）
	/// BigInt            64 位有符号整数。取值范围从 -2^63（-9223372036854775808）到 2^63-1（9223372036854775807）。存储大小为 8 个字节。
	/// Binary            固定长度的二进制数据，最大长度为 3,000 字节。
	/// Bit               可包含能够取值 1、0 或空引用的整数数据。
	/// Char              固定长度的非 Unicode 字符数据。最大长度为 7,000 个字符。
	/// DateTime          日期和时间数据，取值范围从1753 年 1 月 1 日到 9999 年 12 月 31 日，存储空间段为 8 个字节。
	/// Decimal           准确的数字值，精度为 1 到 38（精度即为值的总位数，与小数点的位置无关）。存储大小因精度的不同而不同。
	/// Float             浮点精度数值数据。范围为 -1.79E +308 到 1.79E +308。存储空间段为 8 个字节。
	/// Image             可变长度的二进制数据，最大长度为 231-1 (2,147,483,647) 字节。可能会在读取或写入时执行批量复制操作。
	/// Int               从 -2^31（-2,147,483,648）到 2^31 -1（2,147,483,647）的整型数据 (4 个字节)。
	/// Money             金额数据，取值范围从-2^63（-922,337,203,685,477.5808）到 2^63 -1（+922,337,203,685,477.5807），存储空间为 8 个字节。
	/// NChar             固定长度的 Unicode 字符数据。长度可从 1 到 4,000 个字符。
	/// NText             可变长度的 Unicode 数据，最大长度为 230 - 1 (1,073,741,823) 个字符。
	/// NVarChar          可变长度的 Unicode 字符数据。长度可从 1 到 4,000 字符。  
	/// Real              浮点精度数值数据。范围为 -3.40E +38 到 3.40E +38。存储空间为 4 个字节。
	/// UniqueIdentifier  全局唯一标识符 (GUID)。
	/// SmallDateTime     日期和时间数据，取值范围从 1900 年 1 月 1 日到 2079 年 6 月 6 日，存储空间段为 4 个字节。
	/// SmallInt          从 -2^15（-32,768）到 2^15 -1（32,767）的大整型整数数据 (2 个字节)。
	/// SmallMoney        金额数据，取值范围从 -214748.3648 到 214748.3647，存储空间为 4 个字节。
	/// Text              可变长度的非 Unicode 的数据，最大长度为 231 - 1 (2,147,483,647) 个字符。
	/// Timestamp         时间戳或版本戳，该值保证在数据库内唯一。
	/// TinyInt           从 0 到 255 的整型数据，存储空间为 1 个字节。
	/// VarBinary         长度可变的二进制数据。长度可从 1 到 8,000 字节。
	/// VarChar           长度可变的非 Unicode 字符数据。长度可从 1 到 8,000 个字符。
	/// Variant           除 text、ntext、image 和 timestamp 数据类型以外的其它任何数据类型都可以使用的数据类型。
	/// Xml               以 UTF-16 格式存储 XML 数据的类型。UTF-16 字符流的最大大小为 2 GB，大约为 10 亿个字符。
    /// </summary>
    public class MsSqlUtil
    {
        /// <summary>
        /// 获得MsSqlParam参数
        /// </summary>
        /// <param name="parameterName">参数名</param>   
        /// <param name="dbType">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <param name="value">参数值</param>
        /// <returns>SqlParameter</returns>		
        public static SqlParameter GetMsSqlParam(string parameterName, SqlDbType dbType, object value, int size = -1)
        {
            // A parameter whose Value is null counts as not supplied, so null is sent as SQL NULL
            // through DBNull.Value.
            if (value == null)
            {
                value = DBNull.Value;
            }
            SqlParameter param;
            // -1 means "no size". Any other value, including 0, uses the size constructor;
            // CloneSqlParams passes the source parameter's Size here.
            if(size != -1)
            {
                param = new SqlParameter(parameterName, dbType, size);
            }
            else
            {
                param = new SqlParameter(parameterName, dbType);
            }
            param.Value = value;
            return param;
        }



        /// <summary>
        /// 获取基于数据库连接的SQLConnection
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <returns>SQLConnection</returns>
        public static SqlConnection GetConn(DbConnection MvcDbConn)
        {
            // The DbConnection must be an EntityConnection over a SqlConnection, or a cast throws
            // InvalidCastException. The returned object is the store connection the
            // EntityConnection wraps, so opening or closing it here changes its state for that
            // wrapper too.
            return (SqlConnection)((EntityConnection)MvcDbConn).StoreConnection;
        }



        /// <summary>
        /// 执行SQL语句获取的DataSet
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteDataSet(DbConnection MvcDbConn, string sql, List<SqlParameter> SqlParams)
        {
            // A null list throws at ToArray; an empty list runs the statement with no parameters.
            return ExecuteDataSet(MvcDbConn, sql, null, SqlParams.ToArray());
        }

        /// <summary>
        /// 执行SQL语句获取的DataSet
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param> 
        /// <param name="CommType">命令类型（语句，存储过程，表格）</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteDataSet(DbConnection MvcDbConn, string sql, CommandType? CommType, params SqlParameter[] SqlParams)
        {
            DataSet result = new DataSet();
            // SqlDataAdapter.Fill opens a closed connection and closes it again afterwards, and
            // leaves an already open one open, so no Open call is needed here.
            using (SqlCommand comm = new SqlCommand(sql, GetConn(MvcDbConn)))
            {
                // AddRange attaches the given SqlParameter instances themselves. One instance can
                // belong to only one parameter collection at a time, so each query needs its own
                // instances.
                comm.Parameters.AddRange(SqlParams);
                // A null CommType keeps the command default, CommandType.Text.
                if (CommType != null) comm.CommandType = CommType.Value;
                using (SqlDataAdapter adp = new SqlDataAdapter(comm))
                {
                    adp.Fill(result);
                }
            }
            return result;
        }

        /// <summary>
        /// 执行SQL语句获取的DataSet
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param> 
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteDataSet(DbConnection MvcDbConn, string sql, params SqlParameter[] SqlParams)
        {
            return ExecuteDataSet(MvcDbConn, sql, null, SqlParams);
        }


        /// <summary>
        /// 执行SQL语句获取的DataTable
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>    
        /// <param name="SqlParams">SQLParameters参数列表</param>        
        /// <returns>DataTable</returns>        
        public static DataTable ExecuteDataTable(DbConnection MvcDbConn, string sql, List<SqlParameter> SqlParams)
        {
            return ExecuteDataTable(MvcDbConn, sql, null, SqlParams.ToArray());
        }

        /// <summary>
        /// 执行SQL语句获取的DataTable
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param> 
        /// <param name="CommType">命令类型（语句，存储过程，表格）</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>DataTable</returns>
        public static DataTable ExecuteDataTable(DbConnection MvcDbConn, string sql, CommandType? CommType, params SqlParameter[] SqlParams)
        {
            DataTable result = new DataTable();
            using (SqlCommand comm = new SqlCommand(sql, GetConn(MvcDbConn)))
            {
                comm.Parameters.AddRange(SqlParams);
                if (CommType != null) comm.CommandType = CommType.Value;
                using (SqlDataAdapter adp = new SqlDataAdapter(comm))
                {
                    // Filling a DataTable keeps only the first result set the statement returns.
                    adp.Fill(result);
                }
            }
            return result;
        }

        /// <summary>
        /// 执行SQL语句获取的DataTable
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param> 
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>DataTable</returns>
        public static DataTable ExecuteDataTable(DbConnection MvcDbConn, string sql, params SqlParameter[] SqlParams)
        {
            return ExecuteDataTable(MvcDbConn, sql, null, SqlParams);
        }


        /// <summary>
        /// 执行SQL语句并返回受影响的行数(增删改)
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="CommType">命令类型（语句，存储过程，表格）</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>int</returns>
        public static int ExecuteNonQuery(DbConnection MvcDbConn, string sql, CommandType? CommType, params SqlParameter[] SqlParams)
        {
            SqlConnection conn = GetConn(MvcDbConn);
            // Open throws if the connection is already open. The finally block closes it even when
            // the command throws, so it is always closed on return.
            conn.Open();
            try
            {
                SqlCommand comm = new SqlCommand(sql, conn);
                comm.Parameters.AddRange(SqlParams);
                if (CommType != null) comm.CommandType = CommType.Value;
                // The rows affected, or -1 for statements that change no rows, such as a SELECT.
                return comm.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 执行SQL语句并返回受影响的行数(增删改)
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>int</returns>
        public static int ExecuteNonQuery(DbConnection MvcDbConn, string sql, params SqlParameter[] SqlParams)
        {
            return ExecuteNonQuery(MvcDbConn, sql, null, SqlParams);
        }

        /// <summary>
        /// 执行SQL语句并返回首行首列
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>object</returns>
        public static object ExecuteScalar(DbConnection MvcDbConn, string sql, params SqlParameter[] SqlParams)
        {
            SqlConnection conn = GetConn(MvcDbConn);
            conn.Open();
            try
            {
                SqlCommand comm = new SqlCommand(sql, conn);
                comm.Parameters.AddRange(SqlParams);
                // Null when the query returns no rows, DBNull.Value when the first column of the
                // first row is NULL.
                return comm.ExecuteScalar();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 执行SQL语句并返回DataReader
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>SqlDataReader</returns>
        public static SqlDataReader ExecuteReader(DbConnection MvcDbConn, string sql, params SqlParameter[] SqlParams)
        {
            SqlConnection conn = GetConn(MvcDbConn);
            // The reader needs the connection open, so it stays open after return. The caller must
            // dispose the reader and then call Close(MvcDbConn).
            conn.Open();
            SqlCommand comm = new SqlCommand(sql, conn);
            comm.Parameters.AddRange(SqlParams);
            SqlDataReader ret = comm.ExecuteReader();
            return ret;
        }


        /// <summary>
        /// 安全关闭数据库连接
        /// </summary>  
        /// <param name="MvcDbConn">数据库实体</param>
        public static void Close(DbConnection MvcDbConn)
        {
            SqlConnection conn = GetConn(MvcDbConn);
            if (conn.State != System.Data.ConnectionState.Closed)
            {
                conn.Close();
            }
        }


        /// <summary>
        /// 获得SqlParam参数
        /// </summary>
        /// <param name="parameterName">参数名</param>   
        /// <param name="dbType">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <param name="value">参数值</param>
        /// <returns>SqlParameter</returns>	
        public static SqlParameter GetParam(string parameterName, SqlDbType dbType, object value, int size = -1)
        {
            return GetMsSqlParam(parameterName, dbType, value, size);
        }


        /// <summary>
        /// DataTable分页
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="db">数据库上下文</param>
        /// <param name="sql">查询sql(不含order by 语句)</param>
        /// <param name="orderby">排序（orderby）</param>   
        /// <param name="CurrentPage">当前页码</param>        
        /// <param name="MaxPerPage">每页最大显示数</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>PagedList<T></returns>
        public static PagedList<T> ExecutePaged<T>(ObjectContext db, string sql, string orderby,
            int CurrentPage, int MaxPerPage, params SqlParameter[] SqlParams)
        {
            // The count runs the full query and counts every row on the client. It uses clones so
            // the original instances can still go to the paged query below.
            int totalCount = db.ExecuteStoreQuery<T>(sql, CloneSqlParams(SqlParams)).Count();
            // Example: page 3 with 20 per page skips 40 rows. Page 0 or below clamps to 0, but
            // PagedList still receives the CurrentPage passed in.
            int skipNum = (CurrentPage - 1) * MaxPerPage;
            if (skipNum < 0) skipNum = 0;
            // orderby is appended as raw SQL text; only SqlParams values are bound. Skip and Take
            // are LINQ over the store result, so rows before the page are read and discarded on
            // the client.
            IEnumerable<T> results = db.ExecuteStoreQuery<T>(sql + " order by " + orderby, SqlParams).Skip(skipNum).Take(MaxPerPage);
            PagedList<T> pagedResult = new PagedList<T>(results, CurrentPage, MaxPerPage, totalCount);
            return pagedResult;
        }

        /// <summary>
        /// 克隆SqlParam参数
        /// </summary>
        /// <param name="SqlParams">SqlParam参数</param>        
        /// <returns>SqlParam[]</returns>
        public static SqlParameter[] CloneSqlParams(SqlParameter[] SqlParams)
        {
            // Only name, type, value and size are copied, so every clone is an input parameter
            // whatever the source direction was.
            SqlParameter[] prmrs = new SqlParameter[SqlParams.Length];
            int i = 0;
            foreach (SqlParameter prmr in SqlParams)
            {
                prmrs[i] = GetParam(prmr.ParameterName, prmr.SqlDbType, prmr.Value, prmr.Size);
                i++;
            }
            return prmrs;
        }


    }
}
