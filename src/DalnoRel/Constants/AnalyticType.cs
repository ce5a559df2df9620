/*
 * Names three analytic events: a level started, failed or won.
 */
using UnityEngine;

namespace DalnoRel.Constants
{
    public enum AnalyticType
    {
        StartLevel,
        FailLevel,
        WinLevel
    }
}
