/*
 * Passes named notifications between components. An observer registers for a name, and each post of
 * that name calls the observer's method of the same name with the Notification, as SendMessage does.
 * Observers that have been destroyed are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter
{
    private static NotificationCenter defaultCenter;

    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                defaultCenter = new NotificationCenter();
            }
            return defaultCenter;
        }
    }

    private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
        {
            observers.Add(name, new List<Component>());
        }

        if (!observers[name].Contains(observer))
        {
            observers[name].Add(observer);
        }
    }

    public void PostNotification(Component sender, string name)
    {
        PostNotification(sender, name, new Hashtable());
    }

    public void PostNotification(Component sender, string name, object key, object value)
    {
        PostNotification(sender, name, new Hashtable() { { key, value } });
    }

    public void PostNotification(Component sender, string name, Hashtable data)
    {
        if (!observers.ContainsKey(name))
        {
            return;
        }

        List<Component> nameObservers = observers[name];
        nameObservers.RemoveAll(observer => observer == null);

        Notification notification = new Notification(sender, name, data);
        foreach (Component observer in nameObservers.ToArray())
        {
            if (observer != null)
            {
                observer.SendMessage(name, notification);
            }
        }
    }

    public class Notification
    {
        public Component sender;
        public string name;
        public Hashtable data;

        public Notification(Component sender, string name, Hashtable data)
        {
            this.sender = sender;
            this.name = name;
            this.data = data ?? new Hashtable();
        }
    }
}
