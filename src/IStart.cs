/*
 * Internal interface requiring one parameterless Start method, nothing else declared.
 */
using UnityEngine;

interface IStart
{
    void Start();
}
