/*
 * States for a moving object: idle, moving either way, or waiting.
 */
using UnityEngine;

public enum EMovementObjectState
{
    Idle,
    MovingToEnd,
    MovingToBegin,
    Wait,
    WaitOnEnd,
    WaitOnBegin
}
