/*
 * Keeps the spawned character's visible weapon and animations in step with the game. Once SetReady
 * is called, Update watches WeaponLibrary's selection. On a change it swaps the displayed weapon
 * model, plays that weapon's idle animation and plays its reload sound. While enabled, it also
 * listens to GameManager.GameOver to hide the weapon and play a random winning or losing
 * animation.
 */
using System;
using UnityEngine;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Utils;
using TeltaNix.Audio;

namespace TeltaNix.Shooting.Manager
{
	public class PoseManager : MonoBehaviour
	{
		public AnimationTransaction[] winningAnimations;
		public AnimationTransaction[] losingAnimations;

		private Animator animator;
		private bool isReady;
		private Weapon currentWeapon;

		private void Start()
		{
			animator = GetComponentInChildren<Animator>();
		}

		private void OnEnable()
		{
			// Subscribed on enable and removed on disable, so a disabled or destroyed pose
			// receives no GameOver calls.
			GameManager.GameOver += OnGameOver;
		}

		private void OnDisable()
		{
			GameManager.GameOver -= OnGameOver;
		}

		public void SetReady()
		{
			isReady = true;
		}

		private void Update()
		{
			if (!isReady)
			{
				return;
			}

			// currentWeapon starts null, so the first ready frame with a selected weapon applies
			// it. After that, only a change of selection does.
			if (WeaponLibrary.IsInstanceExists && WeaponLibrary.instance.currentWeapon != null && !WeaponLibrary.instance.currentWeapon.Equals(currentWeapon))
			{
				currentWeapon = WeaponLibrary.instance.currentWeapon;

				WeaponSwitcher ws = GetComponent<WeaponSwitcher>();
				if (ws != null)
				{
					ws.SwitchWeapon(currentWeapon.WeaponData);
					currentWeapon.WeaponData.idleAnimation.Play(animator);
				}

				if (AudioPlayer.IsInstanceExists)
				{
					AudioPlayer.instance.PlaySFX(currentWeapon.WeaponData.reloadClip, 1f);
				}
			}
		}

		private void OnGameOver(bool isWin)
		{
			WeaponSwitcher ws = GetComponent<WeaponSwitcher>();
			if (ws != null)
			{
				ws.UnwieldWeapon();
			}

			// If the matching animation array is empty, no end animation is played.
			if (isWin && winningAnimations.Length > 0)
			{
				winningAnimations[UnityEngine.Random.Range(0, winningAnimations.Length)].Play(animator);
			}
			else if (!isWin && losingAnimations.Length > 0)
			{
				losingAnimations[UnityEngine.Random.Range(0, losingAnimations.Length)].Play(animator);
			}
		}
	}
}
