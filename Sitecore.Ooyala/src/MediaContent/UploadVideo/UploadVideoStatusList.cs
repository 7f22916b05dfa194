/*
 * Keeps upload statuses by Guid, guarding the dictionary with a lock and letting listeners react
 * when an upload is cancelled.
 */
using System;
using System.Collections.Generic;

namespace Sitecore.Ooyala.MediaContent.UploadVideo
{
  public class UploadVideoStatusList
  {
    public delegate void CancelStatusHandler(UploadVideoStatus status , bool toDeleteItem);
    public event CancelStatusHandler OnCancelStatus;
    /// <summary>
    /// Static, so every instance shares one lock even though each owns its own dictionary.
    /// </summary>
    private static readonly object Locker = new object();

    private readonly Dictionary<Guid, UploadVideoStatus> Statuses = new Dictionary<Guid, UploadVideoStatus>();

    /// <summary>
    /// Reads under the lock, and returns null for an unknown id.
    /// </summary>
    public UploadVideoStatus GetStatus(Guid id)
    {
      lock (Locker)
      {
        UploadVideoStatus status;
        if (!this.Statuses.TryGetValue(id, out status))
        {
          return null;
        }

        return status;
      }
    }

    /// <summary>
    /// A duplicate Id leaves the stored status in place, yet the argument is still returned rather
    /// than the stored entry.
    /// </summary>
    public UploadVideoStatus CreateUploadVideoStatus(UploadVideoStatus uploadVideoStatus)
    {
      lock (Locker)
      {
        if (!this.Statuses.ContainsKey(uploadVideoStatus.Id))
        {
          this.Statuses.Add(uploadVideoStatus.Id, uploadVideoStatus);
        }

        return uploadVideoStatus;
      }
    }
    /// <summary>
    /// Returns true both when the id was absent and when it was removed.
    /// </summary>
    public bool RemoveUploadVideoStatus(Guid id)
    {
      try
      {
        lock (Locker)
        {
          return !this.Statuses.ContainsKey(id) || this.Statuses.Remove(id);
        }
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Unknown ids are ignored. The flag is set on the stored status object outside the lock, and
    /// the event receives toDeleteItem unchanged.
    /// </summary>
    public void CancelStatus(Guid id , bool toDeleteItem)
    {
      var status = this.GetStatus(id);
      if (status == null)
      {
        return;
      }

      status.IsCanceled = true;
      if (this.OnCancelStatus != null)
      {
        this.OnCancelStatus(status,toDeleteItem);
      }
    }


  }
}
