/*
 * An empty singleton built on CzfSingleton<FightPool> that adds no members of its own.
 */
using UnityEngine;

public class FightPool : CzfSingleton<FightPool>
{

}
