/*
 * Enumerates three UI level types, with BaseLevel as the default value.
 */
using UnityEngine;

namespace DalnoRel.Constants
{
    public enum UILevelType
    {
        BaseLevel,
        firstLevel,
        secondLevel
    }
}
