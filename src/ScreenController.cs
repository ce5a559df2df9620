/*
 * Base for screens, with empty open and close hooks that subclasses override.
 */
using UnityEngine;

public class ScreenController : MonoBehaviour
{
    public virtual void OpenScreen(){}
    public virtual void CloseScreen()
    {
    }
}
