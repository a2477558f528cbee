/*
 * Per-subclass static singleton: each concrete widget type T tracks its latest live instance.
 */
using UnityEngine;

public class ZWidget<T> : ZWidgetBase where T : ZWidget<T>
{
    public static T instance;

    public virtual void Awake()
    {
        // The most recently awakened instance of T replaces any earlier one.
        instance = (T)this;
    }
    public virtual void OnDestroy()
    {
        // Cleared only when this object is the current instance, so destroying an older copy
        // cannot wipe a newer one.
        if (instance == this)
            instance = null;
    }
}
