/*
 * Inspector references for a message wall: four column parents, a refresh button and a
 * message-count text; there is no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class FansWallWindow : MonoBehaviour
{
    public Transform messageColumnOne;

    public Transform messageColumnTwo;

    public Transform messageColumnThree;

    public Transform messageColumnFour;

    public Button flushWallBtn;

    public Text leavingMessageCount;
}
