/*
 * Plain value type holding a user's name and ID as strings.
 */
using UnityEngine;

public struct UserInfo
{
    public string UserName;
    public string UserID;
}
