/*
 * Scrolling notice bar. AddMessage appends text to a list and activates the object, and its
 * OnEnable starts the Animation loop. The loop shows the messages one at a time, sliding the label
 * leftward with a linear DOTween tween, and hides the background Image while the list is empty.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 记录并播放一些消息（公告也用了）
/// </summary>
public class BtnTextShift : MonoBehaviour
{
    public Text noticeLabel;
    List<string> contents = new List<string>();
    Coroutine task;
    Tweener tweener;

    Image _image;
    Image MyImage {
        get {
            if(_image==null)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
    }

    public void Init()
    {
        contents = new List<string>();
    }
    private void OnEnable()
    {
        // Stopping the old loop and killing its tween first means that re-enabling never leaves
        // two loops moving the same label.
        if (task != null)
        {
            StopCoroutine(task);
        }
        if (tweener != null)
        {
            tweener.Kill(false);
        }
        task = StartCoroutine(Animation());
    }

    public void AddMessage(string msg)
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        contents.Add(msg);
    }

    public IEnumerator Animation()
    {
        float beginX = 0;
        float leftX = -600f;
        int index = 0;
        float duration = 10.0f;
        float speed = 100;
        
        while (true)
        {
            if (contents.Count == 0)
            {
                // The index is reset so the first message added later is shown first.
                index = 0;
                MyImage.enabled = false;
                yield return null;
                continue;
            }
            MyImage.enabled = true;
            noticeLabel.text = contents[index];
            float txtWidth = noticeLabel.preferredWidth;

            // The travel distance covers the gap to leftX plus the text width. For example, 0 -
            // (-600) + 400 = 1000 units, which at speed 100 takes 10 s, followed by a one-second
            // pause.
            float distance = (beginX - leftX + txtWidth);
            duration = distance / speed;
            noticeLabel.rectTransform.anchoredPosition = new Vector3(beginX, 0, 0);
            tweener = noticeLabel.rectTransform.DOAnchorPosX(-distance, duration,false).SetEase(Ease.Linear);
            yield return new WaitForSeconds(duration + 1.0f);
            index++;
            if (index >=contents.Count)
            {
                index = 0;
            }
        }
    }
}
