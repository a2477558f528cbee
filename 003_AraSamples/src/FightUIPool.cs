/*
 * An empty singleton; HarmNumberManager parents returned damage numbers under its transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FightUIPool : CzfSingleton<FightUIPool>
{

}
