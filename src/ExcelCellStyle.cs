/*
 * Wraps one NPOI cell style together with the workbook and sheet it belongs to, so a cell's look
 * can be reset, taken from another cell, or given borders, fill and a font. Base is created from
 * Workbook the first time it is read. Workbook must therefore be set before Base, Clear,
 * SetToNormalStyle or SetFont are used, and Sheet must be set before Copy. The instance methods
 * forward to the static SetBorder and SetFont, which work on any ICellStyle. CloneStyle builds a
 * separate style from a cell on a sheet.
 */
using System;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// 单元格样式
    /// </summary>
    public abstract class ExcelCellStyle
    {
        /// <summary>
        /// 内部CellStyle对像
        /// </summary>
        ICellStyle _Base;
        /// <summary>
        /// NPOI工作薄（用于构造表格样式，创建新的样式失败，每添加一个样式后还没保存工作薄会提示超过允许的最大样式范围。
        /// 如果需要批量创建单元格样式，可以先创建一个表，把样式添加到表中，然后用CopyStyle复制到单元格中。
        /// </summary>
        public IWorkbook Workbook { get; set; }
        /// <summary>
        /// 表格对像
        /// </summary>
        public ISheet Sheet { get; set; }
        /// <summary>
        /// 操作是否成功
        /// </summary>
        public bool OperationStatus { get; set; }
        /// <summary>
        /// 单元格样式
        /// </summary>
        public ICellStyle Base
        {
            get
            {
                // Each call to CreateCellStyle adds a style to the workbook. Creating it only on
                // first read means a wrapper whose Base is assigned from outside never adds an
                // unused style.
                if (_Base == null)
                {
                    _Base = Workbook.CreateCellStyle();
                }
                return _Base;
            }
            set
            {
                _Base = value;
            }
        }
        /// <summary>
        /// 清除单元格样式
        /// </summary>
        public void Clear()
        {
            // The previous style object is not removed from the workbook. Base just stops
            // referring to it, and cells still using it keep their look.
            Base= Workbook.CreateCellStyle();
        }
       /// <summary>
        /// 从表格中复制单元格样式。
       /// </summary>
       /// <param name="targetRowIndex"></param>
       /// <param name="targetColumnIndex"></param>
        public void Copy(int targetRowIndex, int targetColumnIndex)
        {
            // Base becomes the cell's own style object, not a copy, so later edits through Base
            // change every cell that uses that style. A missing row or cell leaves Base as it was
            // and sets OperationStatus to false.
            var Row = Sheet.GetRow(targetRowIndex);
            if (Row !=null && Row.GetCell(targetColumnIndex) != null)
            {
                Base = Row.GetCell(targetColumnIndex).CellStyle;
                OperationStatus = true;
                return;
            }
            OperationStatus = false;
        }
        /// <summary>
        /// 设置为一般样式
        /// </summary>
        public void SetToNormalStyle()
        {
            // Starts from a fresh style so nothing from an earlier Base carries over. The result
            // is centred both ways, with a thin black border on all four sides, a solid white fill
            // and a default black font.
            Base = Workbook.CreateCellStyle();
            Base.VerticalAlignment= VerticalAlignment.Center;
            Base.Alignment= HorizontalAlignment.Center;
            SetBorder(Base, ExcelColor.BLACK, ExcelColor.WHITE);
            SetFont(Workbook, Base,ExcelColor.BLACK);
        } 
        /// <summary>
        /// 设置单元格边框
        /// </summary>
        /// <param name="borderColor">边框颜色</param>
        /// <param name="backgroundColor">背景颜色</param>
        /// <param name="borderStyle">边框样式</param>
        public void SetBorder(ExcelColor borderColor, ExcelColor backgroundColor, BorderStyle borderStyle = BorderStyle.Thin)
        {
            SetBorder(Base, borderColor, backgroundColor, borderStyle);
        }
        /// <summary>
        /// 设置单元格边框
        /// </summary>
        /// <param name="style"></param>
        /// <param name="borderColor"></param>
        /// <param name="backgroundColor"></param>
        /// <param name="borderStyle"></param>
        public static void SetBorder(ICellStyle style, ExcelColor borderColor, ExcelColor backgroundColor, BorderStyle borderStyle = BorderStyle.Thin)
        {
            // A null border colour means no border. All four colours reset to
            // HSSFColor.COLOR_NORMAL and all four lines to None, whatever borderStyle was passed.
            if (borderColor != null) //设置边框
            {
                style.LeftBorderColor = borderColor.Value;
                style.TopBorderColor = borderColor.Value;
                style.RightBorderColor = borderColor.Value;
                style.BottomBorderColor = borderColor.Value;
                style.BorderLeft = borderStyle;
                style.BorderTop = borderStyle;
                style.BorderRight = borderStyle;
                style.BorderBottom = borderStyle;
            }
            else
            {
                style.LeftBorderColor = HSSFColor.COLOR_NORMAL;
                style.TopBorderColor = HSSFColor.COLOR_NORMAL;
                style.RightBorderColor = HSSFColor.COLOR_NORMAL;
                style.BottomBorderColor = HSSFColor.COLOR_NORMAL;
                style.BorderLeft = BorderStyle.None;
                style.BorderTop = BorderStyle.None;
                style.BorderRight = BorderStyle.None;
                style.BorderBottom = BorderStyle.None;
            }
            if (backgroundColor != null)
            {
                //设置背景色
                style.FillForegroundColor = backgroundColor.Value;
                // SolidForeground is needed for the fill to show, because a solid fill is painted
                // with the foreground colour, not the background colour.
                style.FillPattern = FillPattern.SolidForeground;
            }
            else
            {
                // With no background colour only the pattern is cleared, and FillForegroundColor
                // keeps its earlier value.
                style.FillPattern = FillPattern.NoFill;
            }
        }
        /// <summary>
        /// 设置单元格字体
        /// </summary>
        /// <param name="color">字体颜色</param>
        /// <param name="fontsize">字体大小</param>
        /// <param name="fontName">字体名</param>
        /// <param name="BoldWeight">字体粗细</param>
        /// <param name="IsItalic">是否斜体</param>
        public void SetFont(Int16 color = -32768, Int16 fontsize = 10, string fontName = "SimSun",FontBoldWeight BoldWeight= FontBoldWeight.None, bool IsItalic = false)
        {
            // Passes null as the colour, so the static overload first sets black, and the raw
            // colour index is then written over it on the font just attached. Only
            // FontBoldWeight.Bold gives a bold font; every other weight counts as normal. With all
            // defaults the font ends up as 10 point SimSun with colour -32768.
            SetFont(Workbook, Base, null, fontsize, fontName, BoldWeight == FontBoldWeight.Bold, IsItalic);
            Base.GetFont(Workbook).Color = color;
        }
        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="style"></param>
        /// <param name="color"></param>
        /// <param name="fontsize"></param>
        /// <param name="fontName"></param>
        /// <param name="IsBold"></param>
        /// <param name="IsItalic"></param>
        public static void SetFont(IWorkbook workbook, ICellStyle style,  ExcelColor color = null, Int16 fontsize = 10, string fontName = "SimSun", bool IsBold = false, bool IsItalic = false)
        {
            // A new font is created and added to the workbook on every call, so the style's
            // previous font object is left as it was for any other style using it.
            IFont font = workbook.CreateFont();
            if (color == null) color = ExcelColor.BLACK;
            font.Color = color.Value;
            font.FontHeightInPoints = fontsize;
            font.FontName = fontName;
            // Any exception from setting the bold weight is swallowed, so italic and the font
            // assignment still happen.
            try
            {
            font.Boldweight = IsBold ? (short)FontBoldWeight.Bold : (short)FontBoldWeight.Normal;
            }
            catch { }
            font.IsItalic = IsItalic;
            style.SetFont(font);
        }
        /// <summary>
        /// 从表格对像中复制样式
        /// </summary>
        /// <param name="Sheet">表格对像</param>
        /// <param name="RowIndex">样式所在行索引</param>
        /// <param name="ColumnIndex">样式所在列索引</param>
        /// <param name="CloneStyleFont">是否克隆样式字体</param>
        /// <returns></returns>
        public static ICellStyle CloneStyle(ISheet Sheet, int RowIndex, int ColumnIndex,bool CloneStyleFont=false)
        {
            IWorkbook workbook = Sheet.Workbook;
            // The new style is created before the source cell is looked up. A missing row or cell
            // therefore still returns a fresh default style rather than null.
            ICellStyle newStyle = workbook.CreateCellStyle();
            IRow row = Sheet.GetRow(RowIndex);
            if (row == null)return newStyle;
            ICell c = row.GetCell(ColumnIndex);
            if (c == null) return newStyle;
            ICellStyle Style = c.CellStyle;
            // CloneStyleFrom copies the source's attributes, including which font it uses, so
            // without CloneStyleFont both styles refer to the same font.
            newStyle.CloneStyleFrom(Style);
            if(CloneStyleFont)
            {
                // Copies each font attribute into a newly created font so the new style gets its
                // own font, and a later font change on it does not reach the source cell's style.
                var oldfont = Style.GetFont(workbook);
                IFont  font= workbook.CreateFont();
                font.Boldweight = oldfont.Boldweight;               
                font.Charset = oldfont.Charset;                                        
                font.Color = oldfont.Color;         
                font.FontHeight = oldfont.FontHeight;                                  
                // FontHeight is in twentieths of a point, so this line writes the same height
                // again, for example 200 and then 10 points.
                font.FontHeightInPoints = oldfont.FontHeightInPoints;    
                font.FontName = oldfont.FontName;         
                font.IsItalic = oldfont.IsItalic;          
                font.IsStrikeout = oldfont.IsStrikeout;            
                font.TypeOffset = oldfont.TypeOffset;                  
                font.Underline = oldfont.Underline;                  
                newStyle.SetFont(font);
            }

            return newStyle;            
        }
    }
}
