/*
 * Internal interface requiring a single parameterless Begin method, nothing else.
 */
using UnityEngine;

interface IBegin {
    void Begin();
}
