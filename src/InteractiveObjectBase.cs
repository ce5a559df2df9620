using UnityEngine;

/// <summary>
/// An object that a TriggerMovementObject switches on; orderInActivator sets its place in the
/// activation order.
/// </summary>
public class InteractiveObjectBase : MonoBehaviour
{
    public int orderInActivator;

    public virtual void ActivateObject()
    {
        gameObject.SetActive(true);
    }
}
