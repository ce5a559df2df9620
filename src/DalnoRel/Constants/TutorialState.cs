/*
 * Tutorial states; Complete is the zero default, followed by three parts.
 */
using UnityEngine;

namespace DalnoRel.Constants
{
    public enum TutorialState
    {
        Complete,
        PartA,
        PartB,
        PartC
    }
}
