/*
 * Exposes HTML export helpers through IHtmlExportService by forwarding most calls unchanged to the
 * static HtmlExportManager. The two date helpers are the exception and format their values through
 * FormatManager instead. The class keeps no state of its own, so its members can be called in any
 * order.
 */
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Collections.Generic;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class HtmlExportService : IHtmlExportService
    {
        public Color ActionButtonColor => HtmlExportManager.ActionButtonColor;

        /// <summary>
        /// nameof yields the class name as a compile-time string, so renaming the class changes
        /// this value too.
        /// </summary>
        public string ServiceName => nameof(HtmlExportService);

        public string Export(ConnectionEngine engine, List<Connection> connections, string title, HtmlExportParameters parameters)
        {
            return HtmlExportManager.Export(engine, connections, title, parameters);
        }

        public string ExportDataGridView(ConnectionEngine engine, DataGridViewTemplateModel model)
        {
            return HtmlExportManager.ExportDataGridView(engine, model);
        }

        public string GetImageFromConnection(ConnectionEngine engine, Connection connection)
        {
            return HtmlExportManager.GetImageFromConnection(engine, connection);
        }

        public string GetRowTable(string[] cols, string[][] rows, bool showWhenNoData = false)
        {
            return HtmlExportManager.GetRowTable(cols, rows, showWhenNoData);
        }

        public string GetRowValueDate(DateTime? dateTime, bool longDateFormat = false)
        {
            return HtmlExportManager.GetRowValueDate(dateTime, longDateFormat);
        }

        public string GetRowValueDateAgo(DateTime? dateTime, bool isUtc = false, bool addSuffix = true)
        {
            // A null date returns an empty string before FormatManager is ever called.
            if (dateTime == null)
                return string.Empty;
            if (!isUtc)
                return FormatManager.ToAgoString(dateTime, addSuffix);

            return FormatManager.UtcToAgoString(dateTime, addSuffix, false);
        }

        public string ImageToBase64WithHtmlTag(Image image)
        {
            return HtmlExportManager.ImageToBase64WithHtmlTag(image);
        }

        public string ToDateString(DateTime? dateTime)
        {
            // Null gives an empty string rather than a formatted default date.
            if (dateTime == null)
                return string.Empty;
            // Formats with the pattern FormatManager.GetDateFormat returns for false.
            return dateTime.GetValueOrDefault().ToString(FormatManager.GetDateFormat(false));
        }

        public void WriteItemContentEnd(StringBuilder div)
        {
            HtmlExportManager.WriteItemContentEnd(div);
        }

        public void WriteItemContentStart(string htmlStyleName, StringBuilder div)
        {
            HtmlExportManager.WriteItemContentStart(htmlStyleName, div);
        }
    }
}
