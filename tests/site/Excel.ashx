<%@ WebHandler Language="C#" Class="ExcelHandler" %>
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using GARDENOR.MVC.Utility;
using NPOI.XSSF.UserModel;

public class Score
{
    public string Name { get; set; }
    public int Points { get; set; }
    public DateTime Day { get; set; }
}

/// <summary>
/// Runs the Excel export jobs as a web application does: ?job=...&amp;file=name under App_Data.
/// </summary>
public class ExcelHandler : IHttpHandler
{
    public bool IsReusable { get { return false; } }

    static DataTable Table(int rows)
    {
        var table = new DataTable();
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Points", typeof(int));
        table.Columns.Add("Day", typeof(DateTime));
        for (int i = 1; i <= rows; i++) table.Rows.Add("n" + i, i * 10, new DateTime(2024, 1, i));
        return table;
    }

    static List<Score> Scores(int rows)
    {
        return Enumerable.Range(1, rows).Select(i => new Score { Name = "n" + i, Points = i * 10, Day = new DateTime(2024, 1, i) }).ToList();
    }

    public void ProcessRequest(HttpContext context)
    {
        string job = context.Request["job"];
        string file = context.Server.MapPath("~/App_Data/" + context.Request["file"]);
        switch (job)
        {
            case "table":
                ExcelNpoiUtil.ExportExcel(Table(2), file);
                break;
            case "labels":
                ExcelNpoiUtil.ExportExcel(Table(2), new[] { "姓名", "分数" }, file);
                break;
            case "list":
                ExcelNpoiUtil.ExportExcel(Scores(2), new[] { "日期", "姓名" }, new[] { "Day|yyyy-MM-dd", "Name" }, file);
                break;
            case "pages":
                ExcelNpoiUtil.ExportPagesExcel(Scores(5), new[] { "姓名" }, new[] { "Name" }, file, 2);
                break;
            case "pagestable":
                ExcelNpoiUtil.ExportPagesExcel(Table(5), new[] { "姓名" }, file, 2);
                break;
            case "rows":
            case "column":
                var workbook = new XSSFWorkbook();
                workbook.CreateSheet("Chart").CreateRow(0).CreateCell(0).SetCellValue("keep");
                workbook.CreateSheet("Data");
                using (var fs = File.Create(file)) workbook.Write(fs);
                if (job == "rows") ExcelNpoiUtil.LoadGraphExcelData(file, Table(2), "Data", 1, 1);
                else ExcelNpoiUtil.LoadGraphExcelData(file, Table(2), "Data", 1, 1, job);
                break;
            case "demo":
                ExcelDemo.Demo(file.EndsWith(".xlsx") ? ExcelVersion.V2007 : ExcelVersion.V2003, file);
                break;
        }
    }
}
