/*
 * Shows two stacked lists of friend rows built from hashtable data. Open wires the close button,
 * activates the panel and calls Load, which clears both containers, sizes each one from its row
 * count and creates one FriendTemp per entry. Each row receives its own hashtable through
 * FriendTemp.Load. Close only deactivates the panel, so the rows stay in place until the next Load
 * clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendList : MonoBehaviour
{
    public FriendTemp friendTemp;
    public RectTransform friendTempPos01;
    public RectTransform friendTempPos02;
    public Transform dialog;
    public ScrollRect scrollView;
    public Button close;

    /// <summary>
    /// Fallback row counts, used only to size a container when its list is null; with 8 the height
    /// is 8 * 72 + 24 = 600.
    /// </summary>
    int onLineFriend = 8;
    int onLineMember = 8;

    List<Hashtable> A = new List<Hashtable>();
    List<Hashtable> B = new List<Hashtable>();

    public void Open()
    {
        // Removing the handler before adding it keeps a single Close handler however often Open
        // runs.
        close.onClick.RemoveListener(Close);
        close.onClick.AddListener(Close);
        gameObject.SetActive(true);
        Load(A, B);
    }
    public void Load(List<Hashtable> datas01, List<Hashtable> datas02)
    {
        int count1 = onLineFriend;
        int count2 = onLineMember;
        TrasformTool.ClearChildren(friendTempPos02);
        TrasformTool.ClearChildren(friendTempPos01);
        if (datas01 != null)
        {
            count1 = datas01.Count;
            // Rows are 72 high, with an 8 gap above each row and below the last; for 3 rows the
            // height is 3 * 72 + 4 * 8 = 248.
            friendTempPos01.sizeDelta = new Vector2(617, count1 * 72 + (count1 + 1) * 8);
            for (int i = 0; i < count1; i++)
            {
                FriendTemp friend = Instantiate(friendTemp);
                friend.transform.SetParent(friendTempPos01, false);
                // Each row sits 80 lower than the one before (72 height plus 8 gap), so three rows
                // land at y = -8, -88 and -168.
                friend.transform.localPosition = new Vector3(-308, -i * 80 - 8, 0);
                friend.Load(datas01[i]);
            }
        }
        else
        {
            friendTempPos01.sizeDelta = new Vector2(617, count1 * 72 + 24);
        }

        if (datas02 != null)
        {
            count2 = datas02.Count;
            friendTempPos02.sizeDelta = new Vector2(617, count2 * 72 + (count2 + 1) * 8);
            for (int i = 0; i < count2; i++)
            {
                FriendTemp friend = Instantiate(friendTemp);
                friend.transform.SetParent(friendTempPos02, false);
                friend.transform.localPosition = new Vector3(-308, -i * 80 - 8, 0);
                friend.Load(datas02[i]);
            }
        }
        else
        {
            friendTempPos02.sizeDelta = new Vector2(617, count2 * 72 + 24);
        }
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
