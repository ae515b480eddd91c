/*
 * Forwards commands to whatever components subscribe to its events, so callers never need to know
 * which one handles them. Directly placed enemies start themselves in Start with Init(true). Init
 * asks the GameController for the sound volume only when an OnInit listener exists. Every other
 * call does nothing without a listener.
 */
using UnityEngine;
using System;

public class EnemyController : MonoBehaviour 
{
	#region Events
	public System.Action<bool, bool, float> OnInit;
	public System.Action OnAttack;
	public System.Action OnEndAttack;
	public System.Action OnBecomeSafe;
	public System.Action<int> OnApplyDamage;
	public System.Action OnEaten;
	public System.Action OnRunAway;
	#endregion

	#region Delegate Handler
	public delegate bool EnemyControllerBoolReturnDelegate();
	public event EnemyControllerBoolReturnDelegate CheckIfFree;
	#endregion

	public bool isPlacedDirectly;

	void Start()
	{
		if(isPlacedDirectly)
		{
			Init(true);
		}
	}

	public void Init(bool canBeRemovedFromDistance)
	{
		if(OnInit != null)
        {
            float sfxVolume = GameController.SharedController().GetSfxVolume();

			OnInit(isPlacedDirectly, canBeRemovedFromDistance, sfxVolume);
		}
	}

	public bool IsFree()
	{
		// With no CheckIfFree subscriber this returns false, so an unhooked enemy is never
		// reported as free.
		return CheckIfFree != null && CheckIfFree();
	}

	public void ApplyDamage(int damage)
	{
		if(OnApplyDamage != null)
		{
			OnApplyDamage(damage);
		}
	}

	public void Eaten()
	{
		if(OnEaten != null)
		{
			OnEaten();
		}
	}

	public void RunAway()
	{
		if(OnRunAway != null)
		{
			OnRunAway();
		}
	}
}
