/*
 * Relays animation events to code. Each private no-argument method forwards to the matching public
 * Action when one is assigned, and Unity animation events can reach such methods by name. Handlers
 * are assigned to the public fields, so plain assignment replaces any earlier handler while +=
 * combines them.
 */
using System;
using UnityEngine;

public class AnimatorEvents : MonoBehaviour
{
    public Action OnThrow;
    public Action OnAttackComplete;
    public Action OnDeathComplete;
    public Action OnJumpComplete;
    public Action OnEatComplete;
    public Action OnWalkStep;
    public Action OnRunStep;
    public Action OnWalkBeforeStep;
    public Action OnRunBeforeStep;

    /// <summary>
    /// Clearing every delegate drops the references to subscribers, so a destroyed object keeps no
    /// handlers reachable.
    /// </summary>
    private void OnDestroy()
    {
        OnThrow = null;
        OnAttackComplete = null;
        OnDeathComplete = null;
        OnJumpComplete = null;
        OnEatComplete = null;
        OnWalkStep = null;
        OnRunStep = null;
        OnWalkBeforeStep = null;
        OnRunBeforeStep = null;
    }

    void Throw()
    {
        // Because of the null check, an event with no subscriber is ignored instead of throwing.
        if (OnThrow != null)
        {
            OnThrow();
        }
    }

    void AttackComplete()
    {
        if (OnAttackComplete != null)
        {
            OnAttackComplete();
        }
    }

    void DeathComplete()
    {
        if (OnDeathComplete != null)
        {
            OnDeathComplete();
        }
    }

    void JumpComplete()
    {
        if (OnJumpComplete != null)
        {
            OnJumpComplete();
        }
    }

    void EatComplete()
    {
        if (OnEatComplete != null)
        {
            OnEatComplete();
        }
    }

    void Walk()
    {
        if (OnWalkStep != null)
        {
            OnWalkStep();
        }
    }

    void Run()
    {
        if (OnRunStep != null)
        {
            OnRunStep();
        }
    }

    void WalkBefore()
    {
        if (OnWalkBeforeStep != null)
        {
            OnWalkBeforeStep();
        }
    }

    void RunBefore()
    {
        if (OnRunBeforeStep != null)
        {
            OnRunBeforeStep();
        }
    }

    void PlayAudio(string param)
    {
    }
}
