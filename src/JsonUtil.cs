/*
 * Wraps Json.NET with default settings, and hand-parses a JSON object whose properties are arrays
 * of flat objects into a DataSet. JsonTo splits the text on ']' into one piece per array and names
 * each table from the text before '['. Columns come from the first object's keys, rows from every
 * object, and all values are stored as strings. The parser works on raw text, so input must hold
 * no nested objects or arrays and no brackets or braces inside values.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace GARDENOR.MVC.Utility
{
    public class JsonUtil
    {
        public static string Serializer(Object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        /// <summary>
        /// ObjOut only supplies the type; its values are not copied into the result.
        /// </summary>
        public static T DeserializeAnonymousType<T>(string json, T ObjOut)
        {
            return JsonConvert.DeserializeAnonymousType<T>(json, ObjOut);
        }
        /// <summary>
        /// 把Json字符串转换成Dataset
        /// </summary>
        /// <param name="strJson">Json字符串</param>
        /// <returns></returns>
        public static DataSet JsonTo(string strJson)
        {
            DataSet dataSet = new DataSet();
            // Example: {"t1":[{"a":"1","b":"2"},{"a":"3","b":"4"}],"t2":[]} yields
            // `"t1":[{"a":"1","b":"2"},{"a":"3","b":"4"}`, `,"t2":[` and an empty tail, which the
            // loop skips.
            string body = strJson.TrimStart('{').TrimEnd('}');
            string[] arrays = body.Split(']');
            if (arrays.Length > 0)
            {
                dataSet.DataSetName = "DataSetName";
            }
            string tableName = string.Empty;
            for (int i = 0; i < arrays.Length; i++)
            {
                if (arrays[i] != "")
                {
                    DataTable dataTable = new DataTable();
                    if (i == 0)
                    {
                        tableName = arrays[i].Split('[')[0].Replace("\"", "").TrimEnd(':');
                    }
                    else
                    {
                        tableName = arrays[i].TrimStart(',').Split('[')[0].Replace("\"", "").TrimEnd(':');
                    }
                    if (dataSet.Tables.Contains(tableName))
                    {
                        // A repeated name gets a suffix from Util.RandChar(4) so Tables.Add does
                        // not reject it.
                        tableName += Util.RandChar(4);
                    }
                    dataTable.TableName = tableName;
                    // Passes the text after the first '['; for an empty array this is "", which
                    // leaves the table with no columns or rows.
                    JsonTo(dataTable, arrays[i].Split('[')[1]);
                    dataSet.Tables.Add(dataTable);
                }
            }
            return dataSet;
        }

        /// <summary>
        /// 把Json转换成表数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strjson"></param>
        /// <returns></returns>
        private static DataTable JsonTo(DataTable dt, string strjson)
        {
            CreateDataColumn(dt, strjson);
            CreateDataRow(dt, strjson);
            return dt;
        }

        /// <summary>
        /// A comma outside quotes, which ends a field; a comma inside a quoted value does not.
        /// </summary>
        const string FieldSeparator = ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)";

        /// <summary>
        /// 生成显示列
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strjson"></param>
        private static void CreateDataColumn(DataTable dt, string strjson)
        {
            // Only the first object is read, so keys appearing only in later objects get no
            // column.
            if (strjson != "{}")
            {
                string[] fields = Regex.Split(strjson.Split('}')[0].TrimStart('{'), FieldSeparator);
                foreach (string field in fields)
                {
                    if (field != "")
                    {
                        DataColumn dataColumn = new DataColumn();
                        // Keeps the text before the first colon, quotes removed, so `"a":"1"`
                        // names column a.
                        dataColumn.ColumnName = field.Substring(0, field.IndexOf(':')).Replace(":", "").Replace("\"", "");
                        dataColumn.DataType = typeof(string);
                        dt.Columns.Add(dataColumn);
                    }
                }
            }
        }

        /// <summary>
        /// 生成行
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strjson"></param>
        private static void CreateDataRow(DataTable dt, string strjson)
        {
            if (strjson != "{}")
            {
                string[] objects = strjson.Split('}');
                foreach (string obj in objects)
                {
                    if (obj != "")
                    {
                        string[] fields = Regex.Split(obj.Replace("{", "").TrimStart(','), FieldSeparator);
                        if (dt.Columns.Count != 0)
                        {
                            int index = 0;
                            // Rows per piece are fields divided by columns, filled by position;
                            // key names are ignored, so each object must list its keys in the
                            // first object's order, and leftover fields are dropped.
                            for (int j = 0; j < fields.Length / dt.Columns.Count; j++)
                            {
                                DataRow dataRow = dt.NewRow();
                                for (int k = 0; k < dt.Columns.Count; k++)
                                {
                                    // Keeps everything after the first colon with all quotes
                                    // removed, so `"b":"2"` stores 2 and a value "x:y" keeps its
                                    // colon.
                                    dataRow[k] = fields[index].Substring(fields[index].IndexOf(':') + 1).Replace("\"", "");
                                    index++;
                                }
                                dt.Rows.Add(dataRow);
                            }
                        }
                    }
                }
            }
        }
    }
}
