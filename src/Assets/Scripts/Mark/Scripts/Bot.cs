/*
 * Base targetable object with health, a death test and a destroyed event. Subclasses are expected
 * to raise that event and set health themselves.
 */
using UnityEngine;

public class Bot : MonoBehaviour, ITargetable {

    [SerializeField]
    protected GameObject mapIconTarget;

    [SerializeField]
    protected int healthMax;
    protected int health;
    /// <summary>
    /// A bot counts as dead at zero or negative health, so CanTarget turns false as soon as health
    /// reaches 0.
    /// </summary>
    public bool IsDead { get { return health <= 0; } }

    /// <summary>
    /// Returns the average of the centers of all collider bounds on this object and its children,
    /// for example the midpoint of two colliders centered at (0,0,0) and (2,0,0) is (1,0,0).
    /// </summary>
    public virtual Vector3 GetCenter()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        Vector3 position = Vector3.zero;
        foreach (var col in colliders)
        {
            position += col.bounds.center;
        }
        position /= colliders.Length;
        return position;
    }

    [HideInInspector]
    public bool isMissionTarget;


    protected event System.Action<ITargetable> DestroyedEvent;
    /// <summary>
    /// The null check avoids an exception when nothing has subscribed to the event.
    /// </summary>
    protected void InvokeDestroyedEvent() { if (DestroyedEvent != null) DestroyedEvent(this); }

    public void AddListenerDestroyed(System.Action<ITargetable> handler)
    {
        DestroyedEvent += handler;
    }

    public void RemoveListenerDestroyed(System.Action<ITargetable> handler)
    {
        DestroyedEvent -= handler;
    }

    public bool CanTarget() { return !IsDead; }

    protected bool isAnimating;

    /// <summary>
    /// Clears the isAnimating flag when an animation reports that it has finished.
    /// </summary>
    public virtual void OnAnimationEnd()
    {
        isAnimating = false;
    }
}
