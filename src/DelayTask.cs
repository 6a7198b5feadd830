/*
 * Runs an action after a delay by passing TaskChainService an empty action keyed with the delay
 * and the given action keyed with zero.
 */
using UnityEngine;
using GameKit;
using System;
using System.Collections.Generic;

struct DelayTask
{
    public static void Request(Action act, float delay)
    {
        var dict = new Dictionary<Action, float>(2);
        dict.Add(()=>{}, delay);
        dict.Add(act, 0);
        ServiceUtil.Service<TaskChainService>().doTaskChain(dict);
    }
}
