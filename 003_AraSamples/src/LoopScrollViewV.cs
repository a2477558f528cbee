/*
 * Vertical counterpart of the horizontal loop list. Items sit at y = -row × itemHeight, and at
 * most maxItemCount (200) rows are shown. Scrolling up (content y rising) recycles the top
 * instance to the row after the old botomIndex, and scrolling down recycles the bottom one to
 * upIndex. Awake records the content's starting y, which InitScrollview passes to SetY on every
 * reload.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;


public class LoopScrollViewV : MonoBehaviour
{
	public ScrollRect scrollRect;
	//内边距
	public RectOffset padding;
	//行列间距
	public Vector2 spacing;

    public TempBase prefab;

    IList data;
	const int maxItemCount = 200;
	int itemCount = 200;
    //实例化数量
    int instantiatCount;
	float itemHeight;
	//超出父物体，向上，向下移动的索引
	int upIndex;
	int botomIndex;
	//当前滑动的索引
	int oldMoveIndex;
	List<TempBase> prefabsList = new List<TempBase>();
	float postionY;
	float scrollRectHeight;
	float scrollRectY;

	void Awake()
	{
		scrollRectY = scrollRect.content.anchoredPosition.y;
	}

    public void Load(IList data)
    {
        if (data != null)
        {
            this.data = data;
            InitScrollview(data);
			scrollRectHeight = scrollRect.GetComponent<RectTransform>().sizeDelta.y;
            scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
            scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
        }
    }

    void InitScrollview(IList data)
    {
		upIndex = 0;
		scrollRect.content.anchoredPosition = scrollRect.content.anchoredPosition.SetY (scrollRectY);

		foreach (TempBase old in prefabsList) Destroy(old.gameObject);
		prefabsList.Clear();
		itemHeight = prefab.GetComponent<RectTransform>().sizeDelta.y + spacing.y;

		itemCount = maxItemCount;
		if (data.Count < itemCount) {
			itemCount = data.Count;
		}
		scrollRect.content.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, itemCount * itemHeight);

		//算出实例化数量
		instantiatCount = Mathf.CeilToInt(scrollRect.GetComponent<RectTransform> ().sizeDelta.y / itemHeight) + 1;

		// Viewport 600 high, items 80 high with 20 spacing: itemHeight 100, ceil(6)+1 = 7
		// instances.
		int count = instantiatCount < data.Count ? instantiatCount : data.Count;
		for (int i = 0; i < count; i++) {
            TempBase temp = Instantiate(prefab,scrollRect.content.transform);
			prefabsList.Add (temp);

            temp.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0,-i * itemHeight);
            temp.Load(data[i]);
		}

		// The window ends at the last instance created, so when the data is shorter than the
		// instance count, botomIndex already equals itemCount-1 and no shift happens.
		botomIndex = count - 1;
		postionY = scrollRect.content.anchoredPosition.y;
		oldMoveIndex = Mathf.FloorToInt (Mathf.Abs (scrollRect.content.anchoredPosition.y / itemHeight));
	}

	void OnScrollValueChanged(Vector2 vec)
	{
		float postion = scrollRect.content.anchoredPosition.y;

		// For example, y going from 0 to 250 gives index 2 and two shifts: upIndex 0→2, botomIndex
		// 6→8, and rows 0 and 1 are reused as rows 7 and 8.
		int index = Mathf.FloorToInt (Mathf.Abs (scrollRect.content.anchoredPosition.y / itemHeight));
		int scrollCount = Mathf.Abs (index - oldMoveIndex);

		for (int i = 0; i < scrollCount; i++) {
			// Moving up past the first row, until the last data row is shown.
			if (postion > itemHeight && postion > postionY && botomIndex < itemCount-1) {
				upIndex++;
				botomIndex++;
                updateListviewPos (true);
			} else if (upIndex > 0 && postion > 0 && postion < postionY && postion + scrollRectHeight < (itemCount-1) * itemHeight) {
				upIndex--;
				botomIndex--;
                updateListviewPos (false);
			} 
		}

	

		oldMoveIndex = index;
		postionY = postion;
	}
		
    //更新列表位置
	void updateListviewPos(bool isMoveUp)
	{
		// The top instance goes to the end of the list and the bottom one to the front, which
		// keeps prefabsList in row order; the indices must already be updated.
		if (isMoveUp) {
			int displayIndex = 0;
			TempBase first = prefabsList [displayIndex];
			prefabsList.RemoveAt (displayIndex);
			prefabsList.Add (first);
			first.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -botomIndex * itemHeight);
            first.Load(data[botomIndex]);
		} else {
			int displayIndex = prefabsList.Count - 1;
           TempBase last = prefabsList [displayIndex];
			prefabsList.RemoveAt (displayIndex);
			prefabsList.Insert (0, last);
			last.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -upIndex * itemHeight);
            last.Load(data[upIndex]);
		}
    }
}
