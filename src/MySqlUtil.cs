using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.Objects;
using Webdiyer.WebControls.Mvc;
using System.Data.EntityClient;
using MySql.Data.MySqlClient;
using System.Data;
using System.Data.Common;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
	/// Connection Strings ： Old option                       New option
    /// Server=myServerAddress       Data Source=myServerAddress
    /// Port=1234                    Port=1234
    /// Database=myDataBase          Database=myDataBase
    /// Uid=myUsername               Uid=myUsername
    /// Pwd=myPassword               Password=myPassword
    /// Connect Timeout=30           Connect Timeout=30
    /// -----------------------      ---------------------
    /// Persist Security Info=True   Persist Security Info=True
    /// UseAffectedRows=True         UseAffectedRows=True
    /// CharSet=BIG5                 CharacterSet=BIG5
    /// Pooling=False                Pooling=False
    /// Min Pool Size=5              Min Pool Size=5
    /// Max Pool Size=25             Max Pool Size=25
    /// Connection Lifetime=0        Connection Lifetime=0
    /// Connection Reset=False       Connection Reset=False
    /// Default Command Timeout=30   Default Command Timeout=30
    /// Use Procedure Bodies=True    Use Procedure Bodies=True
    /// Enlist=False                 Enlist=False
    /// </summary>
    public class MySqlUtil
    {
        /// <summary>
        /// 获得MySqlParam参数
        /// </summary>
        /// <param name="parameterName">参数名</param>   
        /// <param name="dbType">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <param name="value">参数值</param>
        /// <param name="Direction">参数方向</param>
        /// <returns>MySqlParameter</returns>		
        public static MySqlParameter GetMySqlParam(string parameterName,
            MySqlDbType dbType, object value, int size = -1, 
            ParameterDirection Direction = ParameterDirection.Input)
        {
            MySqlParameter param;
            // -1 means "no size"; any other value uses the size constructor.
            if (size != -1)
            {
                param = new MySqlParameter(parameterName, dbType, size);
            }
            else
            {
                param = new MySqlParameter(parameterName, dbType);
            }
            // Input parameters always get the value, including null. Other directions get it only
            // when it is not DBNull.Value, so an output parameter passed DBNull.Value keeps its
            // unset value.
            if (Direction == ParameterDirection.Input || value != DBNull.Value)
            {
                param.Value = value;
            }
            
            param.Direction = Direction;
            return param;
        }


        /// <summary>
        /// 获得MySqlParam参数
        /// </summary>
        /// <param name="parameterName">参数名</param>   
        /// <param name="dbType">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <param name="value">参数值</param>
        /// <param name="Direction">参数方向</param>
        /// <returns>MySqlParameter</returns>		
        public static MySqlParameter GetParam(string parameterName,
            MySqlDbType dbType, object value, int size = -1,
            ParameterDirection Direction = ParameterDirection.Input)
        {
            return GetMySqlParam(parameterName, dbType, value, size, Direction);
        }

        /// <summary>
        /// 获取基于数据库连接的MySqlConnection
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <returns>MySqlConnection</returns>
        public static MySqlConnection GetConn(DbConnection MvcDbConn)
        {
            // The DbConnection must be an EntityConnection over a MySqlConnection, or a cast
            // throws InvalidCastException.
            return (MySqlConnection)((EntityConnection)MvcDbConn).StoreConnection; 
        }

        /// <summary>
        /// 执行SQL语句获取的DataSet
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteDataSet(DbConnection MvcDbConn, string sql, List<MySqlParameter> SqlParams)
        {
            return MySqlHelper.ExecuteDataset(GetConn(MvcDbConn), sql, SqlParams.ToArray());
        }

        /// <summary>
        /// 执行SQL语句获取的DataSet
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param> 
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteDataSet(DbConnection MvcDbConn, string sql, params MySqlParameter[] SqlParams)
        {
            return MySqlHelper.ExecuteDataset(GetConn(MvcDbConn), sql, SqlParams);
        }


        /// <summary>
        /// 执行SQL语句获取的DataTable
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>    
        /// <param name="SqlParams">SQLParameters参数列表</param>        
        /// <returns>DataTable</returns>        
        public static DataTable ExecuteDataTable(DbConnection MvcDbConn, string sql, List<MySqlParameter> SqlParams)
        {
            // A statement that returns no result set leaves the DataSet with no tables, and
            // Tables[0] then throws.
            return MySqlHelper.ExecuteDataset(GetConn(MvcDbConn), sql, SqlParams.ToArray()).Tables[0];
        }

        /// <summary>
        /// 执行SQL语句获取的DataTable
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param> 
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>DataTable</returns>
        public static DataTable ExecuteDataTable(DbConnection MvcDbConn, string sql, params MySqlParameter[] SqlParams)
        {
            return MySqlHelper.ExecuteDataset(GetConn(MvcDbConn), sql, SqlParams).Tables[0];
        }

        /// <summary>
        /// DataTable分页
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="db">数据库上下文</param>
        /// <param name="sql">查询sql(不含order by 语句)</param>
        /// <param name="orderby">排序（orderby）</param>   
        /// <param name="currentPage">当前页码</param>        
        /// <param name="maxprepage">每页最大显示数</param>
        /// <param name="paras">SQLParameters参数列表</param>
        /// <returns>PagedList<T></returns>
        public static PagedList<T> ExecutePaged<T>(ObjectContext db, string sql, string orderby,
            int currentPage, int maxprepage, params MySqlParameter[] paras)
        {
            //no limit count
            List<MySqlParameter> tempParams = new List<MySqlParameter>();
            // Each of the two queries below gets its own clones, because one parameter instance
            // cannot serve both commands.
            foreach (MySqlParameter para in paras)
            {
                tempParams.Add(para.Clone());
            }
            // The count runs the full query and counts every row on the client.
            int totalCount = db.ExecuteStoreQuery<T>(sql, tempParams.ToArray()).Count();

            //start- limit- count 
            tempParams = new List<MySqlParameter>();
            foreach (MySqlParameter para in paras)
            {
                tempParams.Add(para.Clone());
            }
            // Example: page 3 with 20 per page gives start 40, so "limit 40,20" returns rows 41 to
            // 60. Page 0 or below clamps start to 0, but PagedList still receives currentPage as
            // passed.
            int start = (currentPage - 1) * maxprepage;
            if (start < 0) start = 0;
            // start is bound as ?start_num, so that name must not also be used inside sql.
            tempParams.Add(GetParam("?start_num", MySqlDbType.Int32, start));
            // The ordered query is wrapped as derived table temp, so the limit applies after the
            // ordering. orderby and maxprepage are written into the SQL text as they are; only the
            // parameters are bound.
            string newSql = "select * from (" + sql + " order by " + orderby + ")temp limit ?start_num," + maxprepage;
            ObjectResult<T> results = db.ExecuteStoreQuery<T>(newSql, tempParams.ToArray());
            return new PagedList<T>(results, currentPage, maxprepage, totalCount);
        }


        /// <summary>
        /// 执行SQL语句并返回受影响的行数(增删改)
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>int</returns>
        public static int ExecuteNonQuery(DbConnection MvcDbConn, string sql, params MySqlParameter[] SqlParams)
        {
            // Given a connection string, MySqlHelper opens a separate connection of its own. This
            // call and ExecuteScalar do not run on the entity's store connection or join anything
            // open on it.
            return MySqlHelper.ExecuteNonQuery(GetConn(MvcDbConn).ConnectionString, sql, SqlParams);
        }

        /// <summary>
        /// 执行SQL语句并返回首行首列
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>object</returns>
        public static object ExecuteScalar(DbConnection MvcDbConn, string sql, params MySqlParameter[] SqlParams)
        {
            return MySqlHelper.ExecuteScalar(GetConn(MvcDbConn).ConnectionString, sql, SqlParams);
        }

        /// <summary>
        /// 执行SQL语句并返回DataReader
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="SqlParams">SQLParameters参数列表</param>
        /// <returns>MySqlDataReader</returns>
        public static MySqlDataReader ExecuteReader(DbConnection MvcDbConn, string sql, params MySqlParameter[] SqlParams)
        {
            MySqlConnection conn = GetConn(MvcDbConn);
            // The entity's connection is opened before the reader is created and stays open for
            // it. The caller disposes the reader and then calls Close(MvcDbConn).
            conn.Open();
            MySqlDataReader ret = MySqlHelper.ExecuteReader(GetConn(MvcDbConn), sql, SqlParams);
            return ret;
        }


        /// <summary>
        /// 安全关闭数据库连接
        /// </summary>
        /// <param name="MvcDbConn">数据库实体</param>
        public static void Close(DbConnection MvcDbConn)
        {
            MySqlConnection conn = GetConn(MvcDbConn);
            if (conn.State != System.Data.ConnectionState.Closed)
            {
                conn.Close();
            }
        }
    }
}
