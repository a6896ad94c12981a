using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace MimeRo.Reporting
{
    /// <summary>
    /// Takes a report's date range and shows its rows: batch status (batches per step), productivity
    /// (per station and step, from the batch log) or batch scan (batches that left the Scan step).
    /// </summary>
    public class StatisticsParameters : Form
    {
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public const int REPORT_ICAPTURE_BATCH = 1;
        public const int REPORT_ICAPTURE_PRODUCTIVITY = 2;
        public const int REPORT_ICAPTURE_SCAN = 3;

        /// <summary>
        /// This must be set before the form is shown, since Load runs the report. Any value but 2
        /// or 3 gives batch status.
        /// </summary>
        public int report = REPORT_ICAPTURE_BATCH;

        private DateTimePicker FromDate = new DateTimePicker();
        private DateTimePicker ToDate = new DateTimePicker();
        private DataGridView ReportGrid = new DataGridView();

        public StatisticsParameters()
        {
            Size = new System.Drawing.Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel top = new FlowLayoutPanel();
            top.Dock = DockStyle.Top;
            top.Height = 34;
            Button show = new Button();
            show.Text = "Show";
            show.Click += delegate { ShowReport(); };
            FromDate.Format = ToDate.Format = DateTimePickerFormat.Short;
            top.Controls.Add(new Label { Text = "From", AutoSize = true });
            top.Controls.Add(FromDate);
            top.Controls.Add(new Label { Text = "To", AutoSize = true });
            top.Controls.Add(ToDate);
            top.Controls.Add(show);
            ReportGrid.Dock = DockStyle.Fill;
            ReportGrid.ReadOnly = true;
            ReportGrid.AllowUserToAddRows = false;
            Controls.Add(ReportGrid);
            // The panel is added after the grid so it is docked first and the Fill grid gets only
            // the space below it. In the other order the panel would cover the grid's top rows.
            Controls.Add(top);
            Load += delegate { ShowReport(); };
        }

        /// <summary>The rows of the chosen report for the dates picked, both days included.</summary>
        public DataTable GetReportRows()
        {
            DataAccess dbManager = ControlManager.Instance.GetDBManager();
            DateTime dtFrom = FromDate.Value.Date;
            // The end is the midnight after the To day, so rows from any time of that day fall in
            // the range.
            DateTime dtTo = ToDate.Value.Date.AddDays(1);
            if (report == REPORT_ICAPTURE_PRODUCTIVITY)
                return dbManager.SelectProductivityReport(dtFrom, dtTo);
            if (report == REPORT_ICAPTURE_SCAN)
                return dbManager.SelectBatchScanReport(dtFrom, dtTo);
            return dbManager.SelectBatchStatusReport(dtFrom, dtTo);
        }

        private void ShowReport()
        {
            // The title is set before the query, so it shows even when the read fails. The grid
            // then keeps its previous rows.
            Text = report == REPORT_ICAPTURE_PRODUCTIVITY ? "Productivity"
                : report == REPORT_ICAPTURE_SCAN ? "Batch Scan" : "Batch Status";
            try
            {
                ReportGrid.DataSource = GetReportRows();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in StatisticsParameters.ShowReport(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Cannot read the report: " + ex.Message);
            }
        }
    }
}
