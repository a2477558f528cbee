/*
 * Spawns number servants of one id in a horizontal row centred on the target's x and spaced
 * distance apart, all owned by para.fromRole. LoadConfig reads 'number|servantId|distance'.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ability1089 : AbilityBase
{
    public int number;

    public string servantId;

    public float distance;

    public Ability1089()
    {
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        Hashtable servantConfig = GamePara.skillServant[this.servantId];
        Vector2 ownerPos = para.target.transform.position;
        Vector2 startPos;
        // The start x is shifted so the row is centred. Number 4 with distance 2 starts at x-3,
        // giving x-3, x-1, x+1 and x+3. Number 3 starts at x-2, giving x-2, x and x+2.
        if (this.number % 2 == 0)
        {
            startPos = new Vector2(ownerPos.x - ((float)(this.number / 2) * this.distance - this.distance / 2f), ownerPos.y);
        }
        else
        {
            startPos = new Vector2(ownerPos.x - (float)(this.number / 2) * this.distance, ownerPos.y);
        }
        for (int i = 0; i < this.number; i++)
        {
            Vector2 pos = new Vector2(startPos.x + (float)i * this.distance, startPos.y);
            SkillServantManager.current.GetServant(this.servantId, pos, para.fromRole, para.charge, para.skillId, null);
        }
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] par = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[]{'|'});
        this.number = Convert.ToInt32(par[0]);
        this.servantId = par[1];
        this.distance = Convert.ToSingle(par[2]);
    }
}
