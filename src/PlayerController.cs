/*
 * Serves as a hub between the player's gameplay calls and whichever components subscribe to its
 * delegates. Each public method checks for a subscriber and forwards its arguments. Query methods
 * return the subscriber's answer, or false when nobody has subscribed. Port also schedules
 * PortComplete one second later, and OnDestroy announces removal through OnRemove before clearing
 * several handlers.
 */
using System;
using IXTADOR.Player;
using UnityEngine;
using UnityEngine.Networking;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Return-bool delegate types for yes/no questions answered by subscribers. With several
    /// handlers on one event, C# returns the last handler's result.
    /// </summary>
    public delegate bool PlayerControllerBoolDelegate();
    public delegate bool PlayerControllerBoolDelegateWithBoolParam(bool canDoAction);
    public delegate bool PlayerApplyDamageDelegate(int damageValue, NetworkInstanceId attackingPlayerId);
    
    public Action<int, int, bool> OnInit;
    public Action OnInitNetworkGame;
    public Action OnInitMovement;

    public Action OnAttack;
    public Action OnJump;

    public Action OnEatStart;
    public Action<bool> OnEatEnd;

    public Action OnDrinkStart;
    public Action OnDrinkEnd;
    /// <summary>
    /// These are declared as events, so only this class can raise them, unlike the public Action
    /// fields, which any caller can invoke or overwrite.
    /// </summary>
    public event PlayerControllerBoolDelegateWithBoolParam OnSetFastRun;
	public event PlayerControllerBoolDelegateWithBoolParam OnSetDrink;

    public Action OnDeath;

    public Action<MagicType, float> OnApplyMagic;
	public event PlayerApplyDamageDelegate OnApplyDamage;

    public Action<bool> OnShowDrinkButton;
    public Action<bool> OnShowEatButton;

    public Action<int, string> OnReceiveReward;

    public Action<int> OnUpdateHealth;
    public Action<Transform> OnLookAt;
    public Action OnStopLookAt;
    public Action<Vector3> OnPort;
    public Action OnPortComplete;
    public Action<float> OnIncreaseHealth;
    public Action<PlayerController> OnRemove;
    public event PlayerControllerBoolDelegate IsAvailableForEnemies;

    public Action<string, string> OnSendChatMessage;
    public event PlayerControllerBoolDelegate CheckIfDead;

    public Action OnUnlockWeapon;

    public Action OnLaunchMushroom;
    public Action OnStartHighFly;
    public Action OnEndHighFly;

    /// <summary>
    /// Clears only some handlers. OnRemove is raised with this instance before being nulled, so
    /// listeners can drop their references.
    /// </summary>
    private void OnDestroy()
    {
        OnShowDrinkButton = null;
        OnShowEatButton = null;

        OnUpdateHealth = null;
        OnPortComplete = null;
        if (OnRemove != null)
        {
            OnRemove(this);
        }
        OnRemove = null;
    }

    /// <summary>
    /// This method has no direct caller in the class and is reached only through the Invoke call in
    /// Port, which names it by string. Renaming it would silently break that call.
    /// </summary>
    private void PortComplete()
    {
        if (OnPortComplete != null) OnPortComplete();
    }

    /// <summary>
    /// This overload forwards the player's starting stats. The parameterless Init below raises
    /// OnInitNetworkGame instead.
    /// </summary>
    public void Init(int damageValue, int health, bool showWeapon)
    {
        if (OnInit != null) OnInit(damageValue, health, showWeapon);
    }

    public void Init()
    {
        if (OnInitNetworkGame != null) OnInitNetworkGame();
    }

    public void InitMovement()
    {
        if (OnInitMovement != null) OnInitMovement();
    }

    public void Attack()
    {
        if (OnAttack != null) OnAttack();
    }

    public void Jump()
    {
        if (OnJump != null) OnJump();
    }

	/// <summary>
	/// Returns the subscriber's answer to whether drinking is allowed, or false when no subscriber
	/// exists. The argument is passed through unchanged.
	/// </summary>
	public bool CanDrink(bool canDrink)
    {
        if (OnSetDrink != null)
        {
            return OnSetDrink(canDrink);
        }

        return false;
    }

    public void EatStart()
    {
        if (OnEatStart != null) OnEatStart();
    }

    public void EatEnd(bool isEaten = false)
    {
        if (OnEatEnd != null) OnEatEnd(isEaten);
    }

    public void DrinkStart()
    {
        if (OnDrinkStart != null) OnDrinkStart();
    }

    public void DrinkEnd()
    {
        if (OnDrinkEnd != null) OnDrinkEnd();
    }

    public void Die()
    {
        if (OnDeath != null) OnDeath();
    }

    public bool CanFastRun(bool canFastRun)
    {
        if (OnSetFastRun != null)
        {
	        return OnSetFastRun(canFastRun);
        }
	    return false;
    }

    public void ApplyMagic(MagicType magicType, float damage)
    {
        if (OnApplyMagic != null) OnApplyMagic(magicType, damage);
    }

    /// <summary>
    /// Returns whatever the damage subscriber reports, or false when none is attached. Damage is
    /// never applied here.
    /// </summary>
    public bool ApplyDamage(int damage, NetworkInstanceId attackingPlayerId)
    {
	    if (OnApplyDamage != null)
	    {
		    return OnApplyDamage(damage, attackingPlayerId);
	    }

	    return false;
    }

    /// <summary>
    /// killedUsername defaults to an empty string for rewards that have no named victim.
    /// </summary>
    public void ReceiveReward(int points, string killedUsername = "")
	{
	    if (OnReceiveReward != null) OnReceiveReward(points, killedUsername);
	}

    public void LookAt(Transform targetTransform)
    {
        if (OnLookAt != null) OnLookAt(targetTransform);
    }

    public void StopLookAt()
    {
        if (OnStopLookAt != null) OnStopLookAt();
    }

    public void IncreaseHealth(float health)
    {
        if (OnIncreaseHealth != null) OnIncreaseHealth(health);
    }

    /// <summary>
    /// OnPort runs right away. OnPortComplete follows one second later, or never if the object is
    /// destroyed first, because Unity drops pending Invoke calls along with the object.
    /// </summary>
    public void Port(Vector3 pos)
    {
        if (OnPort != null) OnPort(pos);
        Invoke("PortComplete", 1f);
    }

    /// <summary>
    /// With no subscriber, the player counts as unavailable to enemies.
    /// </summary>
    public bool IsAvailable()
    {
        if (IsAvailableForEnemies != null)
        {
            return IsAvailableForEnemies();
        }

        return false;
    }

    public void SendChatMessage(string senderName, string message)
    {
        if (OnSendChatMessage != null) OnSendChatMessage(senderName, message);
    }

    /// <summary>
    /// With no subscriber, the player is reported as alive.
    /// </summary>
    public bool IsDead()
    {
        if (CheckIfDead != null)
        {
            return CheckIfDead();
        }

        return false;
    }

    public void UnlockWeapon()
    {
        if (OnUnlockWeapon != null) OnUnlockWeapon();
    }

    public void LaunchMushroom()
    {
        if (OnLaunchMushroom != null) OnLaunchMushroom();
    }

    public void StartHighFly()
    {
        if (OnStartHighFly != null) OnStartHighFly();
    }

    public void EndHighFly()
    {
        if (OnEndHighFly != null) OnEndHighFly();
    }
}
