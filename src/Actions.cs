/*
 * Static delegates that scripts subscribe to and invoke without holding direct references.
 */
using UnityEngine;
using System;
public static class Actions
{
    public static Action OnPlayerDied;
    public static Action Hacked;
}
