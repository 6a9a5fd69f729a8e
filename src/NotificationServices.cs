/*
 * Local notification services that only record what is scheduled, in memory. NullNotifications
 * wraps each Schedule call in a read-only LocalGameNotification, keeps it in a list and exposes
 * that list as Pending. UnityNotifications is a Unity component that forwards both members to its
 * own NullNotifications instance. Both initializers return tasks whose coroutine ends at once.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TabTale
{
    public class LocalGameNotification : ILocalGameNotifiation
    {
        private string _body;
        private string _title;
        private string _image;
        private DateTime _time;

        /// <summary>
        /// Parameters take title before body, unlike the field order, so callers must keep this
        /// argument order.
        /// </summary>
        public LocalGameNotification(string title, string body, string image, DateTime time)
        {
            _title = title;
            _body = body;
            _time = time;
            _image = image;
        }

        public string Title
        {
            get { return _title; }
        }

        public string Image
        {
            get { return _image; }
        }


        public string Body
        {
            get { return _body; }
        }

        public System.DateTime Time
        {
            get { return _time; }
        }
    }

    public class NullNotifications : IService, ILocalNotificationServices
    {
        /// <summary>
        /// Grows with each Schedule call. Nothing here removes entries, and duplicates stay as
        /// separate objects.
        /// </summary>
        private IList<LocalGameNotification> _pending = new List<LocalGameNotification>();

        public ILocalGameNotifiation Schedule(string title, string body, string image, System.DateTime time)
        {
            var msg = new LocalGameNotification(title, body, image, time);
            _pending.Add(msg);
            return msg;
        }

        public IEnumerable<ILocalGameNotifiation> Pending
        {
            // Not a snapshot: notifications scheduled after Pending is read still appear when the
            // result is enumerated.
            get { return _pending.Cast<ILocalGameNotifiation>(); }
        }

        public ITask GetInitializer(IServiceResolver resolver)
        {
            return resolver.TaskFactory.FromEnumerableAction(Init, "NullNotifications");
        }

        private IEnumerator Init()
        {
            yield break;
        }
    }

    public class UnityNotifications : MonoBehaviour, IService, ILocalNotificationServices
    {
        /// <summary>
        /// Each component has its own store, so one instance cannot see another's notifications.
        /// </summary>
        private NullNotifications _null = new NullNotifications();

        public ILocalGameNotifiation Schedule(string title, string body, string image, DateTime time)
        {
            return _null.Schedule(title, body, image, time);
        }

        public IEnumerable<ILocalGameNotifiation> Pending
        {
            get { return _null.Pending; }
        }

        public ITask GetInitializer(IServiceResolver resolver)
        {
            return resolver.TaskFactory.FromEnumerableAction(Init, "UnityNotifications");
        }

        private IEnumerator Init()
        {
            yield break;
        }
    }
}
