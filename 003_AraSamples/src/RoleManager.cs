/*
 * Finds a RoleController by roleId in the roles array, reachable through the static current set in
 * Start; an unknown id logs an error and returns null.
 */
using UnityEngine;

public class RoleManager : MonoBehaviour {
    public static RoleManager current;
    public RoleController[] roles;
    void Start() {
        current = this;
    }

    public RoleController GetRole(int roleId) {
        foreach (var item in roles) {
            if (item.roleId == roleId) {
                return item;
            }
        }
        Debug.LogError("不存在的角色id:" + roleId);
        return null;
    }
}
