/*
 * Exposes the overview-page helpers of OverviewManager and FormatManager through an instance that
 * implements IOverviewService, keeping no state of its own. Most members pass their arguments
 * unchanged to a static OverviewManager method and return its result, so the real behaviour lives
 * there. Only GetRowValueDateAgo and ToDateString do work here: both turn a null date into an
 * empty string before they call FormatManager, and GetRowValueDateAgo also chooses between the
 * local and UTC converters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class OverviewService : Daldevel.RemoteDesktopManager.Services.IOverviewService
{
    public Daldevel.Drawing.Color ActionButtonColor
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OverviewManager.ActionButtonColor;
        }
    }

    public string ServiceName
    {
        get
        {
            // The name is a literal, so renaming the class leaves this value unchanged.
            return "OverviewService";
        }
    }

    public string Export(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Connection> connections, string title, Daldevel.RemoteDesktopManager.Business.OverviewParameters parameters)
    {
        return Daldevel.RemoteDesktopManager.Managers.OverviewManager.Export(engine, connections, title, parameters);
    }

    public string ExportDataGridView(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.DataGridViewTemplateModel model)
    {
        return Daldevel.RemoteDesktopManager.Managers.OverviewManager.ExportDataGridView(engine, model);
    }

    public string GetImageFromConnection(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.Connection connection)
    {
        return Daldevel.RemoteDesktopManager.Managers.OverviewManager.GetImageFromConnection(engine, connection);
    }

    /// <summary>
    /// showWhenNoData defaults to false and is passed through as given, so callers that omit it get
    /// OverviewManager's handling of an empty row set with the flag off.
    /// </summary>
    public string GetRowTable(string[] cols, string[][] rows, bool showWhenNoData = false)
    {
        return Daldevel.RemoteDesktopManager.Managers.OverviewManager.GetRowTable(cols, rows, showWhenNoData);
    }

    public string GetRowValueDate(DateTime? dateTime, bool longDateFormat = false)
    {
        return Daldevel.RemoteDesktopManager.Managers.OverviewManager.GetRowValueDate(dateTime, longDateFormat);
    }

    public string GetRowValueDateAgo(DateTime? dateTime, bool isUtc = false, bool addSuffix = true)
    {
        // A null date returns an empty string at once, so neither FormatManager converter is
        // called with null from here.
        if (dateTime == null)
        {
            return string.Empty;
        }
        // isUtc picks the converter: local values go to ToAgoString and UTC values go to
        // UtcToAgoString, whose third argument is always false from this method.
        if (!isUtc)
        {
            return Daldevel.RemoteDesktopManager.Managers.FormatManager.ToAgoString(dateTime, addSuffix);
        }
        return Daldevel.RemoteDesktopManager.Managers.FormatManager.UtcToAgoString(dateTime, addSuffix, false);
    }

    public string ImageToBase64WithHtmlTag(Daldevel.Drawing.Image image)
    {
        return Daldevel.RemoteDesktopManager.Managers.OverviewManager.ImageToBase64WithHtmlTag(image);
    }

    public string ToDateString(DateTime? dateTime)
    {
        if (dateTime == null)
        {
            return string.Empty;
        }
        // The null check above means GetValueOrDefault returns the stored value here. No format
        // provider is passed, so the pattern from GetDateFormat(false) is applied with the current
        // culture.
        return dateTime.GetValueOrDefault().ToString(Daldevel.RemoteDesktopManager.Managers.FormatManager.GetDateFormat(false));
    }

    public void WriteItemContentEnd(System.Text.StringBuilder div)
    {
        // Appends to the caller's StringBuilder in place and returns nothing, so the same builder
        // must be passed to both the start and end writers.
        Daldevel.RemoteDesktopManager.Managers.OverviewManager.WriteItemContentEnd(div);
    }

    public void WriteItemContentStart(string htmlStyleName, System.Text.StringBuilder div)
    {
        Daldevel.RemoteDesktopManager.Managers.OverviewManager.WriteItemContentStart(htmlStyleName, div);
    }
}
