/*
 * Target contract: centre point, a can-target check, and destroyed-event subscriptions.
 */
using UnityEngine;

public interface ITargetable
{
    Vector3 GetCenter();
    bool CanTarget();
    void AddListenerDestroyed(System.Action<ITargetable> handler);
    void RemoveListenerDestroyed(System.Action<ITargetable> handler);
}
