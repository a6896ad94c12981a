/*
 * Tracks which session is working on a batch, using a BATCHLOCK table reached through the
 * DataAccess that ControlManager.Instance returns. Each lock and unlock method first calls
 * LockTableExists, which caches in a static flag whether that table exists. Without the table,
 * lock checks report unlocked, LockBatch reports success and unlocks do nothing. Errors are
 * logged, never thrown: a failed check reports the batch as locked and a failed LockBatch reports
 * false. GetBatchStep skips the table check and returns 0 when the lookup fails.
 */
using System;
using log4net;
using System.Reflection;

namespace MimeRo
{
    public class BatchLock
    {
        private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Tri-state cache: -1 not yet known, 0 table absent, 1 table present; once set to 0 or 1
        /// it is never reset, so a table created later goes unnoticed while the process runs.
        /// </summary>
        private static int _iTableExists = -1;

        private static bool LockTableExists()
        {
            // A cached answer skips the database; only the unknown state (-1) falls through to the
            // query below.
            if (_iTableExists == 0)
                return false;
            else if (_iTableExists == 1)
                return true;

            try
            {
                ControlManager controlManager = ControlManager.Instance;
                DataAccess dbManager = controlManager.GetDBManager();

                if (dbManager.DoesTableExist("BATCHLOCK"))
                {
                    _iTableExists = 1;
                    return true;
                }

                _iTableExists = 0;
                return false;
            }
            catch (Exception ex)
            {
                // The flag is left at -1 here, so the next call queries for the table again.
                logManager.Error("Exception in BatchLock.LockTableExists(). Message: " + ex.StackTrace);
                // Not known to be absent: the caller's own query then meets the error.
                return true;
            }
        }

        /// <summary>
        /// True when the batch holds a lock; false when the lock table is missing; true on any
        /// error, so a failed lookup is treated as locked.
        /// </summary>
        public static bool IsBatchLocked(int iBatchId)
        {
            if (!LockTableExists())
                return false;

            try
            {
                ControlManager controlManager = ControlManager.Instance;
                DataAccess dbManager = controlManager.GetDBManager();

                return dbManager.IsBatchLocked(iBatchId);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in BatchLock.IsBatchLocked(). Message: " + ex.StackTrace);
                return true;
            }
        }

        public static bool IsBatchLocked(int iBatchId, ref string strSession)
        {
            // Cleared first, so when the table is missing the caller gets an empty owner rather
            // than the value it passed in.
            strSession = "";
            if (!LockTableExists())
                return false;

            try
            {
                ControlManager controlManager = ControlManager.Instance;
                DataAccess dbManager = controlManager.GetDBManager();

                return dbManager.IsBatchLocked(iBatchId, ref strSession);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in BatchLock.IsBatchLocked(). Message: " + ex.StackTrace);
                return true;
            }
        }

        /// <summary>
        /// True when this session ends up holding the lock, either already held or newly written;
        /// false when another session holds it or the database call fails. Example: batch 7 locked
        /// by "A" gives LockBatch(7, "B") false and LockBatch(7, "A") true.
        /// </summary>
        public static bool LockBatch(int iBatchId, string strSession)
        {
            if (!LockTableExists())
                return true;

            // All callers with an empty session share this one label, so any of them counts as the
            // owner of the others' locks.
            if (strSession.Length <= 0)
            {
                //Create a new session name //
                strSession = "No Session ID";
            }

            try
            {
                ControlManager controlManager = ControlManager.Instance;
                DataAccess dbManager = controlManager.GetDBManager();

                string strSess = "";
                // The check and the lock are two separate calls, so two sessions can both find the
                // batch free before either lock is written; BatchID is the key of BATCHLOCK, so the
                // second insert then fails and that session is told false below.
                if (dbManager.IsBatchLocked(iBatchId, ref strSess))
                {
                    // Ownership is an exact, case-sensitive string match against the stored
                    // session.
                    if (strSess == strSession)
                        return true;
                    else
                        return false;
                }
                else
                {
                    dbManager.LockBatch(iBatchId, strSession);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in BatchLock.LockBatch(). Message: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Removes the lock whatever session holds it; failures are only logged.
        /// </summary>
        public static void UnLockBatch(int iBatchId)
        {
            if (!LockTableExists())
                return;

            try
            {
                ControlManager controlManager = ControlManager.Instance;
                DataAccess dbManager = controlManager.GetDBManager();

                dbManager.UnLockBatch(iBatchId);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in BatchLock.UnLockBatch(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Releases every lock held under the given session name, for example when that session
        /// ends.
        /// </summary>
        public static void UnLockAllBatches(string strSession)
        {
            if (!LockTableExists())
                return;

            try
            {
                ControlManager controlManager = ControlManager.Instance;
                DataAccess dbManager = controlManager.GetDBManager();

                dbManager.UnLockBatches(strSession);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in BatchLock.UnLockBatch(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the batch's step directly, without the lock-table check; a returned 0 may also
        /// mean the lookup failed.
        /// </summary>
        public static int GetBatchStep(int iBatchID)
        {
            try
            {
                ControlManager controlManager = ControlManager.Instance;
                DataAccess dbManager = controlManager.GetDBManager();

                return dbManager.GetBatchStep(iBatchID);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in BatchLock.GetBatchStep(). Message: " + ex.StackTrace);
                return 0;
            }
        }

    }
}
