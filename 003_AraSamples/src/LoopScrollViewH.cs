/*
 * Horizontal recycling list: Load stores the data and creates only enough item instances to cover
 * the viewport plus one. It then listens to the ScrollRect. OnScrollValueChanged counts the item
 * boundaries crossed, and for each one shifts the window leftIndex..rightIndex by one.
 * updateListviewPos then moves the instance at one end of prefabsList to the other end and loads
 * it with the matching data element.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;


public class LoopScrollViewH : MonoBehaviour
{
	public ScrollRect scrollRect;
	//内边距
	public RectOffset padding;
	//行列间距
	public Vector2 spacing;

	/// <summary>
	/// Cap on shown items. The first InitScrollview saves it in maxItemCount (-1 means not yet
	/// saved), so later loads restore it: with a cap of 10, data of 4 then 20 gives 4 then 10.
	/// </summary>
	public int itemCount = 10;

	public TempBase prefab;

    IList data;
    //实例化数量
    int instantiatCount;
	float itemWidth;
	//超出父物体，向上，向下移动的索引
	int leftIndex;
	int rightIndex;
	//当前滑动的索引
	int oldMoveIndex;
	List<TempBase> prefabsList = new List<TempBase>();
	float postionX;
	float scrollRectWidth;
	int maxItemCount = -1;

    public void Load(IList data)
    {
        if (data != null)
        {
            this.data = data;
            InitScrollview(data);
            scrollRectWidth = scrollRect.GetComponent<RectTransform>().sizeDelta.x;

            // Removed first so repeated Load calls keep a single listener.
            scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
            scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
        }
    }

    void InitScrollview(IList data)
    {
		foreach (TempBase item in prefabsList) {
			Destroy (item.gameObject);
		}
		prefabsList.Clear();
		itemWidth = prefab.GetComponent<RectTransform>().sizeDelta.x + spacing.x;

		if (maxItemCount < 0) {
			maxItemCount = itemCount;
		}
		itemCount = maxItemCount;
		if (data.Count < itemCount) {
			itemCount = data.Count;
		}
		scrollRect.content.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, itemCount * itemWidth);

		//算出实例化数量
		instantiatCount = Mathf.CeilToInt(scrollRect.GetComponent<RectTransform> ().sizeDelta.x / itemWidth) + 1;

		// Viewport 500 wide, items 100 wide with 10 spacing: itemWidth 110, ceil(4.55)+1 = 6
		// instances, fewer if the data is shorter.
		int count = instantiatCount < data.Count ? instantiatCount : data.Count;
		for (int i = 0; i < count; i++) {
            TempBase temp = Instantiate(prefab, scrollRect.content.transform);
			prefabsList.Add (temp);

            temp.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (i * itemWidth, 0);
            temp.Load(data[i]);
		}

		leftIndex = 0;
		rightIndex = instantiatCount - 1;
		// Content goes back to x = 0, so postionX and oldMoveIndex start from the leftmost item.
		scrollRect.content.anchoredPosition = new Vector2 (0, scrollRect.content.anchoredPosition.y);
		postionX = scrollRect.content.anchoredPosition.x;
		oldMoveIndex = Mathf.FloorToInt (Mathf.Abs (scrollRect.content.anchoredPosition.x / itemWidth));
	}

	void OnScrollValueChanged(Vector2 vec)
	{
		float postion = scrollRect.content.anchoredPosition.x;

		int index = Mathf.FloorToInt (Mathf.Abs (scrollRect.content.anchoredPosition.x / itemWidth));
		int scrollCount = Mathf.Abs (index - oldMoveIndex);

		for (int i = 0; i < scrollCount; i++) {
			// Content moving left (x falling) past the first item: the leftmost instance is
			// recycled to rightIndex until the last element is shown. For example, x going from 0
			// to -250 gives index 2 and two shifts, so rightIndex goes 5→7.
			if (-postion > itemWidth && postion < postionX && rightIndex < itemCount - 1) {
				leftIndex++;
				rightIndex++;
                updateListviewPos (true);
			} else if (leftIndex > 0 && postion < 0 && postion > postionX && scrollRectWidth - postion < (itemCount-1) * itemWidth) {
				leftIndex--;
				rightIndex--;
                updateListviewPos (false);
			} 
		}

	

		oldMoveIndex = index;
		postionX = postion;
	}
		
    //更新列表位置
	void updateListviewPos(bool isMoveUp)
	{
		// Indices are already updated, and moving the instance from front to back (or back to
		// front) keeps prefabsList in left-to-right order.
		if (isMoveUp) {
			int displayIndex = 0;
			TempBase first = prefabsList [displayIndex];
			prefabsList.RemoveAt (displayIndex);
			prefabsList.Add (first);
			first.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (rightIndex * itemWidth , 0 );
            first.Load(data[rightIndex]);
		} else {
			int displayIndex = prefabsList.Count - 1;
			TempBase last = prefabsList [displayIndex];
			prefabsList.RemoveAt (displayIndex);
			prefabsList.Insert (0, last);
			last.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (leftIndex * itemWidth , 0);
            last.Load(data[leftIndex]);
		}
    }
}
