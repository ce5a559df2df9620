/*
 * Two item types, coin and unique; Coin is the default value.
 */
using UnityEngine;

public enum EItemType
{
    Coin,
    Unique
}
