/*
 * Holds the player info window's UI references and has no logic of its own; PlayerMessageBg
 * toggles its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMessageWindow : MonoBehaviour
{
    public Image head;
    public Text belongCountry;
    public Text playerName;
    public Text vipNumber;
    public Text post;
    public Button addFriBtn;
    public Button pkBtn;


    /*胜场*/
    public Text victoryCount;
    /*MVP次数*/
    public Text mvpCount;
    /*战斗力*/
    public Text score;
    /*解放英雄数量*/
    public Text heroCount;
}
