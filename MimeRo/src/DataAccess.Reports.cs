using System;
using System.Data;

namespace MimeRo
{
    public partial class DataAccess
    {
        #region Reports

        /// <summary>Batches created in [dtFrom, dtTo), counted per workflow step.</summary>
        public DataTable SelectBatchStatusReport(DateTime dtFrom, DateTime dtTo)
        {
            return Select("BatchStatus", "SELECT s.StepName AS \"Step\", COUNT(b.ID) AS \"Batches\" FROM Steps s "
                + "LEFT JOIN Batch b ON b.StepId = s.ID AND b.CreatedOn >= {0} AND b.CreatedOn < {1} "
                + "GROUP BY s.StepName, s.StepOrder ORDER BY s.StepOrder", dtFrom, dtTo);
        }

        /// <summary>Batches, documents and pages completed in [dtFrom, dtTo), per station and step.</summary>
        public DataTable SelectProductivityReport(DateTime dtFrom, DateTime dtTo)
        {
            return Select("Productivity", "SELECT l.Station AS \"Station\", s.StepName AS \"Step\", COUNT(l.ID) AS \"Batches\", "
                + "SUM(l.DocumentCount) AS \"Documents\", SUM(l.PageCount) AS \"Pages\" FROM BatchLog l "
                + "LEFT JOIN Steps s ON s.ID = l.StepId WHERE l.LogDate >= {0} AND l.LogDate < {1} "
                + "GROUP BY l.Station, s.StepName, s.StepOrder ORDER BY l.Station, s.StepOrder", dtFrom, dtTo);
        }

        /// <summary>The batches that left the Scan step in [dtFrom, dtTo), with their page counts.</summary>
        public DataTable SelectBatchScanReport(DateTime dtFrom, DateTime dtTo)
        {
            return Select("BatchScan", "SELECT l.BatchName AS \"Batch\", l.BatchType AS \"Batch Type\", l.PageCount AS \"Pages\", l.Station AS \"Station\", l.LogDate AS \"Date\" "
                + "FROM BatchLog l JOIN Steps s ON s.ID = l.StepId WHERE s.StepName = 'Scan' "
                + "AND l.LogDate >= {0} AND l.LogDate < {1} ORDER BY l.LogDate", dtFrom, dtTo);
        }

        #endregion
    }
}
