/*
 * Enumerates ambient material kinds: none, rock, wood, water and ice.
 */
using UnityEngine;

namespace DalnoRel.Constants
{
    public enum AmbientMaterialType
    {
        None,
        Rock,
        Wood,
        Water,
        Ice
    }
}
