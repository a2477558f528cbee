/*
 * Holds the widgets of one friend-list row and three events, each raised by its click method with
 * this row as argument and only when it has subscribers; Load has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewFriendTemp : MonoBehaviour {

	public Image bg;

	public Image playerHead;

	public Text playerName;

	public Image rankIcon;

	public Text point;

	public Text onLine;

	public Text outLine;

	public Button addBtn;

	public Button ignoreBtn;

	public Button acceptBtn;

	public Sprite bg1;

	public Sprite bg2;

	public event CzfEvent<NewFriendTemp> OnIgnore;
	public event CzfEvent<NewFriendTemp> OnAccept;
	public event CzfEvent<NewFriendTemp> OnAdd;

	public void Load() {
		
	}

	private void OnClickIgnore() {
		if (OnIgnore != null) {
			OnIgnore(this);
		}
	}

	private void OnClickAdd() {
		if (OnAdd != null) {
			OnAdd(this);
		}
	}

	private void OnClickAccept() {
		if (OnAccept != null) {
			OnAccept(this);
		}
	}
}
