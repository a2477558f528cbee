/*
 * Component with no members, attached to the prefab ZUITool loads as the waiting mask.
 */
using UnityEngine;

public class ZWaitingMask : MonoBehaviour
{

}
