/*
 * A slot in a hero lineup. Load with a hashtable shows the head, level and delete button and gives
 * the index label one colour; Load with null hides them and uses the other colour. Pressing delete
 * raises OnClick with the stored roleId.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class UseHeroTemp : MonoBehaviour
{
    public Image heroHead;
    public Button deleteBtn;
    public Image lvBg;
    public Text level;
    public Text indexLabel;

    [NonSerialized]
    public int roleId;
    [NonSerialized]
    public Hashtable data;
    public event CzfEvent<int> OnClick;
    public void Load(Hashtable data)
    {
        // With null data, roleId and data keep their earlier values, but the delete button is
        // hidden, so those values cannot be sent.
        if (data != null)
        {
            this.data = data;
            lvBg.gameObject.SetActive(true);
            deleteBtn.gameObject.SetActive(true);
            heroHead.gameObject.SetActive(true);
            this.roleId = HashtableTool.GetVal<int>(data, "roleid", 0);
            this.level.text = HashtableTool.GetVal<int>(data, "level", 0).ToString();
            heroHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId + "");
            indexLabel.color = ZMethodTool.HexStringToColor("FEE50FFF");
        }
        else
        {
            lvBg.gameObject.SetActive(false);
            deleteBtn.gameObject.SetActive(false);
            heroHead.gameObject.SetActive(false);
            indexLabel.color = ZMethodTool.HexStringToColor("15BCF9FF");
        }
        deleteBtn.onClick.RemoveListener(OnDeleteHead);
        deleteBtn.onClick.AddListener(OnDeleteHead);
    }

    void OnDeleteHead()
    {
        if (OnClick != null)
        {
            OnClick(roleId);
        }
    }

    /// <summary>
    /// Sets the index text and resets the colour to the empty-slot colour, which overrides the
    /// filled colour if this is called after Load.
    /// </summary>
    public void GetIndex(int index)
    {
        indexLabel.text = index.ToString();
        indexLabel.color = ZMethodTool.HexStringToColor("15BCF9FF");
    }
}
