/*
 * Enumerates trigger detector kinds: none, fall and jump, with eNONE default.
 */
using UnityEngine;

namespace DalnoRel.Constants
{
    public enum TriggerDetector
    {
        eNONE,
        eFALL,
        eJUMP
    }
}
