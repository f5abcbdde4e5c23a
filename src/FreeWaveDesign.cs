/*
 * A singleton registry of FreeTurnDesign children, grouped by GameObject name so that several
 * copies of the same wave can run at once. StartTurn by name starts the first copy that is not
 * running, and can give it a new target first. If every copy is busy or the name is unknown, it
 * only logs an error.
 */
using ZenveZa;
using System.Collections.Generic;
using UnityEngine;

public class FreeWaveDesign : SgkSingleton<FreeWaveDesign>
{

    protected Dictionary<string, List<FreeTurnDesign>> allTurn = new Dictionary<string, List<FreeTurnDesign>>();

    protected override void Awake()
    {
        base.Awake();
        // The registry is filled here in Awake from the children present at that time.
        FreeTurnDesign[] turns = GetComponentsInChildren<FreeTurnDesign>();
        foreach (FreeTurnDesign f in turns)
        {
            // Children with the same name go into one list, in the order GetComponentsInChildren
            // returns them.
            if (allTurn.ContainsKey(f.name))
            {
                allTurn[f.name].Add(f);
            }
            else
            {
                allTurn.Add(f.name, new List<FreeTurnDesign>());
                allTurn[f.name].Add(f);
            }
        }
    }

    public void StartTurn(string name)
    {
        if (allTurn.ContainsKey(name))
        {
            bool found = false;
            // The first copy that is not running wins, and the loop stops there so only one copy
            // starts per call.
            foreach (FreeTurnDesign f in allTurn[name])
            {
                if (f.IsRunning == false)
                {
                    StartTurn(f);
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                Debug.LogError("Hết turn " + name + " tạo thêm turn mới đi");
            }
        }
        else
        {
            Debug.LogError("Không có turn " + name);
        }
    }

    public void StartTurn(FreeTurnDesign turn)
    {
        turn.BeginFreeTurn();
    }

    public void StartTurn(string name, Transform target)
    {
        if (allTurn.ContainsKey(name))
        {
            bool found = false;
            foreach (FreeTurnDesign f in allTurn[name])
            {
                if (f.IsRunning == false)
                {
                    StartTurn(f, target);
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                Debug.LogError("Hết turn " + name + " tạo thêm turn mới đi");
            }
        }
        else
        {
            Debug.LogError("Không có turn " + name);
        }
    }

    public void StartTurn(FreeTurnDesign turn, Transform target)
    {
        // The target is set before BeginFreeTurn, so spawning and following use it from the first
        // enemy onward.
        turn.target = target;
        turn.BeginFreeTurn();
    }
}
