/*
 * Shows timed status notifications and removes them once they expire. ShowTimedStatusNotification
 * pushes the message through UIService and queues its context and message ids with a removal time.
 * A one-second timer then checks the front of the queue on each tick. When that entry is due, the
 * timer handler removes it from the UI and dequeues it. The timer stops when the queue is empty
 * and restarts when a new timed notification is queued. Untimed notifications are never queued, so
 * they stay until something else clears them.
 */
using System;
using System.Collections.Concurrent;
using System.Timers;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
  public static class StatusNotificationManager
  {
    private class NotificationEvent
    {
      public NotificationEvent(uint contextId, uint messageId)
      {
        this.ContextId = contextId;
        this.MessageId = messageId;
        this.IsTimed = false;

        // An untimed event uses DateTime.MinValue, which is always in the past, so it would count
        // as due on its first check.
        this.RemovalDateTime = DateTime.MinValue;
      }

      public NotificationEvent(uint contextId, uint messageId, DateTime removalDateTime)
      {
        this.ContextId = contextId;
        this.MessageId = messageId;
        this.IsTimed = true;

        this.RemovalDateTime = removalDateTime;
      }

      public uint ContextId { get; set; }
      public bool IsTimed { get; set; }
      public uint MessageId { get; set; }
      public DateTime RemovalDateTime { get; set; }
    }

    private static readonly System.Timers.Timer NotificationTimer = new System.Timers.Timer(1);
    private static readonly ConcurrentQueue<NotificationEvent> Queue = new ConcurrentQueue<NotificationEvent>();

    static StatusNotificationManager()
    {
      if (!NotificationTimer.Enabled)
      {
        // The timer is constructed with a 1 ms interval and reset to 1000 ms here, so each tick
        // comes about one second apart.
        NotificationTimer.Interval = 1000;
        NotificationTimer.Elapsed += OnNotificationTimerOnElapsed;
      }
      NotificationTimer.Stop();
      NotificationTimer.Start();
    }

    public static void ShowStatusNotification(string message)
    {
      UIService.PushStatusNotification(message);
    }

    public static void ShowTimedStatusNotification(string message, int time)
    {
      (uint contextId, uint messageId) = UIService.PushStatusNotification(message);
      // Example: time = 5 gives a removal time of Now + 5 s, so the notification disappears on the
      // first tick at or after that moment.
      Queue.Enqueue(new NotificationEvent(contextId, messageId, DateTime.Now.AddSeconds(time)));
      if (!NotificationTimer.Enabled)
      {
        NotificationTimer.Start();
      }
    }

    private static void OnNotificationTimerOnElapsed(object sender, ElapsedEventArgs args)
    {
      // Only the front entry is checked, so at most one notification is removed per tick. A due
      // entry queued behind a later one waits until the later one is removed.
      if (Queue.Count > 0)
      {
        if (Queue.TryPeek(out NotificationEvent ev))
        {
          var eventTime = ev?.RemovalDateTime.Ticks;
          var currentTime = System.DateTime.Now.Ticks;
          if (eventTime <= currentTime)
          {
            RemoveStatusNotification(ev.ContextId, ev.MessageId);
            Queue.TryDequeue(out _);
          }
        }
        // Stop followed by Start restarts the interval count from this tick.
        NotificationTimer.Stop();
        NotificationTimer.Start();
      }
      else
      {
        NotificationTimer.Stop();
      }
    }

    private static void RemoveStatusNotification(uint contextId, uint messageId)
    {
      UIService.RemoveStatusNotification(contextId, messageId);
    }
  }
}
