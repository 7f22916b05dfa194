using System;
using System.Collections.Generic;

namespace Sitecore.Ooyala.Manager.AccountManagers.MediaContent.UploadVideo
{
    /// <summary>
    /// Defines the upload video status list
    /// </summary>
    public sealed class UploadVideoStatusList
    {
        /// <summary>
        /// The Locker
        /// </summary>
        private static readonly object Locker = new object();

        /// <summary>
        /// The Statuses
        /// </summary>
        private static readonly Dictionary<Guid, UploadVideoStatus> Statuses = new Dictionary<Guid, UploadVideoStatus>();

        #region Events
        /// <summary>
        /// Cancel Status delegate
        /// </summary>
        public delegate void CancelStatusHandler(UploadVideoStatus status, bool toDeleteItem);

        /// <summary>
        /// Occurs when [on cancel status].
        /// </summary>
        public event CancelStatusHandler OnCancelStatus;
        #endregion

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public UploadVideoStatus GetStatus(Guid id)
        {
            // The dictionary is static, so every instance shares the same statuses and this lock
            // serializes access across all of them.
            lock (Locker)
            {
                // An unknown id yields null rather than an exception; callers must check for it.
                if (!Statuses.TryGetValue(id, out UploadVideoStatus requestedStatus))
                {
                    return null;
                }

                return requestedStatus;
            }
        }

        /// <summary>
        /// Craetes the upload video status.
        /// </summary>
        /// <param name="uploadVideoStatus">The upload video status.</param>
        /// <returns></returns>
        public UploadVideoStatus CreateUploadVideoStatus(UploadVideoStatus uploadVideoStatus)
        {
            // We need this logic in order to avoid asynchronous changes in statuses dictionary during multiple Add operation
            var resultStatus = uploadVideoStatus;
            // The check and the add run under one lock so two callers with the same id cannot both
            // pass the check and make Add throw on a duplicate key.
            lock (Locker)
            {
                // A duplicate id leaves the stored status untouched, yet the argument is still
                // returned, so the caller may hold an object that is not the one in the list.
                if (!Statuses.ContainsKey(uploadVideoStatus.Id))
                {
                    Statuses.Add(uploadVideoStatus.Id, uploadVideoStatus);
                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Removes the upload video status.
        /// </summary>
        /// <param name="id">The id of the upload video status.</param>
        /// <returns></returns>
        public bool RemoveUploadVideoStatus(Guid id)
        {
            // Any failure during removal is reported as false rather than thrown.
            try
            {
                lock (Locker)
                {
                    if (Statuses.ContainsKey(id))
                    {
                        return Statuses.Remove(id);
                    }
                }                
                // An id that is not present counts as removed, so removing twice still returns
                // true.
                return true;
            }
            catch (Exception)
            {                
                return false;
            }
        }

        /// <summary>
        /// Cancels the status.
        /// </summary>
        /// <param name="id">The Id.</param>
        public void CancelStatus(Guid id, bool toDeleteItem)
        {
            // The lookup takes the lock, but the flag is set and the event raised outside it.
            UploadVideoStatus status = this.GetStatus(id);
            // Cancelling an unknown id does nothing and raises no event.
            if (status == null)
            {
                return;
            }
            status.IsCanceled = true;
            // The event is instance-level while the statuses are shared, so only handlers on this
            // instance are notified.
            if (this.OnCancelStatus != null)
            {
                this.OnCancelStatus(status, toDeleteItem);
            }
        }
    }
}
