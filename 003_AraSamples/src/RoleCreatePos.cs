/*
 * Marker component; LoadMap finds it to locate a side's spawn point.
 */
using UnityEngine;

public class RoleCreatePos : MonoBehaviour
{
}
